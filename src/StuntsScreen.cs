/*
 * Screen height relative to 1024 pixels; 768 gives 0.75.
 */
using UnityEngine;

public static class StuntsScreen
{
    public static float GetXFactor()
    {
        return Screen.height/1024f;
    }   
}
