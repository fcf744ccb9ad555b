using UnityEngine;

[AddComponentMenu("TordeRel/Bridge/GUI/Screens/URLLabel")]
public class URLLabel : MonoBehaviour
{

	void Start()
	{

		tk2dTextMesh textMesh = GetComponent<tk2dTextMesh>();
		string url = GetURLWithoutProtocol();
		if (url == null || url.Length == 0)
		{
			//disable URL label
			GetComponent<Renderer>().enabled = false;
			// Needs a parent with a Renderer and a SpriteButton, or these calls fail.
			Transform parent = transform.parent;
			parent.GetComponent<Renderer>().enabled = false;
			parent.GetComponent<SpriteButton>().enabled = false;
		}
		else
		{
			textMesh.text = url;
			textMesh.Commit();
		}
	}

	public static string GetURLWithoutProtocol()
	{
		BridgeConstructorApplication app = BridgeConstructorApplication.Instance;

		string protocol = "http://";

		if (app.webURL.StartsWith(protocol))
		{
			return app.webURL.Substring(protocol.Length);
		}
		else
		{
			return app.webURL;
		}
	}

	public static string GetURL()
	{
		return "http://" + GetURLWithoutProtocol();
	}

	public static string GetShopURL_FullVersion()
	{
		return BridgeConstructorApplication.Instance.shopURLFullVersion_currentOS;
	}

}
