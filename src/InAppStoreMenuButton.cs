/*
 * Shows the store menu button only where it applies. Start destroys it on the first default world
 * level or when the store is disabled. Afterwards it is destroyed in the first frame where the
 * current level's free-build unlock or the global unlock is set.
 */
using UnityEngine;

public class InAppStoreMenuButton : MonoBehaviour
{
    private LevelProfile _levelProfile;

    void Start()
    {
        _levelProfile = PlayerProfile.Instance.GetCurrentLevelProfile();

        int iRegion = RegionLoader.Instance.currentRegion;
        int iLevel = LevelLoader.Instance.currentLevel;

        if (RegionLoader.Instance.IsFirstDefaultWorldLevel(iRegion, iLevel) || !InAppStoreManager.inAppStoreEnabled)
        {
            Debug.Log("Destroy InAppStoreMenuButton");
            Destroy(gameObject);
        }
    }

    void Update()
    {
        if (_levelProfile != null)
        {
            int value = 0;
            if ((_levelProfile.freeBuildModeUnlocked.Get(ref value) && value > 0)
                || InAppStoreManager.freeBuildModeUnlocked)
            {
                Destroy(gameObject);
            }
        }
    }
}
