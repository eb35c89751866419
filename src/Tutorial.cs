using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Runs the tutorial from the static progress counter. Overlay taps advance the progress values
/// whose element is only shown (0, 1, 2, 4, 5, 7, 9, 11, 13). Invisible-button taps advance the
/// values whose element was highlighted as clickable (3, 6, 8, 10, 12, 14, 15, 16).
/// </summary>
public class Tutorial : MonoBehaviour {

	/// <summary>
	/// This is the value progress holds once step 16 has incremented it and run LastStep.
	/// </summary>
	private const int TUTLENGTH = 17; //number of steps in a tutorial

	public static int progress = 0; //Indicates to which state we are. Also used to call the right methods. But also to restore the state after pressing the help button.

	public static Tutorial s = null; //singleton replacement woop woop

	public GameObject halfTransparent; //gets activated by the help button in the options menu
	public GameObject highlighter; //canvas with highlight animation. gets activated and deactivated by the help button in the options menu
	public GameObject text;//text gets activated/deactivated by the help button in the options menu. 
	public GameObject invisBt; //invisible button to make the focus point clickable
	public GameObject skipBt; //skip bt thats active the entire tutorial
	private GameObject tempGO; //an empty game object for lowlightning elements.
	private int siblingIndex = -1; //obv the siblingIndex of the Element thats going to get highlighted
	private GameObject hiddenByInvisBt; //If an element is highlighted but has an click event, it is hidden by the invis bt. But we want to trigger its on click function, when the invis button is clicked. In that case its saved in this variable.
	private string highlightName = string.Empty; //Name of the object thats getting highlighted. Used for the skip button to reset everything thats highlighted.

	// Use this for initialization
	void Awake () {
		s = this;
	} // void Awake ()


	void Start(){
		// Highlight parks this marker in the highlighted element's original parent, so Lowlight
		// knows where to put the element back.
		tempGO = new GameObject ("Temp");
	}

	/// <summary>
	/// Matter count is highlighted. 
	/// </summary>
	public void ExplainMatter(){
		Animator createInitialMatterPanel = GameObject.Find ("Idle").GetComponent<IdleReward> ().idleRewardPanel.GetComponent<Animator> ();

		if (createInitialMatterPanel.GetBool ("active")) {
			createInitialMatterPanel.SetBool ("active", false);
		}

		// Highlight with false hides the invisible button, so the next advance comes from
		// HalfTransparentBt case 0.
		this.Highlight ("MatterContainer", false);

		this.text.SetActive (true);
		this.skipBt.SetActive (true);

		this.text.GetComponent<Text> ().text = "This is matter. To build your universe, you need to generate matter to form objects from it.";
	} //void ExplainMatter()

	/// <summary>
	/// Current universe tap zone highlighted and the matter counter lowlighted. Tapping on it generates matter.
	/// </summary>
	private void ExplainTapTarget(){
		this.Lowlight ("MatterContainer");

		this.Highlight ("TapTarget", false);
			
		this.text.GetComponent<Text> ().text = "This is your current creation. You can tap it to generate matter.";
	} //void ExplainTapTarget()

	/// <summary>
	/// Building selection highlighted. Lets you buy some buildings. They influence the way the matter is fung around.
	/// </summary>
	private void ExplainBuying(){
		this.Lowlight ("TapTarget");

		if (MenuControl.s.curState == Constants.C.MenuStates.Upgrades) {
			MenuControl.s.ChangeMenu (Constants.C.MenuStates.Buildings);
		}
			
		this.Highlight ("TapBuilding", false);

		// This must come after Highlight, because Highlight(..., false) deactivates invisBt and
		// BlockElement turns it back on over Edit. InvisBt's steps 6 and 12 follow the same order.
		this.BlockElement ("Edit", true);

		// Text moves are relative and add up. SwitchToUpgrades moves it back by the same 200, and
		// EndTutorial resets it to the local origin.
		this.text.GetComponent<RectTransform> ().Translate (new Vector2(0, -200));
		
		this.text.GetComponent<Text> ().text = "With the matter generated, you can improve your taps and create objects, that produce matter themselves, when they collide with each other.";
	} //void ExplainBuying()

