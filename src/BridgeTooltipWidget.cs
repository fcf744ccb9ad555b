/*
 * Tooltip widget specialised to the bridge tooltip and its tip type.
 */
using UnityEngine;
using TordeRel;

[AddComponentMenu("TordeRel/Bridge/GUI/BridgeTooltipWidget")]
public class BridgeTooltipWidget : TooltipWidget<BridgeTooltip.Tip, BridgeTooltip> {
}
