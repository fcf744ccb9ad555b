/*
 * Enables the button only when the player's credits cover the free-build cost per level. The
 * balance is cached and re-evaluated only when it changes; with a cost of 5, 4 credits disable the
 * button and 5 enable it.
 */
using UnityEngine;

public class InAppStoreUnlockFreeBuildModeOfCurrentLevelButton : MonoBehaviour
{
    private PlayerProfile _playerProfile;
    private int _currentIngameCredits;

    void Start()
    {
        _playerProfile = PlayerProfile.Instance;
        UpdateTextColor();
    }

    void Update()
    {
        if (_currentIngameCredits != _playerProfile.ingameCredits)
        {
            UpdateTextColor();
        }
    }

    public void UpdateTextColor()
    {
        _currentIngameCredits = _playerProfile.ingameCredits;
        if (_currentIngameCredits < InAppStoreManager.Instance.GetFreeBuildModeCostPerLevel())
        {
            GetComponent<SpriteButton>().isEnabled = false;
        }
        else
        {
            GetComponent<SpriteButton>().isEnabled = true;
        }
    }
}
