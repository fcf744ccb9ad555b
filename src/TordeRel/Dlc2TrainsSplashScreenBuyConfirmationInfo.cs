/*
 * At start, fills this text mesh with the trains purchase message, replacing {coins} with the free
 * coin count, then applies label formatting and commits it.
 */
using UnityEngine;

namespace TordeRel
{
  public class Dlc2TrainsSplashScreenBuyConfirmationInfo : MonoBehaviour
  {
    void Start()
    {
      string text = Localizer.Text("LC_Message_Dlc2Trains_Purchased");

      string formattedText = text.Replace("{coins}", Dlc2Trains.Instance.freeCoinsAddedOnPurchase.ToString());

      var textMesh = GetComponent<tk2dTextMesh>();
      textMesh.text = textMesh.GetComponent<LocalizedLabel>().GetFormattedText(formattedText);
      textMesh.Commit();
    }
  }
}
