/*
 * Sets this object active only when the in-app store is enabled and reports features saying
 * transactions aren't restored automatically; a disabled store keeps it hidden.
 */
using UnityEngine;
using System.Collections;
using TordeRel;
using TordeRel.InAppStore;
using System.Collections.Generic;

public class EnableRestorePurchasesButton : MonoBehaviour {

    #region IEnumerator
    IEnumerator Start() {
        if(InAppStoreManager.inAppStoreEnabled) {
            InAppStoreImplementationFeatures features = InAppStore.GetSupportedFeatures();
            if(features == null) {
                // With no feature set yet, the object is hidden before any waiting.
                EnableButton(false);
                int tryCount = 0;
                while(features == null) {
                    yield return new WaitForSeconds(1f);
                    ++tryCount;
                    if(tryCount > 20) {
                        yield break;
                    }
                    features = InAppStore.GetSupportedFeatures();
                }
                if(features.automaticallyRestoresTransactions == false) {
                    EnableButton(true);
                }
            } else {
                // Shown when the platform leaves restoring to the user, hidden when restoring
                // happens on its own.
                EnableButton(features.automaticallyRestoresTransactions == false);
            }
        } else {
            EnableButton(false);
        }
    }
    #endregion
    #region local methods
    void EnableButton(bool b) {
        gameObject.SetActive(b);
    }
    #endregion
}
