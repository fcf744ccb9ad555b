/*
 * When the application instance exists, hides this object at start if the trains banner is turned
 * off or the trains content is disabled.
 */
using UnityEngine;

public class DisableDlc2TrainsBanner : MonoBehaviour
{
  void Start()
  {
    if(TordeRelApplication.DoesInstanceExist())
    {
      if (!BridgeConstructorApplication.Instance.showDlc2TrainsBannerInStartMenu || BridgeConstructorApplication.Instance.disableDlc2Trains)
      {
        gameObject.SetActive(false);
      }
    }
  }
}
