using UnityEngine;

public class DisableCrossPromo : MonoBehaviour {
    void Start() {
        StartMenuButtonHandler hdnl = GetComponentInParent<StartMenuButtonHandler>();
        if (string.IsNullOrEmpty(hdnl.medievalCrossPromoUrl) && string.IsNullOrEmpty(hdnl.playgroundCrossPromoUrl) && string.IsNullOrEmpty(hdnl.stuntsCrossPromoUrl)) {
            gameObject.SetActive(false);
        }   
    }
}
