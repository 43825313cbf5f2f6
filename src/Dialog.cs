using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A generic dialog panel class, can be subclassed for more specialized dialog functionality. For this class to work, there must be buttons under the dialog, and the target and messageName for each of the buttons must be set
/// e.g.
///     Dialog
///        Button0
///        Button1
///        Button2
///        Text
/// </summary>
public class Dialog : MonoBehaviour {
	
	public CCText titleText, bodyText;
	public CCText[] buttonText;
	
	public Transform dialogTransform;
	
	public AnimationCurve slideInCurve;

    private Dictionary<string, ButtonEvent> buttonEventsDict;

	bool visible = false;
	public bool Visible {
		get { return visible; }
	}
	
	/// <summary>
	/// Created in Awake so SetEvent can be called right after the dialog is instantiated, before it
	/// is first shown.
	/// </summary>
	void Awake() {
		buttonEventsDict = new Dictionary<string, ButtonEvent>();
	}

    public virtual void Show() {
	    Renderer[] renderers = GetComponentsInChildren<Renderer>();
		UIButton[] buttons = GetComponentsInChildren<UIButton>();
		foreach (Renderer renderer in renderers) {
			renderer.enabled = true;
		}
		foreach (UIButton b in buttons) {
			b.Show();
		}
		Utilityx.SetCollider(transform, true);

		SingletonScript<UIManager>.i.showDialog.Play();
		BerpIn m = BerpIn.BerpInTransform(dialogTransform, 0.4f, 0.3f);
		m.scaleZ = false; // hopefully there will be less confusion in doing this
		SingletonScript<GameCamera>.i.inputBlocker.enabled = true;
		// Each Show adds one and each Hide removes one, so calls must be paired or
		// DialogManager.Visible goes wrong.
		SingletonScript<DialogManager>.i.dialogsVisible++;
		visible = true;
    }

    IEnumerator SlideInTransform(Transform t, float length, Vector3 startOffset) {
        float timer = 0;

        Vector3 startPosition = t.localPosition;
        Vector3 targetPos = startPosition + startOffset;

        while (timer < length) {
            // Moves from the offset position back to where the transform started.
            Vector3 newPos = Vector3.Lerp(targetPos, startPosition, slideInCurve.Evaluate(timer / length));
            t.localPosition = newPos;

            // Unscaled time makes the slide run at real-time speed when the game is slowed, sped up
            // or paused.
            timer += Time.unscaledDeltaTime;
            yield return null;
        }
    }
	
	public virtual void Hide () {
	    Renderer[] renderers = GetComponentsInChildren<Renderer>();
		UIButton[] buttons = GetComponentsInChildren<UIButton>();
		foreach (Renderer renderer in renderers) {
			renderer.enabled = false;
		}
		foreach (UIButton b in buttons) {
			b.Hide();
		}
		Utilityx.SetCollider(transform, false);

		SingletonScript<GameCamera>.i.inputBlocker.enabled = false;

		// Goes back under the manager so the same instance can be reused for the next Show call.
		transform.parent = SingletonScript<DialogManager>.i.transform;
		SingletonScript<DialogManager>.i.dialogsVisible--;
		visible = false;
		gameObject.SetActive(false);
	}
	
	public void Close () {
		Hide();
	}
	
	void Update () {
        // Escape is also the Android back key, and only active dialogs run Update.
        if (Input.GetKeyDown(KeyCode.Escape)) {
            Close();
	    }
	}

    public class ButtonEvent {
        public GameObject target;
        public string messageName;

        public ButtonEvent(GameObject t, string m) {
            target = t;
            messageName = m;
        }
    }

    public void SetEvent(string buttonName, GameObject target, string messageName) {
        // Replaces any handler already set for this button name.
        buttonEventsDict[buttonName] = new ButtonEvent(target, messageName);
    }


    /// <summary>
    /// Called through SendMessage from DialogButton. The lookup key is the button's GameObject
    /// name, and the handler receives this dialog.
    /// </summary>
    void ButtonPressed(UIButton button) {
        string name = button.gameObject.name;
        if (buttonEventsDict.ContainsKey(name)) {
            buttonEventsDict[name].target.SendMessage(buttonEventsDict[name].messageName, this);
        } else {
            Debug.Log("No event setup for button: " + name);
        }
	}

}
