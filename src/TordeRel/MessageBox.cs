using UnityEngine;

namespace TordeRel
{
	[AddComponentMenu( "TordeRel/GUI/Widgets/MessageBox")]
	public class MessageBox : MonoBehaviour
	{
		/// <summary>
		/// The text mesh
		/// </summary>
		public tk2dTextMesh label;

		/// <summary>
		/// The background sprite
		/// </summary>
		public Transform backgroundSprite; 

		/// <summary>
		/// The split chars.
		/// </summary>
		protected char[] _splitChars;

		public tk2dSprite image;
		public Vector3 messageLabelOffset;
		public bool centerLabel = true;
		public int lineWidth = 5;
        public bool isUsingScaleWorkaround = true;

		/// <summary> Gets the tex. </summary>
		/// <value> The tex. </value>
		public string text
		{
			get 
			{
				return label.text;	
			}
			set 
			{
				// The stored text is the wrapped result, so the getter returns it with the
				// inserted line breaks, not the value that was assigned.
				label.text = TextMeshUtility.GetWordWrappedTextExplicitLinebreaks( value, lineWidth, _splitChars );
				label.Commit();
                // The label is centred on backgroundSprite, not on this object.
                if(centerLabel)
                {
                    if(isUsingScaleWorkaround)
                    {
					    TextMeshUtility.CenterLabelWithScaleWorkaround( backgroundSprite, label, messageLabelOffset );
                    }
                    else
                    {
					    TextMeshUtility.CenterLabel( backgroundSprite, label , messageLabelOffset );
                    }
                }
			}
		}

		/// <summary> Awake this instance. </summary>
		protected virtual void Awake()
		{
			ReferenceChecker.Check<tk2dTextMesh>( gameObject, label );
			ReferenceChecker.Check<Transform>( gameObject, backgroundSprite );
			
			// Split characters exist only after Awake; until then text set on the box is wrapped
			// with null split characters.
			this._splitChars = new char[]{ ' ' };
			
			if ( this.label == null )
			{
				Debug.LogError( "MessageBox is missing its text mesh!" );
			}

			// The image starts hidden until ShowImage is called.
			HideImage();
		}

		/// <summary>
		/// Shows the image.
		/// </summary>
		public void ShowImage()
		{
			if(image != null)
			{
				image.GetComponent<Renderer>().enabled = true;
			}
		}

		public void HideImage()
		{
			if(image != null)
			{
				image.GetComponent<Renderer>().enabled = false;
			}
		}
		
		/// <summary>
		/// Sets the sprite to show
		/// </summary>
		/// <param name="sprite">Sprite.</param>
		public void SetSprite(string sprite)
		{
			if(sprite != null)
			{
				// The sprite is looked up by name in the image's current collection.
				image.spriteId = image.GetSpriteIdByName(sprite);
			}
		}
	}
}
