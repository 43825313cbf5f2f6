/*
 * Drives a bar by shifting the x offset of its material's _AlphaTex texture. SetSize only records
 * the target. Update moves the displayed size toward that target and maps it through
 * progressBarRange.Lerp to the offset.
 */
using UnityEngine;

public class UIProgressBar : MonoBehaviour {

    public Rangef progressBarRange = new Rangef(0.49f, 0);
    public GameObject progressBar;
    
    private Material progressBarMat;

    private float currentSize;
    public float CurrentSize {
        get {
            return currentSize;
        }
    }

    private bool visible;
    public bool Visible {
        get {
            return visible;
        }
    }

    private float visibleSize;
    public float VisibleSize {
        get {
            return visibleSize;
        }
    }

    private void Awake() {
        // Accessing .material gives this renderer its own material, so offset changes affect only
        // this bar.
        progressBarMat = progressBar.GetComponent<Renderer>().material;
        visibleSize = currentSize = 0;
        progressBarMat.SetTextureOffset("_AlphaTex", new Vector2(progressBarRange.Lerp(visibleSize), 0));
    }


    public void SetSize(float alpha) {
        currentSize = alpha;
    }

    private void Update() {
        // Stops once within 0.01 of the target. For example, a visible size of 0.995 with a target
        // of 1 never takes the last step.
        if(Mathf.Abs(visibleSize - currentSize) < 0.01f)
            return;
        // Moves at 1 unit per second, so going from 0 to 1 takes about one second.
        visibleSize = Mathf.MoveTowards(visibleSize, currentSize, Time.deltaTime);
        progressBarMat.SetTextureOffset("_AlphaTex", new Vector2(progressBarRange.Lerp(visibleSize), 0));
    }
}