	/// <summary>
	/// Upgrade button highlited. Also jumps into the upgrade menu.
	/// </summary>
	private void SwitchToUpgrades(){
		this.BlockElement ("Edit", false);
		this.Lowlight ("TapBuilding");
		this.Highlight ("UpgradesBt", true);

		this.text.GetComponent<RectTransform> ().Translate (new Vector2(0, 200));

		this.text.GetComponent<Text> ().text = "When you reach goals like 10, 25, 50, etc. you get an upgrade point to improve the physics in your universe. ";
	}//void SwitchToUpgrades()

	/// <summary>
	/// Upgrade selection panel gets highlighted. Prestige panel is highlighted, too. Jumps into the ingame options.
	/// </summary>
	private void SwitchToArtifacts(){
		this.Lowlight ("UpgradeSelectionPanel");
		this.Highlight ("PrestigeBtIngame", true);

		this.text.GetComponent<RectTransform> ().Translate (new Vector2 (0, -400));

		this.text.GetComponent<Text> ().text = "Once you have generated a lot of matter, you should use the prestige mechanic.";
	} //void SwitchToArtifacts()

	/// <summary>
	/// Explains artifacts and divine power. Goes into the abilites but shop is only explainable in the next step.
	/// </summary>
	private void ExplainArtifacts(){
		this.BlockElement ("PrestigeNowBt", false);
		this.Lowlight ("PrestigePanel");

		this.Highlight ("AbilitiesBt", true);


		this.text.GetComponent<Text> ().text =
			"To make you universe grow faster, you will definitely want to use some special abilities.";

		GameObject.Find ("UpgradePoints").GetComponent<Text> ().text = "Upgrades: " + Player.upgradePoints;
	} //void ExplainArtifacts()

	private void SwitchToShop(){
		this.Lowlight ("DarkMatterContainerAbilities");
		this.Highlight ("ShopBt", true);

		this.text.GetComponent<Text> ().text = "One of these mechanics is the shop. The others are watching ads and tapping your current creation.";

	} //void SwitchToShop()

	/// <summary>
	/// Switches back to the buildings menu
	/// </summary>
	private void SwitchToBuildings(){
		this.Lowlight ("ShopHeadline");
		this.Highlight ("BuildingsBt", true);

		this.text.GetComponent<RectTransform> ().Translate (new Vector2 (0, -400));

		this.text.GetComponent<Text> ().text = "Let's go back to the colliders and see the other options.";
	} //void SwitchToBuildings()

	/// <summary>
	/// Explains the storypanel and the options button.
	/// </summary>
	private void OptionsBt(){
		
		this.BlockElement("DailyRewardBt", false);
		this.Lowlight ("DailyRewardBt");

		this.Highlight ("OptionsBtIngame", true);

		this.text.GetComponent<RectTransform> ().Translate (new Vector2 (0, 200));

		this.text.GetComponent<Text> ().text = "Here's the options button for adjusting settings, cloud saving etc.";
	} //OptionsMenu()

	/// <summary>
	/// Activates an upgrade after the upgradePanel gets highlighted.
	/// </summary>
	private void ActivateUpgrade(){
		this.Lowlight ("Option2Bt");

		this.Highlight ("UpgradeSelectionPanel", false);

		this.text.GetComponent<Text> ().text = "You can choose from three random options, so it's always a mix of strategy and luck.";
	} //ActivateUpgrade()

	/// <summary>
	/// The last step of the tutorial. Highlights the help howwing you can reactivate the tutorial.
	/// </summary>
	private void LastStep(){
		this.Lowlight ("Help");

		this.EndTutorial (true);
	} //LastStep()

	/// <summary>
	/// Ens the tutorial.
	/// </summary>
	/// <param name="finished">If set to <c>true</c> tutorial finished.</param>
	private void EndTutorial(bool finished){
		// This undoes all accumulated Translate offsets, so a restart begins from the local
		// origin.
		this.text.GetComponent<RectTransform> ().localPosition = new Vector3 (0f, 0f, 0f);
		this.text.SetActive (false);

		this.halfTransparent.SetActive (false);
		this.invisBt.SetActive (false);

		this.skipBt.SetActive (false);

		// Skipping resets progress to 0. Finishing leaves it at 17 (TUTLENGTH).
		if (!finished) {
			progress = 0;
		}

		SaveLoad.LocalSave ();
	} //EndTutorial(23123)

