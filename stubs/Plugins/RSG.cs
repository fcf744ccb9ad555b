// Stands in for the RSG promise library, whose namespace a script imports without using anything from it.
namespace RSG
{
    /// Declares the namespace RSG; the game uses nothing from the library.
    internal static class PromiseLibrary
    {
    }
}
