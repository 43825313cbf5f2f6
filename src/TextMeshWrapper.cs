using System;
using UnityEngine;

public class TextMeshWrapper:MonoBehaviour
{
	CCText textMesh;
	public int lineLength = 15;
	
	void OnEnable()
	{
		WrapText();
	}
	
	void Start()
	{
		WrapText();
	}
	
	/// <summary>
	/// Strips existing line breaks, then inserts one at the last space before each lineLength step.
	/// </summary>
	public void WrapText()
	{
		textMesh = gameObject.GetComponent<CCText>();
		int safety = 1000;
		while (textMesh.Text.IndexOf("\n") != -1 && safety > 0)
		{
			textMesh.Text = textMesh.Text.Remove(textMesh.Text.IndexOf("\n"), 1);
			safety -= 1;
		}
		int start = lineLength;
		while (start < textMesh.Text.Length)
		{
			int index = textMesh.Text.LastIndexOf(" ", start);
			// With no space before the cut point, or only the space kept after the last break, it
			// just moves on by lineLength.
			if (index >= 0 && !textMesh.Text.Substring(0, index).EndsWith("\n"))
			{
				textMesh.Text = textMesh.Text.Substring(0, index) + "\n" + textMesh.Text.Substring(index, textMesh.Text.Length-index);
				start = index;
			}
			start += lineLength;
		}
	}

}
