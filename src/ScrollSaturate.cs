/*
 * Every 0.05 seconds, sets the material's "_Saturation" to where the scroller's local y sits in
 * scrollRange. With the default 0 to 10, y = 2.5 gives 0.25; values outside the range clamp to 0
 * or 1.
 */
using System.Collections;
using UnityEngine;

public class ScrollSaturate : MonoBehaviour 
{
    public Transform scroller;
    public Rangef scrollRange = new Rangef(0f, 10f);

    void Start()
    {
        StartCoroutine(SaturateHelper());
    }

    private IEnumerator SaturateHelper()
    {
        while(true) {
            yield return new WaitForSeconds(.05f);
            GetComponent<Renderer>().material.SetFloat("_Saturation", Mathf.InverseLerp(scrollRange.min, scrollRange.max, scroller.localPosition.y));
        }
    }
}
