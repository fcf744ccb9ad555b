/*
 * Hides this object on Awake whenever the current region belongs to the trains content.
 */
using TordeRel;

using UnityEngine;

public class DisableInDlc2Trains : MonoBehaviour
{
  void Awake()
  {
    if (Dlc2Trains.Instance.IsCurrentRegionOfDlc2Trains())
    {
      gameObject.SetActive(false);
    }
  }
}
