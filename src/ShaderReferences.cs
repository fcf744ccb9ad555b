/*
 * Coroutine that looks up each listed shader by name, one per frame, and keeps a Material made
 * from each shader it finds, reporting progress from 0 to 1 through ProgressChanged.
 */
using System;
using UnityEngine;
using TordeRel;
using System.Collections;

[RequireComponent(typeof(Persistent))]
public class ShaderReferences : SingletonMonoBehaviour<ShaderReferences> {
    public string[] shaders;
    public event Action<float> ProgressChanged;
    /// <summary>
    /// Slot i matches shaders[i]; names that Shader.Find cannot resolve leave a null slot.
    /// </summary>
    private Material[] materials;

    public IEnumerator LoadShaders() {
        float percent = 0;
        UpdateProgressIndicator(percent);
        int shaderCount = shaders.Length;
        materials = new Material[shaderCount];
        
        for (int i = 0; i < shaderCount; ++i) {
            string shaderName = shaders[i];
            
            Shader shader = Shader.Find(shaderName);
            if (shader != null) {
                materials[i] = new Material(shader);
            }
            
            // With 4 shaders, progress goes 0, 0.25, 0.5, 0.75, 1; an empty list reports only 0.
            percent = (float) (i + 1) / shaderCount;
            UpdateProgressIndicator(percent);
            
            yield return new WaitForEndOfFrame();
        }
        
        yield return null;
    }

    private void UpdateProgressIndicator(float percent) {
        if (ProgressChanged != null) {
            ProgressChanged(percent);
        }
    }
}
