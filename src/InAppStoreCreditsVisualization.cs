/*
 * Shows the PlayerProfile singleton's ingameCredits in the attached tk2dTextMesh, rewriting and
 * committing the text only when the cached value differs.
 */
using UnityEngine;

public class InAppStoreCreditsVisualization : MonoBehaviour
{
	tk2dTextMesh _textMesh;
	int _currentIngameCredits;
	PlayerProfile _playerProfile;

	void Start()
	{
		this._textMesh = GetComponent<tk2dTextMesh>();
		this._playerProfile = SingletonMonoBehaviour<PlayerProfile>.Instance;
		if (this._playerProfile != null)
		{
			UpdateIngameCredits();
		}
	}

	void Update()
	{
		// If no profile was found at Start, the text is never set.
		if (this._playerProfile != null && this._currentIngameCredits != this._playerProfile.ingameCredits)
		{
			UpdateIngameCredits();
		}
	}

	public void UpdateIngameCredits()
	{
		this._currentIngameCredits = this._playerProfile.ingameCredits;
		this._textMesh.text = this._currentIngameCredits.ToString();
		this._textMesh.Commit();
	}
}
