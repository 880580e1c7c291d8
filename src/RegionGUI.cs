/*
 * Builds a region screen holding two panels: the child "Map" and a loaded bridge panel created
 * from a prefab. Awake instantiates the region map under the attachment child and the bridge panel
 * under this object. It then prepares widgets on the map's GUI camera and hands the map's
 * RegionMapButtonHandler to the load handler. SetLoadState and SetMapState switch which panel is
 * enabled, and Start begins in map state.
 */
using UnityEngine;

[AddComponentMenu("TordeRel/Bridge/GUI/Region/RegionGUI")]
public class RegionGUI : MonoBehaviour 
{
	private GameObject _loadBridge;
	private LoadBridgeButtonHandler _loadBridgeButtonHandler;
	private GameObject _map;
	private GameObject _regionMap;
	
	public GameObject loadBridgePrefab;
	public GameObject regionMapPrefab;
	public string regionMapAttachmentPoint = "CenterCenter";
	
	// Public properties
	
	public GameObject regionMap
	{
		get { return _regionMap; }
	}
	
	// Unity methods
	
	void Awake()
	{
		_map = transform.Find("Map").gameObject;
		
		_regionMap = (GameObject)Instantiate(regionMapPrefab, Vector3.zero, Quaternion.identity);
		// Transform.Find resolves this name relative to this object, so the child named by
		// regionMapAttachmentPoint must exist.
		_regionMap.transform.parent = transform.Find(regionMapAttachmentPoint);
		
		_loadBridge = (GameObject)Instantiate(loadBridgePrefab, Vector3.zero, Quaternion.identity);
		_loadBridge.name = "LoadBridge";
		_loadBridge.transform.parent = transform;
		
		Camera mapCamera = _map.GetComponent<ScreenEdgeLayout>().GUICamera;
		mapCamera.clearFlags = CameraClearFlags.SolidColor;
		Widget.InitializeTk2dSpriteStretchers(mapCamera);
		Widget.InitializePointableWidgets(mapCamera);
		Widget.InitializeScreenEdgeLayouts(mapCamera);
		
		_loadBridgeButtonHandler = _loadBridge.GetComponent<LoadBridgeButtonHandler>();
		_loadBridgeButtonHandler.regionMapButtonHandler = _map.GetComponent<RegionMapButtonHandler>();
	}
	
	void Start()
	{
		// Start runs after every Awake, so the handler fetched in Awake is available here.
		_loadBridgeButtonHandler.isUsedInRegionScreen = true;
		SetMapState();
	}
	
	public void SetLoadState()
	{
		// The map branch is disabled through the AllButRendererCamera mask, while the whole bridge
		// panel is enabled.
		Widget.SetEnabledBranch(_map.transform, Widget.ComponentMask.AllButRendererCamera, false);
		Widget.SetEnabledBranchAll(_loadBridge.transform, true);
		
		int region = SingletonMonoBehaviour<RegionLoader>.Instance.currentRegion;
		int level = _map.GetComponent<RegionMapButtonHandler>().level;
		// The region comes from RegionLoader and the level is read from the map's handler at the
		// moment the state switches.
		_loadBridgeButtonHandler.OnEnter(region, level, -1);
	}
	
	public void SetMapState()
	{
		Widget.SetEnabledBranch(_map.transform, Widget.ComponentMask.AllButRendererCamera, true);
		Widget.SetEnabledBranchAll(_loadBridge.transform, false);
	}
}
