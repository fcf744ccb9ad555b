/*
 * Turns a DLC1 button into its owned state once Dlc1 reports it acquired: the button's Animation
 * stops, its Button is disabled, the get-it-now text is hidden and the check image is shown. The
 * check runs at Start and again after each successful store purchase, which it listens for while
 * enabled.
 */
using TordeRel;
using TordeRel.InAppStore;
using UnityEngine;

namespace TordeRel
{
    public class Dlc1Button : MonoBehaviour
    {
        public GameObject getItNowText;
        public GameObject checkImage;

        /// <summary>
        /// Ensures the switch to the owned state happens once, even if several purchases succeed.
        /// </summary>
        bool _alreadyStopped;

        void Start()
        {
            _CheckIfShouldStopAni();
        }

        void _CheckIfShouldStopAni()
        {
            if (!_alreadyStopped && Dlc1.Instance.IsAcquired())
            {
                var ani = GetComponent<Animation>();
                ani.Stop();
                var b = GetComponent<Button>();
                b.enabled = false;
                getItNowText.SetActive(false);
                checkImage.SetActive(true);
                _alreadyStopped = true;
            }
        }

        void OnEnable()
        {
            // Subscribes only when a store instance exists; OnDisable makes the same check before
            // unsubscribing.
            if (InAppStore.InAppStore.DoesInstanceExist())
                InAppStore.InAppStore.OnProductPurchase_Success += _OnProductPurchaseSuccess;
        }

        void OnDisable()
        {
            if (InAppStore.InAppStore.DoesInstanceExist())
                InAppStore.InAppStore.OnProductPurchase_Success -= _OnProductPurchaseSuccess;
        }

        /// <summary>
        /// Ignores which product was bought and simply re-checks Dlc1.IsAcquired.
        /// </summary>
        public void _OnProductPurchaseSuccess(InAppStoreProduct product, InAppStorePurchaseInfo info)
        {
            _CheckIfShouldStopAni();
        }
    }
}
