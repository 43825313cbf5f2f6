/*
 * Pulses the renderer material's _Opacity between 0 and 1 without end, starting two seconds after
 * Start. The phase comes from the time since level load multiplied by speed, ping-ponged into the
 * range 0 to 1 and shaped by the chosen easing curve.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TextureFader : MonoBehaviour
{
    public EasingType easeType;
    public bool easeIn;
    public bool easeOut;
	public float speed = 1f;

    void OnDisable()
    {
    }

    void OnScaleChange()
    {
    }

    void Start()
    {
		Animate ();
    }

    public void Animate()
    {
        StartCoroutine(AnimateHelper());
    }

    IEnumerator AnimateHelper()
    {
        yield return new WaitForSeconds(2f);

        while (true)
        {
            // With speed 1, at 1.5 s since level load PingPong gives 0.5, so one fade in and out
            // takes 2 s. The Lerp from 0 to 1 leaves the eased value unchanged.
            GetComponent<Renderer>().material.SetFloat("_Opacity", Mathf.Lerp(0f, 1f, Ease(Mathf.PingPong(Time.timeSinceLevelLoad*speed, 1f), easeType, easeIn, easeOut)));
            yield return null;
        }
    }

    float Ease(float time, EasingType ease, bool easeIn, bool easeOut)
    {
        float value = 0f;
        if (easeIn && easeOut)
        {
            value = Easing.EaseInOut(time, ease);
        }
        else if (easeIn)
        {
            value = Easing.EaseIn(time, ease);
        }
        else if (easeOut)
        {
            value = Easing.EaseOut(time, ease);
        }
        else
        {
            // With neither easeIn nor easeOut set, the value stays 0, so the opacity holds at 0.
            Debug.Log("error, not a valid easing type!");
        }
        return value;
    }
}
