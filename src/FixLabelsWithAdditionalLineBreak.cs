/*
 * Removes one trailing newline from the attached tk2dTextMesh's text at start, and again whenever
 * that text later changes.
 */
using System;
using UnityEngine;

public class FixLabelsWithAdditionalLineBreak : MonoBehaviour
{
	tk2dTextMesh _mesh;
	string lastText = String.Empty;

	void Start ()
	{
		this._mesh = GetComponent<tk2dTextMesh>();
		UpdateText();
	}

	void Update ()
	{
		if (this.lastText != this._mesh.text)
		{
			UpdateText();
		}
	}

	void UpdateText()
	{
		this._mesh.text = FixText(this._mesh.text);
		this._mesh.Commit();
		this.lastText = this._mesh.text;
	}

	public static string FixText(string text)
	{
		string fixedText = text;
		// Only the last character is dropped, so "ab\n\n" becomes "ab\n"; null or empty text is
		// returned unchanged.
		if (!String.IsNullOrEmpty(text) && text[text.Length - 1] == '\n')
		{
			fixedText = text.Substring(0, text.Length - 1);
		}
		return fixedText;
	}
}