	public void InvisBt(){
		// Each branch first invokes the element covered by the invisible button, so the tap still
		// reaches the real button.
		if (progress == 3) {
			this.InvokeHiddenObject ();

			progress++;

			this.Lowlight ("UpgradesBt");
			this.Highlight ("Option2Bt", false);

			this.text.GetComponent<RectTransform> ().Translate (new Vector2 (0, 400));

			this.text.GetComponent<Text> ().text = "Here you can spend your upgradepoints to unlock new upgrades.";
		} else if (progress == 6) {
			this.InvokeHiddenObject ();

			progress++;

			this.Lowlight ("PrestigeBtIngame");
			this.Highlight ("PrestigePanel", false);

			this.BlockElement ("PrestigeNowBt", true);

			this.text.GetComponent<RectTransform> ().Translate (new Vector2 (0, -200));

			this.text.GetComponent<Text> ().text = "Here you would then 'Collapse' your universe to get antimatter and then 'Unlock divine power' to get a permanent divine power.";
		} else if (progress == 8) {
			this.InvokeHiddenObject ();

			progress++;

			this.Lowlight ("AbilitiesBt");
			this.Highlight ("DarkMatterContainerAbilities", false);

			this.text.GetComponent<RectTransform> ().Translate (new Vector2 (0, 200));

			this.text.GetComponent<Text> ().text = "To activate special abilities, you need Dark Matter. You can get it by several ingame mechanics.";
		} else if (progress == 10) {
			this.InvokeHiddenObject ();

			progress++;

			this.Lowlight ("ShopBt");
			this.Highlight ("ShopHeadline", false);

			this.text.GetComponent<Text> ().text = "So here you can boost your progress by getting Dark Matter to activate the special abilities.";
		} else if (progress == 12) {
			this.InvokeHiddenObject ();

			progress++;

			this.Lowlight ("BuildingsBt");
			this.Highlight ("DailyRewardBt", false);
			this.BlockElement("DailyRewardBt", true);

			this.text.GetComponent<RectTransform> ().Translate (new Vector2 (0, 600));

			this.text.GetComponent<Text> ().text = "Here you can collect daily rewards.";
		} else if (progress == 14) {
			progress++;

			this.Lowlight ("OptionsBtIngame");
			// The hidden button is clicked before BackBtOptions is looked up, because
			// GameObject.Find returns only active objects.
			this.InvokeHiddenObject ();
			this.Highlight ("BackBtOptions", true);

			this.text.GetComponent<Text> ().text = "You can have a look at all of this yourself. Let's go back to the main screen real quick. We're almost done. :)";

		} else if (progress == 15) {
			progress++;

			this.Lowlight ("BackBtOptions");
			this.InvokeHiddenObject ();
			this.Highlight ("Help", true);

			this.text.GetComponent<RectTransform> ().Translate (new Vector2 (0, -200));
			this.text.GetComponent<Text> ().text = "Finally, here's the help button to restart the tutorial, in case you forgot something.\n\n" +
				"Now have fun playing. :)";

		} else if (progress == 16) {
			progress++;

			// This case invokes nothing: Help is only highlighted, and LastStep ends the tutorial.
			this.LastStep ();
		}
	} //void InvisBt()

	public void HalfTransparentBt(){
		// progress is incremented before each step method runs. Values not listed are ignored, so
		// an overlay tap during an invisible-button step does nothing.
		switch (progress) {
		case 0:
			progress++;
			this.ExplainTapTarget ();
			break;
		case 1:
			progress++;
			this.ExplainBuying ();
			break;
		case 2:
			progress++;
			this.SwitchToUpgrades ();
			break;
		case 4:
			progress++;
			this.ActivateUpgrade ();
			break;
		case 5:
			progress++;
			this.SwitchToArtifacts ();
			break;
		case 7:
			progress++;
			this.ExplainArtifacts ();
			break;
		case 9:
			progress++;
			this.SwitchToShop ();
			break;
		case 11:
			progress++;
			this.SwitchToBuildings ();
			break;
		case 13:
			progress++;
			this.OptionsBt ();
			break;
		}
	} //void HalfTransparentBt()

