/*
 * Shows spent money against the level's total budget every frame. The text is black within budget,
 * gray when over budget in free build mode, and red otherwise.
 */
using UnityEngine;

[AddComponentMenu("TordeRel/Bridge/GUI/MoneyLabel")]
public class MoneyLabel : MonoBehaviour {
	tk2dTextMesh _textMesh;
	BridgeController _bridgeController;

	#region MonoBehaviour
	
	void Awake ()
	{
		_textMesh = GetComponent<tk2dTextMesh>();
	}
	
	void Start ()
	{
		_bridgeController = BridgeController.Instance;
	}

	#endregion

	#region Private
	
	void UpdateMoneyLabel ()
    {
		int spent = _bridgeController.GetSpentMoney();
		int budget = LevelController.Instance.GetTotalBudget (true);
        string text = Localizer.Text("LC_Level_Budget") + ": " + spent + "/" + budget;

 		Color color;
 		
 		if (spent <= budget)
        {
 			color = Color.black;
 		}
        else if (LevelController.Instance.isFreeBuildModeEnabledInCurrentLevel)
        {
 			color = Color.gray;
 		}
        else
        {
 			color = Color.red;
 		}

		// Returning here skips the commit when the text is unchanged, so the color is only
		// reapplied when spent or budget changes, not when free build mode alone toggles.
		if (_textMesh.text == text)
        {
			return;
		}
		
		_textMesh.text = text;
		_textMesh.color = color;
		_textMesh.Commit ();
	}
	
	#endregion

    void Update()
    {
        UpdateMoneyLabel();
    }
}
