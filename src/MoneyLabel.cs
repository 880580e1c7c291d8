/*
 * Shows the budget as the localized "LC_Level_Budget" text followed by spent/total. It reads the
 * spent amount from the bridge controller and the total from the level controller on every frame,
 * and the text turns red once spending exceeds the total.
 */
using UnityEngine;

[AddComponentMenu("TordeRel/Bridge/GUI/MoneyLabel")]
public class MoneyLabel : MonoBehaviour
{
	private tk2dTextMesh _textMesh;
	private BridgeController _bridgeController;
	
	void Awake()
	{
		_textMesh = GetComponent<tk2dTextMesh>();
	}
	
	void Start()
	{
		_bridgeController = SingletonMonoBehaviour<BridgeController>.Instance;
	}
	
	void UpdateMoneyLabel()
	{
		int moneySpent = _bridgeController.GetSpentMoney();
		int moneyTotal = SingletonMonoBehaviour<LevelController>.Instance.MoneyTotalAvailable;
		string text = SingletonMonoBehaviour<Localizer>.Instance.Text("LC_Level_Budget") + ": " + moneySpent + "/" + moneyTotal;
		Color color = (moneySpent <= moneyTotal) ? Color.black : Color.red;
		// The mesh is only rewritten and committed when the text changes, and the colour is set at
		// the same time. For example, spent 120 of 100 gives "…: 120/100" in red, while 100 of 100
		// stays black.
		if (_textMesh.text != text) {
			_textMesh.text = text;
			_textMesh.color = color;
			_textMesh.Commit();
		}
	}
	
	void Update()
	{
		UpdateMoneyLabel();
	}
}
