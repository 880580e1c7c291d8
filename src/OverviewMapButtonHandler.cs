/*
 * Drives the overview map screen. On start it enables the region buttons and their labels as the
 * player profile allows, shows the global score and opens any pending tutorial or game-finished
 * message box. Each message box disables every SpriteButton below this object until its OK button
 * re-enables them. Button presses are dispatched by GameObject name. The Facebook button starts a
 * feed post watched by a FacebookTransactionChecker component, whose success, fail and cancel
 * callbacks close the dialog or show an error.
 */
using UnityEngine;
using System;

/// <summary>
/// Handles button events in the overview screen.
/// </summary>
[AddComponentMenu("TordeRel/Bridge/GUI/OverviewMapButtonHandler")]
public class OverviewMapButtonHandler : ButtonHandler
{
	/// <summary>
	/// This is the number of regions, each with one button and one name/percentage label pair.
	/// _EnableAvailableRegions indexes buttons 0 to 4, so regionButtons needs at least this many
	/// entries.
	/// </summary>
	private const int NumRegions = 5;
	
	public tk2dTextMesh region0Label = default;
	public tk2dTextMesh region1Label = default;
	public tk2dTextMesh region2Label = default;
	public tk2dTextMesh region3Label = default;
	public tk2dTextMesh region4Label = default;
	public GameObject messageBoxPrefab;
	public GameObject finishedMessageBoxPrefab;
	/// <summary>
	/// This is the message box currently on screen, whether tutorial or finished. The OK button
	/// destroys it.
	/// </summary>
	private GameObject _messageBox;
	/// <summary>
	/// This is set only while the overview tutorial is shown, so OK reports the tutorial as passed
	/// just for that box.
	/// </summary>
	bool _isShowingOverviewTutorial;
	public tk2dTextMesh region0PercentageLabel = default;
	public tk2dTextMesh region1PercentageLabel = default;
	public tk2dTextMesh region2PercentageLabel = default;
	public tk2dTextMesh region3PercentageLabel = default;
	public tk2dTextMesh region4PercentageLabel = default;
	public tk2dTextMesh globalScoreLabel = default;
	public GameObject facebookDialogPrefab = default;
	private GameObject _facebookDialog;
	public SpriteButton backButton = default;
	public SpriteButton[] regionButtons = {};
	public SpriteButton facebookButton = default;
	private FacebookTransactionChecker _transactionChecker;
	/// <summary>
	/// The score is cached here so the Facebook feed text can include it.
	/// </summary>
	int _globalScore;
	
	// Unity methods
	
	void Awake() 
	{
		ReferenceChecker.Check(gameObject, region0Label);
		ReferenceChecker.Check(gameObject, region1Label);
		ReferenceChecker.Check(gameObject, region2Label);
		ReferenceChecker.Check(gameObject, region3Label);
		ReferenceChecker.Check(gameObject, region4Label);
		ReferenceChecker.Check(gameObject, region0PercentageLabel);
		ReferenceChecker.Check(gameObject, region1PercentageLabel);
		ReferenceChecker.Check(gameObject, region2PercentageLabel);
		ReferenceChecker.Check(gameObject, region3PercentageLabel);
		ReferenceChecker.Check(gameObject, region4PercentageLabel);
		ReferenceChecker.Check(gameObject, globalScoreLabel);
		ReferenceChecker.Check(gameObject, messageBoxPrefab);
		ReferenceChecker.Check(gameObject, facebookDialogPrefab);
		// A wrong count is only logged and Awake carries on.
		if (regionButtons.Length != NumRegions) {
			Debug.LogError("Wrong number of region buttons assigned");
		}
		foreach (SpriteButton button in regionButtons) {
			ReferenceChecker.Check(gameObject, button);
		}
		ReferenceChecker.Check(gameObject, backButton);
		ReferenceChecker.Check(gameObject, facebookButton);
	}
	
