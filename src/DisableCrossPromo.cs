/*
 * Hides its own GameObject at start when the parent StartMenuButtonHandler has none of its three
 * cross-promotion URLs set.
 */
using UnityEngine;

public class DisableCrossPromo : MonoBehaviour {
    void Start() {
        StartMenuButtonHandler handler = GetComponentInParent<StartMenuButtonHandler>();
        if (string.IsNullOrEmpty(handler.medievalCrossPromoUrl) && string.IsNullOrEmpty(handler.playgroundCrossPromoUrl) && string.IsNullOrEmpty(handler.stuntsCrossPromoUrl)) {
            gameObject.SetActive(false);
        }   
    }
}
