/*
 * Routes each start-menu button press by checking, in this order, the button's DLC component, then
 * its name prefix, then its exact name. DLC buttons set their DLC singleton's flag and start the
 * store purchase. "Region" and "World" names load a region or move the world map. The remaining
 * names load screens through ScreenController or open cross-promotion links. While enabled, the
 * handler also listens to the store's static purchase-success event and moves the world map to the
 * profile's current world.
 */
using UnityEngine;
using TordeRel;
using TordeRel.InAppStore;

/// <summary>
/// The buttons of the start menu and its world map: worlds, regions, DLC banners, credits, restart, exit and the cross
/// promotions. The start menu plays the menu music.
/// </summary>
[AddComponentMenu("TordeRel/Bridge/GUI/StartMenuButtonHandler")]
public class StartMenuButtonHandler : ButtonHandler
{
    public const string regionButtonPrefix = "Region";
    public const string worldButtonPrefix = "World";

    public string medievalCrossPromoUrl = string.Empty;
    public string playgroundCrossPromoUrl = string.Empty;
    public string stuntsCrossPromoUrl = string.Empty;

    private void Start()
    {
        Music.PlayMusicIfEnabled();
    }

    private void OnEnable()
    {
        // The event is static and keeps every subscribed handler. Removing it in OnDisable stops a
        // disabled or destroyed menu from still being called on purchases.
        InAppStore.OnProductPurchase_Success += _OnProductPurchaseSuccess;
    }

    private void OnDisable()
    {
        InAppStore.OnProductPurchase_Success -= _OnProductPurchaseSuccess;
    }

    // A bought DLC sets its world as the current one if its banner asked for it: the world map moves there.
    private void _OnProductPurchaseSuccess(InAppStoreProduct product, InAppStorePurchaseInfo info)
    {
        var worldMapMover = (WorldMapMover)FindObjectOfType(typeof(WorldMapMover));
        // When the scene has no world map, a purchase changes nothing here.
        if (worldMapMover != null)
        {
            worldMapMover.SetWorld(PlayerProfile.Instance.GetCurrentWorld());
        }
    }

    public override void OnButtonPressed(Button button)
    {
        // DLC buttons are recognised by component before any name test, so their names never reach
        // the switch below.
        if (button.GetComponent<Dlc1Button>() != null)
        {
            Dlc1.Instance.setDlc1WorldUponPurchase = true;
            // The product id is the enum member's name, for example Product.Dlc1 gives "Dlc1". The
            // purchase result arrives later through the store events, not here.
            InAppStore.Purchase(InAppStoreManager.Product.Dlc1.ToString());
            return;
        }

        if (button.GetComponent<Dlc2TrainsButton>() != null)
        {
            Dlc2Trains.Instance.setDlc2TrainsWorldUponPurchase = true;
            InAppStore.Purchase(InAppStoreManager.Product.Dlc2Trains.ToString());
            return;
        }

        // The Region test runs before the World test, so a name matching both prefixes would load
        // a region.
        if (button.name.StartsWith(regionButtonPrefix))
        {
            RegionLoader.Instance.LoadRegion(Identifier.ExtractNumberFromIdentifier(button.name));
            return;
        }

        if (button.name.StartsWith(worldButtonPrefix))
        {
            // The text after "World" must be a member name of PersistentProfile.World, for example
            // "World" + X parses X. Enum.Parse throws for any other text.
            var world = (PersistentProfile.World)System.Enum.Parse(typeof(PersistentProfile.World), button.name.Substring(worldButtonPrefix.Length));
            ((WorldMapMover)FindObjectOfType(typeof(WorldMapMover))).SetWorld(world);
            return;
        }

        switch (button.name)
        {
        case "CreditsButton":
            // Only the credits go through the loading scene; the confirmation screens load
            // directly.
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
            // An unknown name is only logged, so an unwired button does nothing at runtime.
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
