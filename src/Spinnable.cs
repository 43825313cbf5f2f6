/*
 * Lets the player rotate this object about the y axis by dragging horizontally. The component
 * disables itself in Awake. Enabling it turns on the collider and starts the input coroutine, and
 * disabling reverses both. A press starts a spin only if it begins on this object and not on a UI
 * button. Update then turns the object by the drag distance, and release broadcasts
 * "ClickedButton".
 */
using System.Collections;
using UnityEngine;

public class Spinnable : MonoBehaviour 
{
    public new Collider collider;
    private bool clicking;
    private Vector3 inputStartPos;
    private Vector3 startRot;

    void OnEnable()
    {
        collider.enabled = true;
        StartCoroutine("HandleInput");
    }

    void OnDisable()
    {
        collider.enabled = false;
        StopCoroutine("HandleInput");
    }

    void Awake()
    {
        enabled = false;
    }

    private IEnumerator HandleInput()
    {
        Camera mainCamera = GameObject.FindWithTag("MainCamera").GetComponent<Camera>();
        Camera raycastCamera = GameObject.FindWithTag("UICamera").GetComponent<Camera>();

        while(true) {
            while(!Inputx.InputDown()) yield return null;

            // Presses that begin on a UI button never start a spin, even when the ray would also
            // hit this object.
            if(!UIButton.StartedOnButton(raycastCamera)) {
                Ray touchRay = mainCamera.ScreenPointToRay(Inputx.InputPosition());
                LayerMask layerMask = 1 << gameObject.layer;

                RaycastHit hitDetails = new RaycastHit();
                // Requires InputDownStart so only the first frame of a press can begin a spin.
                if(Physics.Raycast(touchRay, out hitDetails, Mathf.Infinity, layerMask) && Inputx.InputDownStart()) {
                    if(hitDetails.transform.gameObject == gameObject) {
                        InputDown();
                    }
                    else if(clicking) {
                        InputUp(false);
                    }
                }
            }

            while(Inputx.InputDown()) yield return null;

            if(clicking) InputUp(true);
        }
    }

    private void Update()    
    {
        if(clicking && Inputx.InputDown()) {
            // Rotation is relative to the drag start: 100 pixels to the right gives -40 degrees
            // from the starting y angle.
            float rot = (Inputx.InputPosition().x - inputStartPos.x) * -.4f;
            transform.rotation = Quaternion.Euler(0f, startRot.y + rot, 0f);
        }
    }

    public virtual void InputDown()
    {
        clicking = true;

        inputStartPos = Inputx.InputPosition();
        // Records the pointer and angle at press time; Update measures from these until release.
        startRot = transform.rotation.eulerAngles;
    }

    public virtual void InputUp(bool finished)
    {
        clicking = false;

        gameObject.BroadcastMessage("ClickedButton", SendMessageOptions.DontRequireReceiver);
    }
}
