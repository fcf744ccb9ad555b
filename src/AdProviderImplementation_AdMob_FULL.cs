/// <summary>
/// Adds no members; all behavior comes from AdProviderImplementation_AdMob.
/// </summary>
public class AdProviderImplementation_AdMob_FULL
	: AdProviderImplementation_AdMob
{
}
