/*
 * Turns a label's authored text into a localized confirmation message. The text present at
 * initialization becomes the localization key, and each render fills {0} with the product name and
 * {1} with the price.
 */
using UnityEngine;

namespace BridgeConstructor {
	public class ConfirmationInfoLabel : ProductLabel {
		string localizationKey;

		[SerializeField] int wordWrappingLineWidth = 40;
		

		internal override void Initialize() {
			base.Initialize();
			localizationKey = label.text;
		}

		protected override string GetLabelText() {
			string localized = Localizer.Text(localizationKey);
			string text = localized.Replace("{0}", productName).Replace("{1}", productPrice);
			// Line breaks are inserted explicitly at wordWrappingLineWidth characters, which is 40
			// unless changed in the inspector.
			string wordWrappedText = TextMeshUtility.GetWordWrappedTextExplicitLinebreaks(text, wordWrappingLineWidth);
			return wordWrappedText;
		}
	}
}
