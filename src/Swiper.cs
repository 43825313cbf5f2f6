/*
 * Moves a black panel across the view in two half-second legs, covering it and then uncovering it.
 * Awake reads the start and end points from two scene transforms, hides both of their renderers
 * and takes the midpoint between them. SwipeToBlack runs from the start to the midpoint, and
 * SwipeFromBlack runs from the midpoint to the end.
 */
using UnityEngine;
using System.Collections;

public class Swiper : SingletonScript<Swiper> {

    public Transform blackTransform;
    public Transform endTransform;
    
    Vector3 startPosition;
    Vector3 endPosition;
    Vector3 middlePosition;

    void Awake()
    {
        startPosition = blackTransform.position;
        endPosition = endTransform.position;
        blackTransform.GetComponent<Renderer>().enabled = false;
        endTransform.GetComponent<Renderer>().enabled = false;
        
        middlePosition = Vector3.Lerp(startPosition, endPosition, 0.5f);
    }

    public Coroutine SwipeToBlack()
    {
        // make sound
        UIManager.i.PlaySound(UISound.Swipe);
        // The Coroutine is returned so a caller can yield on it and wait for the leg to finish.
        return StartCoroutine(SwipeHelper(startPosition, middlePosition));
    }

    public Coroutine SwipeFromBlack()
    {
        UIManager.i.PlaySound(UISound.SwipeAlt);
        return StartCoroutine(SwipeHelper(middlePosition, endPosition));
    }

    private IEnumerator SwipeHelper(Vector3 a, Vector3 b)
    {
        float timer = 0f;
        float length = 0.5f;

        blackTransform.GetComponent<Renderer>().enabled = true;

        while (timer < length)
        {
            blackTransform.position = Vector3.Lerp(a, b, timer / length);
            timer += Time.deltaTime;
            yield return null;
        }

        // The loop stops before timer/length reaches 1, so the panel is snapped to the exact end
        // point before it is hidden.
        blackTransform.position = b;
        blackTransform.GetComponent<Renderer>().enabled = false;
    }

}