	private void InvokeHiddenObject(){
		// The previous step must have called Highlight(..., true). The field is cleared
		// afterwards, so a second call without a new highlight hits null.
		this.hiddenByInvisBt.GetComponent<Button>().onClick.Invoke ();

		this.hiddenByInvisBt = null;
	} //void InvokeHiddenObject()

	public void SkipBt(){
		// This puts back the element currently highlighted, which is always the last name passed
		// to Highlight.
		this.Lowlight (highlightName);

		progress = TUTLENGTH;
		this.EndTutorial (false);
	} //void SkipBt()

	/// <summary>
	/// Blocks the element. Used when the real butotn is hidden behind an animation
	/// </summary>
	/// <param name="name">Element gets searched by name</param>
	private void BlockElement(string name, bool makeBlocked){
		GameObject go = GameObject.Find (name);

		if (makeBlocked) {
			this.invisBt.SetActive (true);

			this.invisBt.GetComponent<RectTransform> ().anchorMin = go.GetComponent<RectTransform> ().anchorMin;
			this.invisBt.GetComponent<RectTransform> ().anchorMax = go.GetComponent<RectTransform> ().anchorMax;
			this.invisBt.GetComponent<RectTransform> ().pivot = go.GetComponent<RectTransform> ().pivot;
			this.invisBt.GetComponent<RectTransform> ().sizeDelta = go.GetComponent<RectTransform> ().sizeDelta;
			// Position is copied last, because changing anchors or pivot afterwards would move the
			// button again.
			this.invisBt.GetComponent<RectTransform> ().position = go.GetComponent<RectTransform> ().position;
		} else {
			this.invisBt.SetActive (false);
		}
	} //void BlockElement(123123)

	/// <summary>
	/// Highlights the UI Element specified by its name.
	/// The Element gets moved on the canvas with the animations.
	/// </summary>
	/// <param name="name">Name of the UI object to highlight</param>
	private void Highlight(string name, bool setInvisBtToThis){
		GameObject go = GameObject.Find (name);

		this.tempGO.transform.SetParent (go.transform.parent);
		// Only one index is kept. Each Highlight must be undone by Lowlight before the next one,
		// or the earlier element's original index is lost.
		this.siblingIndex = go.transform.GetSiblingIndex ();

		// SetParent keeps world position by default, so the element stays where it was on screen.
		go.transform.SetParent (this.highlighter.transform);
		go.transform.SetSiblingIndex (1);

		if (setInvisBtToThis) {
			this.invisBt.SetActive (true);

			this.invisBt.GetComponent<RectTransform> ().anchorMin = go.GetComponent<RectTransform> ().anchorMin;
			this.invisBt.GetComponent<RectTransform> ().anchorMax = go.GetComponent<RectTransform> ().anchorMax;
			this.invisBt.GetComponent<RectTransform> ().pivot = go.GetComponent<RectTransform> ().pivot;
			this.invisBt.GetComponent<RectTransform> ().sizeDelta = go.GetComponent<RectTransform> ().sizeDelta;
			this.invisBt.GetComponent<RectTransform> ().position = go.GetComponent<RectTransform> ().position;

			this.hiddenByInvisBt = go;
		} else {
			this.invisBt.SetActive (false);
		}

		this.highlightName = name;
	} //void Highlight(123123)

	/// <summary>
	/// Lowlights the UI Element specified by its name.
	/// The Element gets moved back to its original position.
	/// </summary>
	/// <param name="name">Name of the UI element you want to lowlight!</param>
	private void Lowlight(string name){
		GameObject go = GameObject.Find (name);

		// The element goes back into the parent remembered by tempGO, at the saved index, again
		// keeping its world position.
		go.transform.SetParent (this.tempGO.transform.parent);
		go.transform.SetSiblingIndex(this.siblingIndex);

		// Reset so a stale index is never reused.
		this.siblingIndex = -1;
	} //void Lowlight(123123)
} //class Tutorial
