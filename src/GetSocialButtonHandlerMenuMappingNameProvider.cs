/*
 * On Start, sets the sibling GetSocialButtonHandler's OptMappingName to the free or full main-menu
 * mapping, depending on whether the app is a demo or trial version.
 */
using UnityEngine;

public class GetSocialButtonHandlerMenuMappingNameProvider : MonoBehaviour {
	GetSocialButtonHandler getSocialButtonHandler;
	
	
	void Start() {
		getSocialButtonHandler = GetComponent<GetSocialButtonHandler>();
		if (BridgeConstructorApplication.Instance.isDemoOrTrialVersion) {
			getSocialButtonHandler.OptMappingName = "Main_Menu_FREE_Android";
		} else {
			getSocialButtonHandler.OptMappingName = "Main_Menu_FULL_Android";
		}
	}
}