	/// <summary>
	/// The map state is set up first, and the message boxes are opened last so they sit over the
	/// finished screen.
	/// </summary>
	void Start()
	{
		// Initialize
		_EnableAvailableRegions(regionButtons);
		_SetGlobalScore();
		_HandleNotifications();
	}
	
	void _HandleNotifications()
	{
		// The tutorial keeps appearing on each visit until OK calls NotifyOverviewTutorialPassed.
		if (!SingletonMonoBehaviour<PlayerProfile>.Instance.IsOverviewTutorialPassed()) {
			_ShowTutorialMessage();
		}
		// Both flags are queried before choosing, so both calls always run. When both are set,
		// only the completed-with-trucks message is shown.
		bool isGameCompletedWithTrucks = SingletonMonoBehaviour<PlayerProfile>.Instance.IsGameCompletedWithTrucksAndReset(true);
		bool isLastLevelFinished = SingletonMonoBehaviour<PlayerProfile>.Instance.IsLastLevelFinishedAndReset(true);
		if (isGameCompletedWithTrucks) {
			_ShowGameCompletelyFinishedMessage();			
		} else if (isLastLevelFinished) {
			_ShowGameFinishedMessage();
		}
	}
	
	void _SetGlobalScore()
	{
		int score = SingletonMonoBehaviour<PlayerProfile>.Instance.GetGlobalScore();
		globalScoreLabel.text = score.ToString();
		globalScoreLabel.Commit();
		_globalScore = score;
		// Posting a score needs a positive score, so a score of zero or less leaves the button
		// disabled.
		facebookButton.isEnabled = score > 0;
	}
	
	void _ShowTutorialMessage()
	{
		// Buttons are disabled before the box is instantiated, so the box's own OK button is not
		// affected.
		HierarchyTraverser.Traverse(gameObject, 
		delegate(GameObject o) 
		{
			ComponentEnabler.SetEnabled<SpriteButton>(o.gameObject, false);
		});
		_messageBox = (GameObject)Instantiate(messageBoxPrefab, transform.position, Quaternion.identity);
		_messageBox.transform.parent = transform;
		_messageBox.GetComponent<MessageBox>().text = SingletonMonoBehaviour<Localizer>.Instance.Text("LC_Info_Game_Start");
    	_isShowingOverviewTutorial = true;
	}

	/// <summary>
	/// This differs from _ShowGameCompletelyFinishedMessage only in its localization key. Both use
	/// finishedMessageBoxPrefab and play the "GameFinished" sound.
	/// </summary>
	void _ShowGameFinishedMessage()
	{
		HierarchyTraverser.Traverse(gameObject, 
		delegate(GameObject o) 
		{
			ComponentEnabler.SetEnabled<SpriteButton>(o.gameObject, false);
		});
		_messageBox = (GameObject)Instantiate(finishedMessageBoxPrefab, transform.position, Quaternion.identity);
		_messageBox.transform.parent = transform;
		_messageBox.GetComponent<MessageBox>().text =  SingletonMonoBehaviour<Localizer>.Instance.Text("LC_Info_Game_Finished");
		
		AudioController.Play("GameFinished");
	}
	
	void _ShowGameCompletelyFinishedMessage()
	{
		HierarchyTraverser.Traverse(gameObject, 
		delegate(GameObject o) 
		{
			ComponentEnabler.SetEnabled<SpriteButton>(o.gameObject, false);
		});
		_messageBox = (GameObject)Instantiate(finishedMessageBoxPrefab, transform.position, Quaternion.identity);
		_messageBox.transform.parent = transform;
		_messageBox.GetComponent<MessageBox>().text = SingletonMonoBehaviour<Localizer>.Instance.Text("LC_Info_Game_Finished_Complete");
		
		AudioController.Play("GameFinished");
	}

	void _EnableAvailableRegions(SpriteButton[] buttons)
	{
		// For each region index the profile decides whether its button is enabled and its labels
		// are drawn.
		for (int region = 0; region < NumRegions; region++) 
		{
			bool enabled = SingletonMonoBehaviour<PlayerProfile>.Instance.IsActiveRegion(region);
			buttons[region].isEnabled = enabled;
			
			_SetRegionLabelsActive(region, enabled);
		}
	}
	
