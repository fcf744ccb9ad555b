/*
 * During initialization it waits for the base setup and the license-check service, then reads the
 * shared in-app store. It starts the license check only when Google is the store's primary payment
 * provider. CheckLicense relies on both fields having been set first by AwakeEx.
 */
using UnityEngine;
using System.Collections;
using TordeRel;

public class CheckGoogleLicense : InitializationBehaviour {
	
	#region private
	
	private GoogleLVLCheck googleLVL = null;
	private BridgeConstructorInAppStore inAppStore = null;
	
	#endregion
	
	protected override IEnumerable AwakeEx() {
		yield return WaitAll(
			base.AwakeEx(),
			GetService(ref googleLVL, null, false, true));
		
		inAppStore = (BridgeConstructorInAppStore)SingletonMonoBehaviour<TordeRel.InAppStore.InAppStore>.Instance;
		
		CheckLicense();
	}
	
	#region private
		
	private void CheckLicense() {
		if (inAppStore.primaryPaymentProvider != BridgeConstructorInAppStore.AndroidInAppBillingPlugin.Google) return;
		
		googleLVL.CheckForLicenseAndTakeAction();
    }
	#endregion
}
