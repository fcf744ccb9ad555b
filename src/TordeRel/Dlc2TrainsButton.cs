/*
 * Turns the store button into an owned indicator once the trains content is acquired: the
 * animation stops, the Button is disabled, the get-it-now text hides and the check mark shows. The
 * check runs at start, on resuming from pause and after any successful store purchase, each time
 * at the end of a frame.
 */
using System.Collections;
using TordeRel.InAppStore;
using UnityEngine;

namespace TordeRel
{
  public class Dlc2TrainsButton : MonoBehaviour
  {
    public GameObject getItNowText;
    public GameObject checkImage;

    private bool _alreadyStopped;

    void Start()
    {
      StartCoroutine(_CheckIfShouldStopAni());
    }

    void OnApplicationPause(bool pause)
    {
      if (!pause)
      {
        StartCoroutine(_CheckIfShouldStopAni());
      }
    }

    IEnumerator _CheckIfShouldStopAni()
    {
      // Waiting until the frame ends lets the check see any state set later in the same frame.
      yield return new WaitForEndOfFrame();

      // The flag makes the switch happen once, even when several checks are queued.
      if (!_alreadyStopped)
      {
        if (Dlc2Trains.Instance.IsAcquired())
        {
          GetComponent<Animation>().Stop();

          var button = GetComponent<Button>();
          button.enabled = false;

          getItNowText.SetActive(false);
          checkImage.SetActive(true);

          _alreadyStopped = true;
        }
      }
    }

    void OnEnable()
    {
      // If no store instance exists yet, purchases are not heard, and only the start and resume
      // checks remain.
      if (InAppStore.InAppStore.DoesInstanceExist())
      {
        InAppStore.InAppStore.OnProductPurchase_Success += _OnProductPurchaseSuccess;
      }
    }
    void OnDisable()
    {
      if (InAppStore.InAppStore.DoesInstanceExist())
      {
        InAppStore.InAppStore.OnProductPurchase_Success -= _OnProductPurchaseSuccess;
      }
    }

    public void _OnProductPurchaseSuccess(InAppStoreProduct product, InAppStorePurchaseInfo info)
    {
      StartCoroutine(_CheckIfShouldStopAni());
    }
  }
}
