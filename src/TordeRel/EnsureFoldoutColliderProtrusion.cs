/*
 * Widens the sibling BoxCollider along x on Awake by half a centimeter on each side when the
 * device reports its physical width, and by a fixed world-space amount otherwise.
 */
using UnityEngine;

namespace TordeRel
{
	public class EnsureFoldoutColliderProtrusion : MonoBehaviour
	{
		const float defaultProtrusion = 0.11f;
		const float defaultDeltaSize = 2.0f * defaultProtrusion;
		const float centimeterProtrusion = 0.5f; // in centimeter

		public Camera guiCamera;

		BoxCollider boxCollider;
		
		void Awake()
		{
			global::ReferenceChecker.Check<Camera>(this.gameObject, this.guiCamera);
			this.boxCollider = this.GetComponent<BoxCollider>();

			if (guiCamera != null && Device.supportsSizesInCentimeters)
			{
				float protrusionInScreenWidths = centimeterProtrusion / Device.widthInCentimeters;
				float protrusionInPixels = protrusionInScreenWidths * Screen.width;
				// Converts the pixel distance to world units by projecting two screen points. For
				// example, a 6 cm wide, 1200 px screen gives 0.5 / 6 × 1200 = 100 px.
				float deltaSize = Mathf.Abs((guiCamera.ScreenToWorldPoint(new Vector3(0.0f, 0.0f, 0.0f)) - guiCamera.ScreenToWorldPoint(new Vector3(protrusionInPixels, 0.0f, 0.0f))).x);
				float totalDeltaSize = 2.0f * deltaSize;
				AddSize(totalDeltaSize);
			}
			else
            {
				AddSize(defaultDeltaSize);
            }			
		}

		void AddSize(float deltaSize)
        {
			Vector3 size = this.boxCollider.size;
			size.x += deltaSize;
			this.boxCollider.size = size;
		}
	}
}
