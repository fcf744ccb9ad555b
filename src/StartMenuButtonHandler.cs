using UnityEngine;
using TordeRel;

/// <summary>
/// The buttons of the start menu and its world map: worlds, regions, credits, restart, exit and the cross promotions.
/// </summary>
[AddComponentMenu("TordeRel/Bridge/GUI/StartMenuButtonHandler")]
public class StartMenuButtonHandler : ButtonHandler
{
    public const string regionButtonPrefix = "Region";
    public const string worldButtonPrefix = "World";

    public string medievalCrossPromoUrl = string.Empty;
    public string playgroundCrossPromoUrl = string.Empty;
    public string stuntsCrossPromoUrl = string.Empty;

    public override void OnButtonPressed(Button button)
    {
        if (button.name.StartsWith(regionButtonPrefix))
        {
            RegionLoader.Instance.LoadRegion(Identifier.ExtractNumberFromIdentifier(button.name));
            return;
        }

        if (button.name.StartsWith(worldButtonPrefix))
        {
            var world = (PersistentProfile.World)System.Enum.Parse(typeof(PersistentProfile.World), button.name.Substring(worldButtonPrefix.Length));
            ((WorldMapMover)FindObjectOfType(typeof(WorldMapMover))).SetWorld(world);
            return;
        }

        switch (button.name)
        {
        case "CreditsButton":
            ScreenController.Instance.LoadSceneWithLoadingScene("MenuLoadingScreen", "Credits");
            break;
        case "RestartButton":
            ScreenController.Instance.LoadScene("RestartConfirmation");
            break;
        case "ExitButton":
            ScreenController.Instance.LoadScene("ExitConfirmation");
            break;
        case "MedievalCrossPromoButton":
            Application.OpenURL(medievalCrossPromoUrl);
            break;
        case "PlaygroundCrossPromoButton":
            Application.OpenURL(playgroundCrossPromoUrl);
            break;
        case "StuntsCrossPromoButton":
            Application.OpenURL(stuntsCrossPromoUrl);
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
}
