/*
 * At Start, pushes into ServiceCodeHandling's static settings the app ID (free or full, chosen by
 * the demo flag), the product line, the code versions, and the application's major and minor
 * version numbers.
 */
using UnityEngine;
using System.Text.RegularExpressions;
using TordeRel.UnlockCode;

public class SetAppIDForUnlockCodeSystem : MonoBehaviour
{
    public string productLine;
    public int appId_FULL, appId_FREE;
    public int codeVersion;
    public int codeVersionSecret;

	// Use this for initialization
	void Start () {	 
        if(SingletonMonoBehaviour<TordeRelApplication>.Instance.isDemoVersion) {
            ServiceCodeHandling.appID = appId_FREE;
        }
        else {
            ServiceCodeHandling.appID = appId_FULL;    
        }
        ServiceCodeHandling.productLine = productLine;

        ServiceCodeHandling.codeVersion = codeVersion;
        ServiceCodeHandling.codeVersionSecret = codeVersionSecret;
        SetVersionNumber(SingletonMonoBehaviour<TordeRelApplication>.Instance.applicationVersion);        
    }

    /// <summary>
    /// Keeps only digits, spaces and periods, collapses runs of spaces, trims, and splits on period
    /// or space; for example v1.2.3 beta becomes 1.2.3 and sets major 1, minor 2.
    /// </summary>
    public static void SetVersionNumber(string version) {
        RegexOptions options = RegexOptions.None;
        Regex notDigitOrSeperatorRegex = new Regex(@"[^0-9 .]", options);
        Regex multipleWhitespaceRegex = new Regex(@"[ ]{2,}", options);

        var temp = notDigitOrSeperatorRegex.Replace(version, string.Empty);
        temp = multipleWhitespaceRegex.Replace(temp, " ");

        string[] tokens = temp.Trim().Split(new char[] {'.', ' '});

        
        ServiceCodeHandling.appVersionMajor = tokens.Length > 0 ? int.Parse(tokens[0]) : 0;
        // A version with a single token leaves minor at 0.
        ServiceCodeHandling.appVersionMinor = tokens.Length > 1 ? int.Parse(tokens[1]) : 0;        
    }
}
