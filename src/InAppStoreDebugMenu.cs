/*
 * Initializes the in-app store when the component starts and shuts it down when the application
 * quits. While the Cheat GUI flag is set, it draws two buttons that request purchases of fixed
 * product IDs and lists every product the store returns with its purchased state.
 */
using TordeRel;
using TordeRel.InAppStore;
using UnityEngine;

/// <summary>
/// Debug menu for stepping through the in-app store flow.
/// </summary>
public class InAppStoreDebugMenu : MonoBehaviour
{
    void Start()
    {
        InAppStore.Initialize();
    }

    void OnApplicationQuit()
    {
        InAppStore.DeInitialize();
    }

    void Update()
    {
    }

    void OnGUI()
    {
        if (!Cheat.Instance.isGuiVisible)
        {
            return;
        }

        if ( GUI.Button( new Rect( 30, 30, 150, 100), "Buy LevelPack" ) )
        {
            InAppStore.Purchase("LevelPack");
        }

        if ( GUI.Button( new Rect( 200, 30, 150, 100), "Buy TestProduct" ) )
        {
            InAppStore.Purchase("TestProduct");
        }

        InAppStoreProduct[] products = InAppStore.GetProducts();
        for ( int i = 0; i < products.Length; i++ )
        {
            string txt = string.Empty;
            if ( products[i].purchased )
            {
                txt = products[i].productID + ": PURCHASED";
            }
            else
            {
                txt = products[i].productID + ": NOT PURCHASED";
            }
            // Each label sits 30 pixels below the previous one, starting at y 150, so product i =
            // 2 lands at y 210, below the buttons that end at y 130.
            GUI.Label( new Rect( 30, 150 + i * 30, 150, 30), txt );
        }
    }
}
