/*
 * Keeps a toggle button in step with the construction plane's grid: the button is on for Grid8x8
 * and off for Grid4x4. Awake finds a ConstructionPlane in the scene and subscribes to
 * GridSizeChanged, and OnDestroy unsubscribes. UpdateState reads the current grid on demand.
 * GridEventArgs carries the new grid value with each event.
 */
using System;
using UnityEngine;

using UnityEngine.SocialPlatforms;

namespace TordeRel
{
    public class GridButton : MonoBehaviour
    {
        SpriteButton toggleButton;
        ConstructionPlane constructionPlane;

        void Awake()
        {
            toggleButton = GetComponent<SpriteButton>();
            constructionPlane = FindObjectOfType(typeof(ConstructionPlane)) as ConstructionPlane;
            constructionPlane.GridSizeChanged += OnGridSizeChanged;
        }

        void OnDestroy()
        {
            // The null check covers a plane that is already destroyed or was never found.
            if (constructionPlane != null)
                constructionPlane.GridSizeChanged -= OnGridSizeChanged;
        }

        public void UpdateState()
        {
            toggleButton.SetToggledOn(constructionPlane.GetCurrentGrid() == ConstructionPlane.Grid.Grid8x8);
        }

        void OnGridSizeChanged(object sender, GridEventArgs e)
        {
            toggleButton.SetToggledOn(e.gridSize == ConstructionPlane.Grid.Grid8x8);
        }
    }

    public class GridEventArgs : EventArgs
    {
        public readonly ConstructionPlane.Grid gridSize;

        public GridEventArgs(ConstructionPlane.Grid gridSize)
        {
            this.gridSize = gridSize;
        }
    }
}
