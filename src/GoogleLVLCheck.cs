using UnityEngine;

/// <summary>
/// Asks Google's licence server whether this copy is licensed. When it is not, the application is marked as not
/// genuine: TordeRelApplication then says so and quits if quitAppIfNotGenuine is set.
/// </summary>
public class GoogleLVLCheck : MonoBehaviour {

	public void CheckForLicenseAndTakeAction() {
		LicenseServer.CheckAccess(OnLicenseResponse);
	}

	#region private

	private void OnLicenseResponse(LicenseServer.Response response) {
		if (response == LicenseServer.Response.Licensed) {
			Debug.Log("GoogleLVLCheck: licensed");
			return;
		}

		Debug.LogWarning("GoogleLVLCheck: no licence (" + response + ")");
		SingletonMonoBehaviour<TordeRelApplication>.Instance.isGenuineApp = false;
	}

	#endregion
}
