/*
 * Shows this object's renderer once free build mode counts as unlocked for the current level,
 * either through a positive stored value in the level profile or through the store manager's
 * global flag. Start caches the profile and hides the renderer; LateUpdate polls the check every
 * frame, and after the first success the activation flag leaves the renderer on.
 */
using UnityEngine;
using TordeRel;

public class BarMoneyUnlocked : MonoBehaviour 
{
    LevelProfile _levelProfile;
    bool isBarMoneyUnlockedSymbolActivated = false;

    void Start() 
    {
        _levelProfile = SingletonMonoBehaviour<PlayerProfile>.Instance.GetCurrentLevelProfile();

        gameObject.GetComponent<Renderer>().enabled = false;
    }

    void LateUpdate() 
    {
        if (_IsCurrentLevelUnlocked() && isBarMoneyUnlockedSymbolActivated == false)
        {
            ActivateBarMoneyUnlockedSymbol();
        }
        else if (isBarMoneyUnlockedSymbolActivated == false && gameObject.GetComponent<Renderer>().enabled == true)
        {
            gameObject.GetComponent<Renderer>().enabled = false;
        }
    }

    private void ActivateBarMoneyUnlockedSymbol()
    {
        gameObject.GetComponent<Renderer>().enabled = true;
        isBarMoneyUnlockedSymbolActivated = true;
    }

    private bool _IsCurrentLevelUnlocked()
    {
        if (_levelProfile != null)
        {
            int freeBuildModeUnlockedValue = 0;
            // Get must report that a value was read, and that value must also be above zero.
            if (_levelProfile.freeBuildModeUnlocked.Get(ref freeBuildModeUnlockedValue) && freeBuildModeUnlockedValue > 0)
            {
                return true;
            }
            else if (InAppStoreManager.freeBuildModeUnlocked == true)
            {
                return true;
            }
        }
        return false;
    }
}
