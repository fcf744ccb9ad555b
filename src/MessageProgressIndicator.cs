/*
 * Singleton label that shows loading progress from two sources: cloud synchronization fills 0–50%
 * with a localized prefix, and shader references fill 50–100% as a bare number. Awake checks the
 * serialized references and caches the localized text; OnEnable and OnDisable attach and detach
 * the progress handlers, each only when its source singleton exists at that moment.
 */
using UnityEngine;
using TordeRel;
using TordeRel.CloudStorage;

[AddComponentMenu("TordeRel/MessageProgressIndicator")]
public class MessageProgressIndicator : SingletonMonoBehaviour<MessageProgressIndicator> {

    public tk2dTextMesh messageLabel;
    public RotatingObject largeCogWheel;
    public RotatingObject smallCogWheel;
    private string localizedMessage;
    // For cloud synchronization: 50%
    private const int cloudSynchronizationBasePercent = 0;
    /// <summary>
    /// Each source's 0–1 progress is scaled over these 50 points.
    /// </summary>
    private const int cloudSynchronizationPercentSpan = 50;

    // For shader references: 50%
    private const int shaderReferencesBasePercent = 50;
    private const int shaderReferencesPercentSpan = 50;

    /// <summary>
    /// Setting also commits the text mesh so the change is shown.
    /// </summary>
    public string message {
        get {
            return messageLabel.text;
        }
        set {
            messageLabel.text = value;
            messageLabel.Commit();
        }
    }

    protected override void Awake() {
        base.Awake();
        ReferenceChecker.Check<tk2dTextMesh>(gameObject, messageLabel);
        ReferenceChecker.Check<RotatingObject>(gameObject, largeCogWheel);
        ReferenceChecker.Check<RotatingObject>(gameObject, smallCogWheel);
        localizedMessage = Localizer.Text("cloud_sync_in_progress");
    }

	void OnEnable() {
        // A singleton created after enabling isn't subscribed until the object is enabled again.
        if (CloudStorage.DoesInstanceExist()) {
            CloudStorage.Instance.SynchronizationProgressChanged += OnCloudSynchronizationProgressChanged;
        }
        if (ShaderReferences.DoesInstanceExist()) {
            ShaderReferences.Instance.ProgressChanged += OnShaderReferencesProgressChanged;
        }
	}
	
	void OnDisable() {
        if (CloudStorage.DoesInstanceExist()) {
            CloudStorage.Instance.SynchronizationProgressChanged -= OnCloudSynchronizationProgressChanged;
        }
        if (ShaderReferences.DoesInstanceExist()) {
            ShaderReferences.Instance.ProgressChanged -= OnShaderReferencesProgressChanged;
        }
	}

    private void OnCloudSynchronizationProgressChanged(float progress) {
        // Ignored unless cloud storage is configured and enabled. Progress 0.5 gives 25, shown as
        // the localized text followed by 25%.
        if (CloudStorageConfiguration.DoesInstanceExist() && CloudStorageConfiguration.Instance.enableCloud) {
            int percent = Mathf.RoundToInt(progress * cloudSynchronizationPercentSpan);
            MessageProgressIndicator.Instance.message =
                localizedMessage + " " + percent + "%";
        }
    }

    private void OnShaderReferencesProgressChanged(float progress) {
        // Progress 0.3 gives 50 + 15 = 65, shown as 65%; RoundToInt sends halves to the even
        // number, so 0.25 gives 50 + 12.
        int percent = shaderReferencesBasePercent + Mathf.RoundToInt(progress * shaderReferencesPercentSpan);
        MessageProgressIndicator.Instance.message = percent + "%";
    }
}
