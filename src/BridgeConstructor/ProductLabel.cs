using TordeRel.InAppStore;
using UnityEngine;

namespace BridgeConstructor {
	/// <summary>
	/// A label about an in-app store product: shows the text GetLabelText makes from the product's name and price,
	/// and makes it again when the store sends new product details.
	/// </summary>
	public abstract class ProductLabel : MonoBehaviour {
		public InAppStoreManager.Product product;

		protected tk2dTextMesh label;
		protected string productName;
		protected string productPrice;

		void Start() {
			Initialize();
			UpdateLabel();
		}

		void OnEnable() {
			InAppStore.OnProductInfoObtain_Success += UpdateLabel;
			InAppStore.OnProductInfoUpdate_Success += UpdateLabel;
		}

		void OnDisable() {
			InAppStore.OnProductInfoObtain_Success -= UpdateLabel;
			InAppStore.OnProductInfoUpdate_Success -= UpdateLabel;
		}

		internal virtual void Initialize() {
			label = GetComponent<tk2dTextMesh>();
		}

		protected abstract string GetLabelText();

		#region private

		private void UpdateLabel() {
			if (label == null) {
				return;
			}

			InAppStoreProduct storeProduct = InAppStore.GetProduct(product.ToString());
			bool hasInfo = storeProduct != null && storeProduct.info != null;
			productName = hasInfo ? storeProduct.info.title : product.ToString();
			productPrice = hasInfo ? storeProduct.info.price : string.Empty;

			label.text = GetLabelText();
			label.Commit();
		}

		#endregion
	}
}
