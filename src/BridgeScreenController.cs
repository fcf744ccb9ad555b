/*
 * Scene controller that resets the bridge tooltip singleton before either kind of scene load, then
 * passes the load to the base controller unchanged.
 */
using UnityEngine;
using TordeRel;

public class BridgeScreenController : ScreenController {
	
	#region implemented abstract members of ScreenController
    public override void LoadScene (string scene)
    {
        SingletonMonoBehaviour<Tooltip<BridgeTooltip.Tip>>.Instance.Reset();
        base.LoadScene (scene);
    }
	
    public override void LoadSceneWithLoadingScene (string first, string second)
    {
        SingletonMonoBehaviour<Tooltip<BridgeTooltip.Tip>>.Instance.Reset();
        base.LoadSceneWithLoadingScene (first, second);
    }
	#endregion
}
