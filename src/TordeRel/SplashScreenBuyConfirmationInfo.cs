/*
 * At start, shows the purchase message in this text mesh, replacing {coins} with Dlc1's free coin
 * count before label formatting and commit.
 */
using UnityEngine;

namespace TordeRel
{
  public class SplashScreenBuyConfirmationInfo : MonoBehaviour
  {
    void Start()
    {
      string text = Localizer.Text("LC_Message_SlopeMania_Purchased");

      string formattedText = text.Replace("{coins}", Dlc1.Instance.freeCoinsAddedOnPurchase.ToString());

      var textMesh = GetComponent<tk2dTextMesh>();
      textMesh.text = textMesh.GetComponent<LocalizedLabel>().GetFormattedText(formattedText);
      textMesh.Commit();
    }
  }
}