	/// <summary>
	/// The percentage text is written even for inactive regions; there only the renderers are
	/// hidden. An index outside 0 to 4 just logs an error.
	/// </summary>
	void _SetRegionLabelsActive(int region, bool isActive)
	{
		switch (region) 
		{
		case 0:
			_SetPercentage(region, region0PercentageLabel);
			ComponentEnabler.SetEnabledRenderer(region0Label.gameObject, isActive);
			ComponentEnabler.SetEnabledRenderer(region0PercentageLabel.gameObject, isActive);
			break;
		case 1:
			_SetPercentage(region, region1PercentageLabel);
			ComponentEnabler.SetEnabledRenderer(region1Label.gameObject, isActive);
			ComponentEnabler.SetEnabledRenderer(region1PercentageLabel.gameObject, isActive);
			break;
		case 2:
			_SetPercentage(region, region2PercentageLabel);
			ComponentEnabler.SetEnabledRenderer(region2Label.gameObject, isActive);
			ComponentEnabler.SetEnabledRenderer(region2PercentageLabel.gameObject, isActive);
			break;
		case 3:
			_SetPercentage(region, region3PercentageLabel);
			ComponentEnabler.SetEnabledRenderer(region3Label.gameObject, isActive);
			ComponentEnabler.SetEnabledRenderer(region3PercentageLabel.gameObject, isActive);
			break;
		case 4:
			_SetPercentage(region, region4PercentageLabel);
			ComponentEnabler.SetEnabledRenderer(region4Label.gameObject, isActive);
			ComponentEnabler.SetEnabledRenderer(region4PercentageLabel.gameObject, isActive);
			break;
		default:
			Debug.LogError("Invalid region");
			break;
		}
	}
	
	void _SetPercentage(int region, tk2dTextMesh percentageLabel)
	{
		// The fraction is scaled and floored, never rounded up. For example, 0.876 gives 87.6,
		// then 87, then "87%", and 0.999 shows "99%".
		int percentageInt = Mathf.FloorToInt(_GetPercentage(region) * 100.0f);
		percentageLabel.text = percentageInt + "%";
		percentageLabel.Commit();		
	}
	
	float _GetPercentage(int region)
	{
		return SingletonMonoBehaviour<PlayerProfile>.Instance.GetCompletionPercentage(region);
	}
	
	// ButtonHandler implementation
	
	public override void OnButtonPressed(Button button)
	{
		// Cases match the pressed button's GameObject name, so renaming a button in the scene
		// changes which branch runs.
		switch (button.name) 
		{
		case "BackButton":
			SingletonMonoBehaviour<ScreenController>.Instance.LoadSceneWithLoadingScene("MenuLoadingScreen", "StartMenu");
			break;
		case "OKButton":
			// This closes whichever message box is current and then re-enables the SpriteButtons
			// disabled when it opened.
			Destroy(_messageBox);
			_messageBox = null;
			if (_isShowingOverviewTutorial) {
				SingletonMonoBehaviour<PlayerProfile>.Instance.NotifyOverviewTutorialPassed();
				_isShowingOverviewTutorial = false;
			}
			HierarchyTraverser.Traverse(gameObject, 
			delegate(GameObject o) 
			{
				ComponentEnabler.SetEnabled<SpriteButton>(o.gameObject, true);
			});
			break;
        case "URLButton":
            Application.OpenURL(URLLabel.GetURL());
            break;
		case "FacebookButton":
			_BeginFacebookTransaction();
			break;
		case "CancelButton":
			// The checker is a component on this object, so it is destroyed here after cancelling.
			_transactionChecker.CancelTransaction();
			Destroy(_transactionChecker);
			_transactionChecker = null;
			break;
		case "ScoreButton":
			SingletonMonoBehaviour<GamersNetwork>.Instance.ShowLeaderboard(SingletonMonoBehaviour<Leaderboards>.Instance.Overall);
			break;
		default:
			// Region buttons are named "Region<n>Button". For example, "Region0Button" loses the
			// suffix to give "Region0", then the number 0 is extracted and region 0 is loaded. Any
			// other number opens the demo splash screen. Names lacking the suffix or the "Region"
			// prefix fall through to the error log.
			if (button.name.EndsWith("Button")) {
				String prefix = button.name.Substring(0, button.name.Length - "Button".Length);
				if (prefix.StartsWith("Region")) {
					int region = Identifier.ExtractNumberFromIdentifier(prefix);
					if (region == 0) {
						SingletonMonoBehaviour<RegionLoader>.Instance.LoadRegion(region);
					} else {
						// Demo version stops after region 1.
						// Replaced with Splashscreen to get to app store
						SingletonMonoBehaviour<ScreenController>.Instance.LoadScene("demoSplashScreen");
					}
					// This break skips the unhandled-button error for region buttons.
					break;
				}
			}
			Debug.LogError(name + ":ButtonHandler: Unhandled button press '" + button.name + "'");
			break;
		}
	}
	
