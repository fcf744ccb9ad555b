/// <summary>
/// A Visibility with no members of its own, so it behaves exactly like its base.
/// </summary>
public class IsGetSocialAuthenticated : Visibility {
}
