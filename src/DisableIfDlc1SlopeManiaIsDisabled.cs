/*
 * Deactivates its GameObject at Start when a TordeRelApplication instance exists and
 * BridgeConstructorApplication's disableSlopeMania flag is set.
 */
using TordeRel;
using UnityEngine;

public class DisableIfDlc1SlopeManiaIsDisabled : MonoBehaviour
{
    void Start()
    {
        if(TordeRelApplication.DoesInstanceExist())
        {
            if (BridgeConstructorApplication.Instance.disableSlopeMania)
                gameObject.SetActive(false);
        }
    }
}
