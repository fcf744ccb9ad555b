// Stands in for 2D Toolkit's sprites (tk2dSprite, tk2dAnimatedSprite, tk2dSpriteCollectionData): they keep the sprite and
// clip state the game sets; drawing is left out.
using System;
using UnityEngine;

[Serializable]
public class tk2dSpriteDefinition
{
    public string name;
}

/// A sprite collection: its sprites' definitions, a sprite id being the index of a definition.
public class tk2dSpriteCollectionData : MonoBehaviour
{
    public tk2dSpriteDefinition[] spriteDefinitions = new tk2dSpriteDefinition[0];

    /// The id of the sprite with that name, -1 if the collection has none.
    public int GetSpriteIdByName(string name)
    {
        return Array.FindIndex(spriteDefinitions, definition => definition != null && definition.name == name);
    }
}

[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
public class tk2dSprite : MonoBehaviour
{
    public tk2dSpriteCollectionData collection;
    public int spriteId;
    public Color color = Color.white;
    public Vector3 scale = Vector3.one;

    public int GetSpriteIdByName(string name)
    {
        return collection != null ? collection.GetSpriteIdByName(name) : -1;
    }

    public void SwitchCollectionAndSprite(tk2dSpriteCollectionData newCollection, int newSpriteId)
    {
        collection = newCollection;
        spriteId = newSpriteId;
    }
}

/// A sprite that plays named clips. The stand-in keeps no frames: every clip plays once and lasts clipLength seconds
/// of game time; when it ends (in Update) the completion delegate is called with the clip's id.
public class tk2dAnimatedSprite : tk2dSprite
{
    public delegate void AnimationCompleteDelegate(tk2dAnimatedSprite sprite, int clipId);

    public AnimationCompleteDelegate animationCompleteDelegate;

    /// The clips of the sprite's animation library; a clip id is the index of its name.
    public string[] clipNames = new string[0];
    public float clipLength = 0.5f;
    public int clipId;
    public bool playAutomatically;

    float _clipTime;

    public bool Playing { get; private set; }

    public string CurrentClipName
    {
        get { return clipId >= 0 && clipId < clipNames.Length ? clipNames[clipId] : null; }
    }

    void Start()
    {
        if (playAutomatically)
        {
            Play(clipId);
        }
    }

    public void Play(string name)
    {
        int id = Array.IndexOf(clipNames, name);
        if (id < 0)
        {
            Debug.LogWarning("tk2dAnimatedSprite " + gameObject.name + " has no clip " + name);
            return;
        }
        Play(id);
    }

    public void Play(int id)
    {
        clipId = id;
        _clipTime = 0f;
        Playing = true;
    }

    void Update()
    {
        if (!Playing)
        {
            return;
        }
        _clipTime += Time.deltaTime;
        if (_clipTime >= clipLength)
        {
            Playing = false;
            if (animationCompleteDelegate != null)
            {
                animationCompleteDelegate(this, clipId);
            }
        }
    }
}
