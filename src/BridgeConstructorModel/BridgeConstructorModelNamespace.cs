namespace BridgeConstructorModel
{
	// The bridge model classes (BridgeController, BridgeLink, BridgeJoint...) are declared in the global namespace.
	// The class only gives the namespace imported by SafeAreaFoldoutAnimationSwap.cs a declaration.
	internal static class BridgeConstructorModelNamespace
	{
	}
}
