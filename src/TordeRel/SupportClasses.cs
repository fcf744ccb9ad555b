/*
 * Declares an EventArgs that carries one integer, plus helpers that parse numbers from identifiers
 * made of letters followed by digits, ignoring case.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;

namespace TordeRel	{
public class IntegerEventArgs : EventArgs
{
    public readonly int value;

    public IntegerEventArgs(int value)
    {
        this.value = value;
    }
}
}

public class Identifier
{
    public static int ExtractNumberFromIdentifier(string identifier)
    {
        // The identifier must be letters followed by an integer with an optional minus sign.
        // "Level-3" gives -3 and "Level12" gives 12, while "Level12b" throws.
        Match match = Regex.Match(identifier, @"^[a-z]+(\-?[0-9]+)$", RegexOptions.IgnoreCase);

        if (match.Success)
        {
            return int.Parse(match.Groups[1].Value);
        }

        throw new InvalidOperationException("Can not extract the number from the identifier '" + identifier + "'!");
    }

    internal static void ExtractRegionAndLevel(string regionXLevelYFoo, out int region, out int level)
    {
        // Only the start is anchored, so trailing text is allowed: "Region2Level5Boss" yields
        // region 2 and level 5. A failed match sets both to -1 instead of throwing.
        Match match = Regex.Match(regionXLevelYFoo, @"^[a-z]+([0-9]+)[a-z]+([0-9]+)", RegexOptions.IgnoreCase);

        if (match.Success)
        {
            region = int.Parse(match.Groups[1].Value);
            level = int.Parse(match.Groups[2].Value);
        }
        else
        {
            region = -1;
            level = -1;
        }
    }
}
