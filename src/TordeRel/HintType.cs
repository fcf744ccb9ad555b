namespace TordeRel
{
    // the names build the hints' resource paths (HintBridgeViewer.GetBaseResourcePath)
    public enum HintType
    {
        None,
        Truck,
        Juggernaut,
    }
}
