using UnityEngine;

[AddComponentMenu("TordeRel/GUI/Widgets/LocalizedLabel")]
[RequireComponent( typeof(tk2dTextMesh) )]
public class LocalizedLabel : MonoBehaviour
{
	/// <summary>
	/// Wrap the text so we can be sure to have explicit linebreaks
	/// </summary>
	public bool isWordWrappingWithExplicitLinebreaks;
	
	/// <summary>
	/// the maximum number of characters in a single line
	/// </summary>
	public int wordWrappingLineWidth;

	private char[] wordWrappingSplitChars;
	
	private void Awake()
	{
		// Null split characters are passed on to the word wrapper as they are.
		this.wordWrappingSplitChars = null;
		
		var textMesh = this.GetComponent<tk2dTextMesh>();
		if ( textMesh == null )
		{
			UnityEngine.Debug.LogError( "Could not find text mesh for label" );
		}
	}
	
	private void Start()
	{
		var textMesh = this.GetComponent<tk2dTextMesh>();
		if (textMesh != null)
		{
			// Trailing whitespace is trimmed before the identifier test; text that is not an
			// identifier is left unchanged.
			string actualText = textMesh.text.TrimEnd();
            
			if (Localizer.IsIdentifier(actualText))
			{
				string localizedText = Localizer.Text(actualText);

				// Wrapping is applied only to localized text, using wordWrappingLineWidth as the
				// maximum number of characters per line.
				if (this.isWordWrappingWithExplicitLinebreaks)
				{
					localizedText = this.GetFormattedText(localizedText);
				}

				textMesh.text = localizedText;
				textMesh.Commit();
			}
		}
	}

	internal string GetFormattedText( string localizedText )
	{
		var output = TextMeshUtility.GetWordWrappedTextExplicitLinebreaks( localizedText, wordWrappingLineWidth, wordWrappingSplitChars );
		return output;
	}
}
