/*
 * Keeps a "current / maximum" link count label in step with the bridge controller, visible only
 * while free build mode is enabled in the current level. Start writes the label once; Update
 * matches the renderer to the mode and rewrites the text only when the total link count changes.
 */
using UnityEngine;
using TordeRel;

public class BuildElementsCounter : MonoBehaviour 
{
    tk2dTextMesh _textMesh;
    int lastLinkCount;

    void Start () 
    {
        _textMesh = GetComponent<tk2dTextMesh>();

        int linkCount = SingletonMonoBehaviour<BridgeController>.Instance.GetTotalLinkCount();
        int maxLinkCount = SingletonMonoBehaviour<BridgeController>.Instance.MaximumAllowedLinks;
        UpdateLinkCount(linkCount, maxLinkCount);
    }

    void Update() 
    {
        bool isFrebuildModeEnabled = SingletonMonoBehaviour<LevelController>.Instance.isFreeBuildModeEnabledInCurrentLevel;
        if (_textMesh.GetComponent<Renderer>().enabled != isFrebuildModeEnabled)
        {
            _textMesh.GetComponent<Renderer>().enabled = isFrebuildModeEnabled;
        }

        if (isFrebuildModeEnabled) 
        {
            int linkCount = SingletonMonoBehaviour<BridgeController>.Instance.GetTotalLinkCount();
            int maxLinkCount = SingletonMonoBehaviour<BridgeController>.Instance.MaximumAllowedLinks;
            if (linkCount != lastLinkCount) 
            {
                UpdateLinkCount(linkCount, maxLinkCount);
            }
            // Only tracked while the mode is on, so a change made with the mode off is picked up
            // when it is turned on again.
            lastLinkCount = linkCount;
        }

    }

    void UpdateLinkCount(int currentLinkCount, int maxLinkCount) 
    {
        // For 12 links and a limit of 40 the label reads 12 / 40.
        _textMesh.text = currentLinkCount.ToString() + " / " + maxLinkCount.ToString();
        _textMesh.Commit();
    }


}
