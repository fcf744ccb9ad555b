/*
 * Builds a region screen that switches between a map view and a load-bridge view under this
 * object. Awake finds the "Map" child, instantiates the region map under the attachment child and
 * the load bridge under this transform, sets up hit-testing with the map's GUI camera, and links
 * the load bridge handler to the map's button handler. Start then shows the map. SetLoadState and
 * SetMapState toggle which branch is enabled, and SetLoadState hands the current region and the
 * map's level to the load bridge handler.
 */
using UnityEngine;

[AddComponentMenu("TordeRel/Bridge/GUI/Region/RegionGUI")]
public class RegionGUI : MonoBehaviour
{
    private GameObject _map;
    private GameObject _loadBridge;
    private GameObject _regionMap;

    public GameObject loadBridgePrefab;
    public GameObject regionMapPrefab;
    public string regionMapAttachmentPoint = "CenterCenter";

    private LoadBridgeButtonHandler _loadBridgeButtonHandler;

    public GameObject regionMap
    {
        get { return _regionMap; }
    }

#region Unity Methods

    private void Awake()
    {
        _map = transform.Find("Map").gameObject;

        _regionMap = Object.Instantiate(regionMapPrefab, Vector3.zero, Quaternion.identity);
        // If no child has the name in regionMapAttachmentPoint, Find returns null and the region
        // map stays at the scene root.
        _regionMap.transform.parent = transform.Find(regionMapAttachmentPoint);

        _loadBridge = Object.Instantiate(loadBridgePrefab, Vector3.zero, Quaternion.identity);
        _loadBridge.name = "LoadBridge";
        _loadBridge.transform.parent = transform;

        Camera placeholderCamera = _map.GetComponent<ScreenEdgeLayout>().GUICamera;
        placeholderCamera.clearFlags = CameraClearFlags.SolidColor;

        // for the region selection to work, each guiElement needs to know which camera it should use for hit-testing
        Widget.InitializeTk2dSpriteStretchers(placeholderCamera);
        Widget.InitializePointableWidgets(placeholderCamera);
        Widget.InitializeScreenEdgeLayouts(placeholderCamera);

        // Start and SetLoadState use this cached handler, so it must be set here in Awake.
        _loadBridgeButtonHandler = _loadBridge.GetComponent<LoadBridgeButtonHandler>();
        _loadBridgeButtonHandler.regionMapButtonHandler = _map.GetComponent<RegionMapButtonHandler>();
    }

    private void Start()
    {
        _loadBridgeButtonHandler.isUsedInRegionScreen = true;
        SetMapState();
    }

#endregion

#region Public Methods

    public void SetLoadState()
    {
        // Disable map:
        Widget.SetEnabledBranch(_map.transform, Widget.ComponentMask.AllButRendererCamera, false);

        // Enable load bridge:
        Widget.SetEnabledBranchAll(_loadBridge.transform, true);

        int selectedRegion = RegionLoader.Instance.currentRegion;
        int selectedLevel = _map.GetComponent<RegionMapButtonHandler>().level;
        // The region comes from the global RegionLoader, while the level is read from the map's
        // own button handler at the moment of the switch.
        _loadBridgeButtonHandler.OnEnter(selectedRegion, selectedLevel, -1);
    }

    public void SetMapState()
    {
        // Enable map:
        Widget.SetEnabledBranch(_map.transform, Widget.ComponentMask.AllButRendererCamera, true);

        // Disable load bridge
        Widget.SetEnabledBranchAll(_loadBridge.transform, false);
    }

#endregion
}
