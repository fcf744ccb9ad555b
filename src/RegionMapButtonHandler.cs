using UnityEngine;

/// <summary>
/// The level map of a region: the level nodes (named "Level" + level) and the play, load and back buttons.
/// A level can be chosen once the level before it is accomplished (and, in the trains regions, bought where it must be).
/// </summary>
[AddComponentMenu("TordeRel/Bridge/GUI/Region/RegionMapButtonHandler")]
public class RegionMapButtonHandler : ButtonHandler
{
    public const string levelButtonPrefix = "Level";

    /// <summary>
    /// The chosen level.
    /// </summary>
    public int level;

    private void Start()
    {
        int region = RegionLoader.Instance.currentRegion;
        int lastLevel = LevelLoader.GetLastLevelOfRegion(region);
        level = 0;
        while (level < lastLevel && PlayerProfile.Instance.IsAccomplished(region, level, true) && IsLevelAvailable(region, level + 1))
        {
            level++;
        }
        UpdateNodes();
    }

    /// <summary>
    /// A level of the trains regions from Dlc2Trains.firstLevelThatRequiresPurchase on needs the purchase.
    /// </summary>
    public bool IsLevelAvailable(int region, int level)
    {
        if (RegionLoader.IsDlc2TrainsRegion(region) && level >= TordeRel.Dlc2Trains.Instance.firstLevelThatRequiresPurchase
            && !TordeRel.Dlc2Trains.Instance.IsAcquired())
        {
            return false;
        }
        return level == 0 || PlayerProfile.Instance.IsAccomplished(region, level - 1, true);
    }

    public override void OnButtonPressed(Button button)
    {
        int region = RegionLoader.Instance.currentRegion;
        if (button.name.StartsWith(levelButtonPrefix))
        {
            int chosenLevel = Identifier.ExtractNumberFromIdentifier(button.name);
            if (IsLevelAvailable(region, chosenLevel))
            {
                level = chosenLevel;
                UpdateNodes();
            }
            return;
        }

        switch (button.name)
        {
        case "PlayButton":
            SavegameController savegameController = SavegameController.Instance;
            if (savegameController.HasAutosave(region, level))
            {
                savegameController.LoadAutosaveWithScene(region, level);
            }
            else if (savegameController.HasDefaultSavegame(region, level))
            {
                savegameController.LoadDefaultSaveWithScene(region, level);
            }
            else
            {
                LevelLoader.Instance.LoadLevel(region, level);
            }
            break;
        case "LoadButton":
            GetComponentInParent<RegionGUI>().SetLoadState();
            break;
        case "BackButton":
            ScreenController.Instance.LoadSceneWithLoadingScene("MenuLoadingScreen", "StartMenu");
            break;
        default:
            Debug.LogError(name + ":ButtonHandler: Unhandled button press '" + button.name + "'");
            break;
        }
    }

    public override void OnButtonEntered(Button button)
    {
    }

    public override void OnButtonExited(Button button)
    {
    }

    /// <summary>
    /// Shows each node as done or to do and selected or not, and lights the links that start at a done level.
    /// </summary>
    private void UpdateNodes()
    {
        int region = RegionLoader.Instance.currentRegion;
        PlayerProfile profile = PlayerProfile.Instance;
        foreach (Node node in gameObject.GetComponentsInChildren<Node>())
        {
            int nodeLevel = Identifier.ExtractNumberFromIdentifier(node.name);
            bool isDone = profile.IsAccomplished(region, nodeLevel, true);
            bool isSelected = nodeLevel == level;
            var sprite = node.GetComponent<tk2dSprite>();
            if (sprite != null)
            {
                string spriteName = isDone ? (isSelected ? node.doneSelectedSprite : node.doneSprite)
                                           : (isSelected ? node.toDoSelectedSprite : node.toDoSprite);
                sprite.spriteId = sprite.GetSpriteIdByName(spriteName);
            }

            for (int i = 0; i < node.predecessors.Length; i++)
            {
                int predecessorLevel = Identifier.ExtractNumberFromIdentifier(node.predecessors[i].name);
                if (profile.IsAccomplished(region, predecessorLevel, true))
                {
                    node.links[i].Enable();
                }
            }
        }
    }
}
