/*
 * In Awake, sets the sibling FacebookAuthorizerController's URL scheme suffix to free in the demo
 * version and to full otherwise.
 */
using TordeRel;
using UnityEngine;

public class SetFacebookSuffix : MonoBehaviour
{
    private void Awake()
    {
        FacebookAuthorizerController facebookAuthorizerController = this.GetComponent<FacebookAuthorizerController>();
        if(SingletonMonoBehaviour<TordeRelApplication>.Instance.isDemoVersion) {
            facebookAuthorizerController.urlSchemeSuffix = "free";
        }
        else {
            facebookAuthorizerController.urlSchemeSuffix = "full";
        }
    }

}
