namespace TordeRel.NativeHelpers
{
	// The native platform helpers of the mobile builds lived here; none is used on this platform.
	// The class only gives the namespace imported by OpenUnlockCodeGuiButton.cs a declaration.
	internal static class NativeHelpersNamespace
	{
	}
}
