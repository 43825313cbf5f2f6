/*
 * Presents a popup announcing one, two or three newly available shop items, putting each item's
 * icon on one of three fixed renderer slots and animating them in with BerpIn. Awake records the
 * side slots' starting positions before hiding, so later calls lay out the slots from fixed points
 * rather than from wherever a previous call left them. Show sets the Visible flag and plays a
 * sound, and Hide clears it; Hide runs from Awake and from the continue handler.
 */
using UnityEngine;
using System.Collections.Generic;

public class NewStoreItemsUI : SingletonScript<NewStoreItemsUI> {

	public Transform leftItem;
	public Transform centerItem;
	public Transform rightItem;
	public CCText titleText;
	public UIButton continueButton;
	public AudioClip showClip;

	private Vector3 startLeft;
	private Vector3 startRight;
	private bool visible = false;
	public bool Visible {
		get { return visible; }
	}


	void Awake () {
		startLeft = leftItem.localPosition;
		startRight = rightItem.localPosition;
		
		Hide ();
	}
	
	/// <summary>
	/// Lists longer than three show only their first three icons; the title switches to the plural
	/// wording for any count other than one.
	/// </summary>
	public void Show (List<StoreItem> newStoreItems) {
		Utilityx.SetVisibility (transform, true);
		continueButton.Show ();
		if (newStoreItems.Count == 1) {
			titleText.Text = "NEW SHOP ITEM IS AVAILABLE!";
		}
		else {
			titleText.Text = "NEW SHOP ITEMS ARE AVAILABLE!";
		}

		if (newStoreItems.Count == 1) {
			Utilityx.SetVisibility(leftItem, false);
			Utilityx.SetVisibility(rightItem, false);
			centerItem.GetComponent<Renderer>().material.mainTexture = newStoreItems[0].icon;
			BerpIn.BerpInTransform(centerItem, 0.5f, 0.001f);
		}

		else if (newStoreItems.Count == 2) {
			// With two items, the side slots are moved 2 units to either side of the center slot
			// and 0.4 units lower, and the center slot is hidden.
			leftItem.localPosition = centerItem.localPosition + (Vector3.right * 2.0f) + (Vector3.up * -0.40f);
			rightItem.localPosition = centerItem.localPosition + (Vector3.right * -2.0f) + (Vector3.up * -0.40f);
			Utilityx.SetVisibility(centerItem, false);
			leftItem.GetComponent<Renderer>().material.mainTexture = newStoreItems[0].icon;
			rightItem.GetComponent<Renderer>().material.mainTexture = newStoreItems[1].icon;
			BerpIn.BerpInTransform(leftItem, 0.5f, 0.001f);
			BerpIn.BerpInTransform(rightItem, 0.6f, 0.001f);
		}

		else {
			// With three or more items, the side slots spread 1 unit further out than their
			// recorded starts. Because the offsets come from startLeft and startRight, repeated
			// calls don't accumulate.
			leftItem.localPosition = startLeft + (Vector3.right * -1.0f);
			rightItem.localPosition = startRight + (Vector3.right * 1.0f);
			leftItem.GetComponent<Renderer>().material.mainTexture = newStoreItems[0].icon;
			centerItem.GetComponent<Renderer>().material.mainTexture = newStoreItems[1].icon;
			rightItem.GetComponent<Renderer>().material.mainTexture = newStoreItems[2].icon;
			// The differing first arguments (0.5, 0.6, 0.7) give each of the three slots a
			// different animation setting.
			BerpIn.BerpInTransform(leftItem, 0.5f, 0.001f);
			BerpIn.BerpInTransform(centerItem, 0.6f, 0.001f);
			BerpIn.BerpInTransform(rightItem, 0.7f, 0.001f);
		}

		SingletonScript<AudioManager>.i.PlayClip(showClip, 1.0f, 1.0f);

		visible = true;
	}

	public void Hide () {
		Utilityx.SetVisibility (transform, false);
		continueButton.Hide ();
		
		visible = false;
	}
	
	private void ContinuePressed (UIButton button) {
		SingletonScript<UIManager>.i.PlaySound (UISound.MainButton);
		Hide ();
	}
}
