/*
 * Keeps a title-screen ball on its owner's ball anchor and lays its shadow on the ground below it
 * each frame. Awake caches the Ball and clears the tag. DelayVisibilty stops the anchor-following
 * for two frames.
 */
using UnityEngine;
using System.Collections;

public class TitleBall : MonoBehaviour
{
    Ball ball;
    private bool delayVisibility;

    void Awake()
    {
        ball = GetComponent<Ball>();
        gameObject.tag = "Untagged";
    }

    public void DelayVisibilty()
    {
        StartCoroutine(DelayVisibiltyHelper());
    }

    IEnumerator DelayVisibiltyHelper()
    {
        delayVisibility = true;
        // Two yields keep the flag set through the LateUpdate of the current frame and of the next
        // one.
        yield return null;
        yield return null;
        delayVisibility = false;
    }

    void LateUpdate()
    {
        Player p = ball.Owner;
        if (delayVisibility == false)
        {
            transform.position = p.BallTransform.position;
            transform.rotation = p.BallTransform.rotation;
        }

        Ray r = new Ray(transform.position, -Vector3.up);
        RaycastHit rayHit;
        LayerMask lm = (LayerMask)1024; // shadow opaque

        Transform st = ball.shadowTransform;

        if (Physics.Raycast(r, out rayHit, float.PositiveInfinity, lm))
        {
            st.position = rayHit.point + (Vector3.up * .1f);
            st.rotation = Quaternion.LookRotation(rayHit.normal) * Quaternion.AngleAxis(90, Vector3.right);
            // Shadow alpha fades with height: the shadow is opaque at y -6, half transparent at y
            // -1 and fully transparent at y 4 and above.
            st.GetComponent<Renderer>().material.color = Color.Lerp(Color.white, new Color(1,1,1,0), Mathf.InverseLerp(-6, 4, transform.position.y));
        }
    }
}
