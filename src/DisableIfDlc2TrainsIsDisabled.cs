/*
 * When the application instance exists, hides this object at start if the trains content is
 * disabled.
 */
using UnityEngine;

public class DisableIfDlc2TrainsIsDisabled : MonoBehaviour
{
  void Start()
  {
    if(TordeRelApplication.DoesInstanceExist())
    {
      if (BridgeConstructorApplication.Instance.disableDlc2Trains)
      {
        gameObject.SetActive(false);
      }
    }
  }
}
