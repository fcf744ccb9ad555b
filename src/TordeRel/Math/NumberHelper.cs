/*
 * Tests whether an integer is odd; a negative odd value leaves remainder -1, which still counts as
 * odd.
 */
namespace TordeRel.Math
{
	public static class NumberHelper
	{
		public static bool IsOdd(int value)
		{
			return value % 2 != 0;
		}
	}
}
