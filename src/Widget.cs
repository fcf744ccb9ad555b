/*
 * Static helpers for GUI hierarchies: one enables or disables chosen component kinds across a
 * branch, and three hand a GUI camera to every loaded PointableWidget, StrechTk2dSpriteToCamera
 * and ScreenEdgeLayout. The initializers must run before the layouts' and stretchers' Start, which
 * read the camera once. PointableWidget reads viewCamera on every check, so a later assignment
 * still takes effect for it, though its Start searches for a camera if none is set yet.
 */
using System;
using UnityEngine;

public class Widget
{
    /// <summary>
    /// One bit per component kind, combinable with |.
    /// </summary>
    [Flags]
    public enum ComponentMask
    {
        Collider             = 1,
        Renderer             = 2,
        Camera               = 4,
        SpriteButton         = 8,
        AudioSource          = 16,
        PointableWidget      = 32,
        ToggleButtonGroupHandler = 64,
        /// <summary>
        /// 1 + 2 + 4 + 8 + 16 + 32 + 64; a new kind needs its own bit, a raised All and a matching
        /// branch in SetEnabledBranch.
        /// </summary>
        All                  = 127,
        AllButRenderer       = All & ~Renderer,
        /// <summary>
        /// 127 &amp; ~2 &amp; ~4 = 121, which selects colliders, sprite buttons, audio sources,
        /// pointable widgets and toggle groups.
        /// </summary>
        AllButRendererCamera = All & ~Renderer & ~Camera,
        AllButCamera         = All & ~Camera
    }

    public static void SetEnabledBranchAll(Transform root, bool isEnabled)
    {
        SetEnabledBranch(root, ComponentMask.All, isEnabled);
    }

    public static void SetEnabledBranch(Transform root, ComponentMask componentMask, bool isEnabled)
    {
        // Each selected kind gets its own traversal of the branch in the order listed, so a
        // five-bit mask walks the hierarchy five times.
        if ((componentMask & ComponentMask.Collider) == ComponentMask.Collider)
        {
            HierarchyTraverser.Traverse(root.gameObject, o => ComponentEnabler.SetEnabledCollider(o.gameObject, isEnabled));
        }

        if ((componentMask & ComponentMask.Renderer) == ComponentMask.Renderer)
        {
            HierarchyTraverser.Traverse(root.gameObject, o => ComponentEnabler.SetEnabledRenderer(o.gameObject, isEnabled));
        }

        if ((componentMask & ComponentMask.Camera) == ComponentMask.Camera)
        {
            HierarchyTraverser.Traverse(root.gameObject, o => ComponentEnabler.SetEnabled<Camera>(o.gameObject, isEnabled));
        }

        if ((componentMask & ComponentMask.SpriteButton) == ComponentMask.SpriteButton)
        {
            HierarchyTraverser.Traverse(root.gameObject,
                o => ComponentEnabler.SetEnabled<SpriteButton>(o.gameObject, isEnabled));
        }

        if ((componentMask & ComponentMask.AudioSource) == ComponentMask.AudioSource)
        {
            HierarchyTraverser.Traverse(root.gameObject,
                o => ComponentEnabler.SetEnabled<AudioSource>(o.gameObject, isEnabled));
        }

        if ((componentMask & ComponentMask.PointableWidget) == ComponentMask.PointableWidget)
        {
            HierarchyTraverser.Traverse(root.gameObject,
                o => ComponentEnabler.SetEnabled<PointableWidget>(o.gameObject, isEnabled));
        }

        if ((componentMask & ComponentMask.ToggleButtonGroupHandler) == ComponentMask.ToggleButtonGroupHandler)
        {
            HierarchyTraverser.Traverse(root.gameObject,
                o => ComponentEnabler.SetEnabled<ToggleButtonGroupHandler>(o.gameObject, isEnabled));
        }
    }

    public static void InitializePointableWidgets(Camera GUICamera)
    {
        // FindObjectsOfType returns only active loaded objects, so widgets created or activated
        // later keep whatever camera they find themselves.
        var pointableWidgets = (PointableWidget[]) UnityEngine.Object.FindObjectsOfType(typeof(PointableWidget));
        foreach (var pointableWidget in pointableWidgets)
        {
            pointableWidget.viewCamera = GUICamera;
        }
    }

    public static void InitializeTk2dSpriteStretchers(Camera GUICamera)
    {
        var streachers = (StrechTk2dSpriteToCamera[]) UnityEngine.Object.FindObjectsOfType(typeof(StrechTk2dSpriteToCamera));
        foreach (var streacher in streachers)
        {
            streacher.TargetCam = GUICamera;
        }
    }

    public static void InitializeScreenEdgeLayouts(Camera GUICamera)
    {
        var layouts = (ScreenEdgeLayout[]) UnityEngine.Object.FindObjectsOfType(typeof(ScreenEdgeLayout));
        foreach (var layout in layouts)
        {
            layout.GUICamera = GUICamera;
        }
    }
}
