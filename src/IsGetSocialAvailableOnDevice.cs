/// <summary>
/// On Start, shows or hides itself according to the application's useGetSocialPlugin flag.
/// </summary>
public class IsGetSocialAvailableOnDevice : Visibility {
	void Start() {
		SetVisible(BridgeConstructorApplication.Instance.useGetSocialPlugin);
	}
}
