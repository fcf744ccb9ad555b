/*
 * Static-batches scene objects under a newly created static_mesh_root object and logs how many
 * objects were combined and how long it took in real time. One variant takes every object with a
 * MeshRenderer or, given a tag, every object with that tag; the other takes only renderers whose
 * lightmap index is from 0 to 253.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class StaticBatchingUtilityExtensions {
    public static void CombineEntireScene(string withTag = null) {
        double startTime = Time.realtimeSinceStartup;
        GameObject[] gos;
        // A null or empty tag selects every MeshRenderer's object instead of filtering by tag.
        if (string.IsNullOrEmpty(withTag)) {
            MeshRenderer[] stuffToJoin = (MeshRenderer[])Object.FindObjectsOfType(typeof(MeshRenderer));
            gos = new GameObject[stuffToJoin.Length];
            for (int i = 0; i < stuffToJoin.Length; i++)
                gos[i] = stuffToJoin[i].gameObject;
        } else {
            gos = GameObject.FindGameObjectsWithTag(withTag);
        }
        
        GameObject staticBatchRoot = new GameObject("static_mesh_root");
        StaticBatchingUtility.Combine(gos, staticBatchRoot);
        double dt = Time.realtimeSinceStartup;
        Debug.Log("combined " + gos.Length + " meshes in " + (float)(dt - startTime) + " seconds");
    }

    public static void CombineAllLighmappedObjects() {
        double startTime = Time.realtimeSinceStartup;
        MeshRenderer[] stuffToJoin = (MeshRenderer[])Object.FindObjectsOfType(typeof(MeshRenderer));
        List<GameObject> joinables = new List<GameObject>();
        foreach (MeshRenderer mr in stuffToJoin) {
            if (mr.lightmapIndex >= 0 && mr.lightmapIndex <= 253) {
                joinables.Add(mr.gameObject);
            }
        }
        
        // Each call creates another root object.
        GameObject staticBatchRoot = new GameObject("static_mesh_root");
        StaticBatchingUtility.Combine(joinables.ToArray(), staticBatchRoot);
        double dt = Time.realtimeSinceStartup;
        Debug.Log("combined " + joinables.Count + " lightmapped meshes in " + (float)(dt - startTime) + " seconds");
    }
}
