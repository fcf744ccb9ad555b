/*
 * Start runs a coroutine that polls the configured context's cloud once per frame for up to
 * context.attempts frames, stopping early once the cloud is available. It reports progress before
 * each poll and 1 at the end. Without a configuration it makes a single attempt with no cloud. The
 * static file methods are thin wrappers over System.IO and do not depend on the synchronization.
 */
using System;
using System.Collections;
using UnityEngine;

namespace TordeRel.CloudStorage
{
    /// <summary>
    /// Keeps the savegames. The files are local files; at start the storage tries to reach the cloud
    /// of the configuration's context and reports the progress of that synchronization.
    /// </summary>
    public class CloudStorage : SingletonMonoBehaviour<CloudStorage>
    {
        public event Action<float> SynchronizationProgressChanged;

        void Start()
        {
            StartCoroutine(Synchronize());
        }

        IEnumerator Synchronize()
        {
            CloudContext context = null;
            if (CloudStorageConfiguration.DoesInstanceExist())
            {
                context = CloudStorageConfiguration.Instance.Context;
            }
            // Max keeps at least one attempt, so a context with 0 or negative attempts still
            // reports progress once. For example, 4 attempts report 0, 0.25, 0.5 and 0.75, then 1.
            int attempts = context != null ? Mathf.Max(1, context.attempts) : 1;

            for (int attempt = 0; attempt < attempts; attempt++)
            {
                // Progress is raised before the first yield, so 0 is reported during Start itself.
                RaiseSynchronizationProgressChanged((float)attempt / attempts);
                yield return null;
                if (context != null && context.cloud.IsAvailable)
                {
                    break;
                }
            }

            // Availability is read again here because the loop may have ended by exhausting its
            // attempts rather than by the break.
            if (context == null || !context.cloud.IsAvailable)
            {
                Debug.Log("Cloud not available: the local files stand");
            }
            // Progress 1 is raised whether or not the cloud was reached, so listeners can treat it
            // as the end of synchronization.
            RaiseSynchronizationProgressChanged(1f);
        }

        void RaiseSynchronizationProgressChanged(float progress)
        {
            if (SynchronizationProgressChanged != null)
            {
                SynchronizationProgressChanged(progress);
            }
        }

        #region file access

        public static bool FileExists(string path)
        {
            return System.IO.File.Exists(path);
        }

        public static byte[] ReadAllBytes(string path)
        {
            return System.IO.File.ReadAllBytes(path);
        }

        public static void WriteAllBytes(string path, byte[] bytes)
        {
            System.IO.File.WriteAllBytes(path, bytes);
        }

        public static void FileDelete(string path)
        {
            // The existence check makes deleting a missing file a no-op.
            if (System.IO.File.Exists(path))
            {
                System.IO.File.Delete(path);
            }
        }

        public static void DirectoryCreate(string path)
        {
            // CreateDirectory also creates missing parent directories and does nothing if the
            // directory already exists.
            System.IO.Directory.CreateDirectory(path);
        }

        #endregion
    }
}
