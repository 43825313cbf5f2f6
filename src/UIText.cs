/*
 * Caches the text and copies it to the TextMesh in LateUpdate only after it changes, so several
 * sets within a frame cost one mesh update.
 */
using UnityEngine;

public class UIText : MonoBehaviour 
{
	private TextMesh textMesh;

	private string text;
	public string Text 
	{
		get
		{
			return text;
		}
		set
		{
			if(value != text)
			{
				text = value;
				textDirty = true;
			}
		}
	}

	/// <summary>
	/// Starts true so the first LateUpdate pushes the text even if it was never set.
	/// </summary>
	private bool textDirty = true;

	void Start()
	{
		textMesh = GetComponent(typeof (TextMesh)) as TextMesh;		
	}

	void LateUpdate()
	{	
		if(textDirty)
		{
			textMesh.text = text;
			textDirty = false;
		}
	}
	
	public void Show()
	{
		GetComponent<Renderer>().enabled = true;
	}
	
	public void Hide()
	{
		GetComponent<Renderer>().enabled = false;
	}
}
