/*
 * Supplies the cloud storage context, building it on the first read of Context and then reusing
 * it. The cloud inside is always an UnavailableCloud, and the serialized retries value is passed
 * on with one added.
 */
using UnityEngine;
using TordeRel.CloudStorage;

namespace BridgeConstructor
{
    /// <summary>
    /// Bridge Constructor-specific configuration for cloud storage support
    /// </summary>
    public class BridgeConstructorCloudStorageConfiguration : CloudStorageConfiguration
    {
        /// <summary>
        /// Set once the context is built, so later reads of Context return the same instance.
        /// </summary>
        private bool isInitialized = false;


        [SerializeField]
        private int retries;

        private TordeRel.CloudStorage.CloudContext context;
        public override TordeRel.CloudStorage.CloudContext Context 
        {
            get 
            {
                if (!isInitialized) {
                    ICloud cloud = new UnavailableCloud();
                    UnityEngine.Debug.Log("Cloud implementation is: " + cloud.GetType());
                    // A retries value of 0 passes 1, and a value of 2 passes 3.
                    context = new TordeRel.CloudStorage.CloudContext(this, cloud, 1 + retries);
                    isInitialized = true;
                }
                return context;
            }
        }
    }
}
