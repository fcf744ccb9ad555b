/*
 * Each static call forwards to the matching abstract Do method of whatever subclass instance
 * Instance finds, so callers never need to know the concrete ad network type. _HasImplementation
 * is the shared guard for all four calls and names the call in its log message.
 */
using UnityEngine;

namespace TordeRel.AdProvider
{
    /// <summary>
    /// Ads, promotions and purchase reports, through the ad network implementation of the scene (a subclass).
    /// Without one the calls are logged and dropped.
    /// </summary>
    public abstract class AdProvider : SingletonMonoBehaviour<AdProvider>
    {
        /// <summary>
        /// A plain data holder passed unchanged to DoReportIAPState.
        /// </summary>
        public class InAppPurchase
        {
            public int quantity;
            public string receipt;
            public string productIdentifier;
        }

        public enum InAppPurchaseState
        {
            /// <summary>
            /// Purchased is the only state callers can report.
            /// </summary>
            Purchased
        }

        public static void ShowMoreApps()
        {
            if (_HasImplementation("ShowMoreApps"))
                Instance.DoShowMoreApps();
        }

        public static void ShowFullscreenAd(AdLocation location)
        {
            if (_HasImplementation("ShowFullscreenAd"))
                Instance.DoShowFullscreenAd(location);
        }

        public static void ShowPromotion(AdLocation location)
        {
            if (_HasImplementation("ShowPromotion"))
                Instance.DoShowPromotion(location);
        }

        public static void ReportIAPState(InAppPurchase purchase, InAppPurchaseState state)
        {
            if (_HasImplementation("ReportIAPState"))
                Instance.DoReportIAPState(purchase, state);
        }

        protected abstract void DoShowMoreApps();
        protected abstract void DoShowFullscreenAd(AdLocation location);
        protected abstract void DoShowPromotion(AdLocation location);
        protected abstract void DoReportIAPState(InAppPurchase purchase, InAppPurchaseState state);

        #region private

        /// <summary>
        /// DoesInstanceExist goes through Instance, which searches the scene whenever the cached
        /// instance is null or destroyed. A provider added after startup is therefore still found
        /// on the next call.
        /// </summary>
        private static bool _HasImplementation(string call)
        {
            if (DoesInstanceExist())
                return true;
            Debug.Log("AdProvider." + call + ": no ad provider in the scene");
            return false;
        }

        #endregion
    }
}
