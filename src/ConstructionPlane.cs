/*
 * Keeps the construction plane's grid setting, swaps the plane's renderer material between the two
 * grid materials, and raises GridSizeChanged so listeners such as GridButton can follow. Awake
 * enables the renderer and caches the collider. Start then applies the default Grid4x4.
 * GetRoundingInterval maps the current grid to a step size.
 */
using System;

using UnityEngine;
using TordeRel;


public class ConstructionPlane : MonoBehaviour
{
    public Material grid4x4;
    public Material grid8x8;

    private Collider planeCollider;

    /// <summary>
    /// Starts as Grid4x4. Start pushes this value through SetGrid, so the material matches it from
    /// the first frame.
    /// </summary>
    private Grid currentGrid = Grid.Grid4x4;

    public event EventHandler<GridEventArgs> GridSizeChanged;

    public enum Grid
    {
        Grid8x8,
        Grid4x4
    }

    void Awake()
    {
        GetComponent<Renderer>().enabled = true;
        planeCollider = GetComponent<Collider>();
    }

    void Start()
    {
        SetGrid(currentGrid);
    }

    public Grid GetCurrentGrid()
    {
        return currentGrid;
    }
   
    internal void SetGrid(Grid grid) 
    {
        Dlc1 dlc1 = SingletonMonoBehaviour<Dlc1>.Instance;

        // Without a Dlc1 instance the whole call does nothing: the material stays, currentGrid is
        // unchanged and no event fires.
        if (dlc1 != null)
        {
            Material newMaterial = null;
            switch (grid)
            {
                case Grid.Grid4x4:
                    newMaterial = grid4x4;
                    break;
                case Grid.Grid8x8:
                    newMaterial = grid8x8;
                    break;
                default:
                    throw new InvalidOperationException("The grid enum value is invalid!");
            }

            GetComponent<Renderer>().material = newMaterial;
            // The new grid is stored before the event is raised, so subscribers calling
            // GetCurrentGrid see the new value. The event fires even when the grid did not change.
            currentGrid = grid;

            // notify event subscribers
            if (GridSizeChanged != null)
            {
                GridSizeChanged(this, new GridEventArgs(currentGrid));
            }
        }
    }

    internal Collider GetCollider()
    {
        return planeCollider;
    }

    internal float GetRoundingInterval()
    {
        // The finer grid halves the step: Grid4x4 gives 1 and Grid8x8 gives 0.5.
        switch (currentGrid)
        {
            case Grid.Grid4x4:
                return 1f;
            case Grid.Grid8x8:
                return 0.5f;
            default:
                throw new InvalidOperationException("The grid enum value is invalid!");
        }
    }
}
