using TordeRel.CloudStorage;
using UnityEngine;

/// <summary>
/// The application component of Bridge Constructor: the version's switches and URLs.
/// </summary>
[AddComponentMenu("TordeRel/Bridge/BridgeConstructorApplication")]
public class BridgeConstructorApplication : TordeRelApplication
{
    public bool isTrialVersion;

    public bool isStressButtonAvailable;
    public bool useGetSocialPlugin;
    public bool giveIngameCreditsForTesting;

    public bool disableSlopeMania;
    public bool disableDlc2Trains;
    public bool showSlopeManiaBannerInStartMenu = true;
    public bool showDlc2TrainsBannerInStartMenu = true;

    public string webURL = "http://www.bridgeconstructor.com";
    public string shopURLFullVersion_currentOS = string.Empty;

    private CloudStorage _cloudStorage;

    public static new BridgeConstructorApplication Instance
    {
        get { return SingletonMonoBehaviour<TordeRelApplication>.Instance as BridgeConstructorApplication; }
    }

    public bool isDemoOrTrialVersion
    {
        get { return isDemoVersion || isTrialVersion; }
    }

    /// <summary>
    /// True once the cloud storage has synchronised the saved files (at once if there is no cloud storage).
    /// Saving waits for it, so that it does not overwrite files that are still to come from the cloud.
    /// Then the shaders are loaded (the progress indicator shows both).
    /// </summary>
    public bool IsSynchronizedWithCloud { get; private set; }

    private void Start()
    {
        if (CloudStorage.DoesInstanceExist())
        {
            _cloudStorage = CloudStorage.Instance;
            _cloudStorage.SynchronizationProgressChanged += OnCloudSynchronizationProgressChanged;
        }
        else
        {
            IsSynchronizedWithCloud = true;
            LoadShaders();
        }
    }

    private void OnCloudSynchronizationProgressChanged(float progress)
    {
        if (progress >= 1f)
        {
            IsSynchronizedWithCloud = true;
            if (isDebugLoggingStatus)
            {
                Debug.Log("Synchronized with cloud");
            }
            LoadShaders();
        }
    }

    private void LoadShaders()
    {
        if (ShaderReferences.DoesInstanceExist())
        {
            StartCoroutine(ShaderReferences.Instance.LoadShaders());
        }
    }

    #region implemented abstract members of TordeRelApplication

    protected override void PreOnApplicationQuit()
    {
        if (_cloudStorage != null)
        {
            _cloudStorage.SynchronizationProgressChanged -= OnCloudSynchronizationProgressChanged;
            _cloudStorage = null;
        }
    }

    protected override void PostOnApplicationQuit()
    {
        if (isDebugLoggingStatus)
        {
            Debug.Log("Application quit");
        }
    }

    protected override void PreOnApplicationPause()
    {
        if (isDebugLoggingStatus)
        {
            Debug.Log("Application pause changing");
        }
    }

    protected override void PostOnApplicationPause()
    {
        if (isDebugLoggingStatus)
        {
            Debug.Log("Application pause changed");
        }
    }

    #endregion
}
