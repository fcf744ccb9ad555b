// Stands in for the Facebook login and GetSocial plug-ins' components: they keep the settings the game gives them and
// show nothing.
using UnityEngine;

public class FacebookAuthorizerController : MonoBehaviour
{
    public string urlSchemeSuffix;
}

public class GetSocialButtonHandler : MonoBehaviour
{
    public string OptMappingName;
}
