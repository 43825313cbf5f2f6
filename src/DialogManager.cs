/*
 * Keeps one reusable instance each of a one-, two- and three-button dialog, created in Start,
 * parented under this object and deactivated. Each Show method reactivates its instance, unparents
 * it, places it one unit along world Z from the object tagged "UICamera", restores the prefab
 * scale, fills in the texts and calls Dialog.Show, which increments dialogsVisible. Dialog.Hide
 * decrements the count and reparents the dialog back here. Calling the same Show method again
 * before hiding reuses the same instance and overwrites its texts.
 */
using UnityEngine;

public class DialogManager : SingletonScript<DialogManager> {
	
	public Dialog oneButtonDialogPrefab;
	Dialog oneButtonDialog;

	public Dialog twoButtonDialogPrefab;
	Dialog twoButtonDialog;

	public Dialog threeButtonDialogPrefab;
	Dialog threeButtonDialog;
	
	public int dialogsVisible = 0;
	public bool Visible {
		// True while at least one dialog is counted as shown, so with two shown, hiding one leaves
		// it true.
		get { return dialogsVisible >= 1; }
	}
	
	void Start() {
		oneButtonDialog = (Instantiate(oneButtonDialogPrefab) as Dialog);
		oneButtonDialog.transform.parent = transform;
		oneButtonDialog.gameObject.SetActive(false);

        twoButtonDialog = (Instantiate(twoButtonDialogPrefab) as Dialog);
        twoButtonDialog.transform.parent = transform;
        twoButtonDialog.gameObject.SetActive(false);

        threeButtonDialog = (Instantiate(threeButtonDialogPrefab) as Dialog);
		threeButtonDialog.transform.parent = transform;
		threeButtonDialog.gameObject.SetActive(false);
	}
	
	public Dialog ShowOneButtonDialog(string title, string bodyText, string button1Message) {
		Dialog d = oneButtonDialog;
		d.gameObject.SetActive(true);
		d.transform.parent = null;
		d.transform.position = new Vector3(0, 0, 1) + GameObject.FindWithTag("UICamera").transform.position;
		// Unparenting keeps the world scale, so this resets any scale picked up under this object
		// back to the prefab's.
		d.transform.localScale = oneButtonDialogPrefab.transform.localScale;
		
		d.titleText.Text = title;
		d.bodyText.Text = bodyText;
		d.buttonText[0].Text = button1Message;
		
		d.Show();
		
		return d;
	}
	
	public Dialog ShowTwoButtonDialog(string title, string bodyText, string button1Message, string button2Message) {
		Dialog d = twoButtonDialog;
		d.gameObject.SetActive(true);
		d.transform.parent = null;
		d.transform.position = new Vector3(0, 0, 1) + GameObject.FindWithTag("UICamera").transform.position;
		d.transform.localScale = twoButtonDialogPrefab.transform.localScale;
	
		d.titleText.Text = title;
		d.bodyText.Text = bodyText;
		d.buttonText[0].Text = button1Message;
		d.buttonText[1].Text = button2Message;
		
		d.Show();
		
		return d;		
	}
	
	/// <summary>
	/// This variant takes no body text, so bodyText keeps whatever it last held.
	/// </summary>
	public Dialog ShowThreeButtonDialog(string title, string button1Message, string button2Message, string button3Message) {
		Dialog d = threeButtonDialog;
		d.gameObject.SetActive(true);
		d.transform.parent = null;
		d.transform.position = new Vector3(0, 0, 1) + GameObject.FindWithTag("UICamera").transform.position;
		d.transform.localScale = threeButtonDialogPrefab.transform.localScale;
	
		d.titleText.Text = title;
		d.buttonText[0].Text = button1Message;
		d.buttonText[1].Text = button2Message;
		d.buttonText[2].Text = button3Message;
		
		d.Show();
		
		return d;		
	}
	
}