	/// <summary>
	/// Hover events need no response on this screen.
	/// </summary>
	public override void OnButtonEntered(Button button)
	{
		
	}
	
	public override void OnButtonExited(Button button)
	{
		
	}
	
	// Facebook
	
	private void _ShowFacebookDialog()
	{
		// The progress dialog is parented to this object, and the Facebook, back and region
		// buttons are switched off through isEnabled while the post runs.
		_facebookDialog = (GameObject)Instantiate(facebookDialogPrefab, transform.position, Quaternion.identity);
		_facebookDialog.transform.parent = transform;
		_facebookDialog.GetComponent<MessageBox>().text = SingletonMonoBehaviour<Localizer>.Instance.Text("LC_Facebook_In_Progress");
		
		facebookButton.isEnabled = false;
		backButton.isEnabled = false;
		foreach (SpriteButton button in regionButtons) {
			button.isEnabled = false;
		}
	}
	
	private void _HideFacebookDialog()
	{
		Destroy(_facebookDialog);
		_facebookDialog = null;
		facebookButton.isEnabled = true;
		backButton.isEnabled = true;
		// Region buttons go back through the profile check, so locked regions stay disabled after
		// the dialog closes.
		_EnableAvailableRegions(regionButtons);
	}
	
	private void _BeginFacebookTransaction()
	{
		_ShowFacebookDialog();
		
		string feedname = SingletonMonoBehaviour<Localizer>.Instance.Text("LC_feedname");
		string feedcaption = SingletonMonoBehaviour<Localizer>.Instance.Text("LC_feedcaption");
		string totalScore = SingletonMonoBehaviour<Localizer>.Instance.Text("LC_fb_totalscore");
		// The localized template's "{totalscore}" placeholder is filled with the score cached in
		// _SetGlobalScore.
		string scoreString = totalScore.Replace("{totalscore}", _globalScore.ToString());
		
		Facebook_Feed feed = new Facebook_Feed(
            null,
            feedname,
            feedcaption,
            scoreString,
            feedcaption,
            "http://www.puzzle-studio.example/facebook/images/score_icon.png");
		
		// The checker is added at runtime and handed the feed and the three callbacks below. The
		// CancelButton case removes it again.
		_transactionChecker = gameObject.AddComponent<FacebookTransactionChecker>();
		_transactionChecker.Initialize(feed, null, OnSuccess, OnFail, OnCancel);
	}
	
	internal void OnSuccess()
	{
		_HideFacebookDialog();
	}
	
	internal void OnFail()
	{
		// On failure the dialog stays open and only shows the error text on its FacebookBox; the
		// other buttons remain disabled.
		_facebookDialog.GetComponent<FacebookBox>().error = SingletonMonoBehaviour<Localizer>.Instance.Text("LC_Facebook_Error");
	}
	
	internal void OnCancel()
	{
		_HideFacebookDialog();
	}
}
