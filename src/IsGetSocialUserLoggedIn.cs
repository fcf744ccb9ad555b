/// <summary>
/// Adds nothing to Visibility; all of its behaviour is inherited from the base class.
/// </summary>
public class IsGetSocialUserLoggedIn : Visibility {
}
