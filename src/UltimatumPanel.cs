/*
 * Shows the Ultimatum level, its production bonus and an experience bar, all read from static
 * Player fields. DecideBt opens the panel and previews the summed artifact levels. AscendBt turns
 * that sum into experience, locks the artifacts back and resets prestige state. The giveExp
 * coroutine then fills the bar step by step, levels up and saves at the end.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UltimatumPanel : MonoBehaviour {
	
	public Text level;
	public Text prodInfo;
	public Text exp;
	public Text knowledge;
	public Text prestigeMenuLvl;
	public GameObject foreground;
	public Button ascendBt;

	public Button decideBt;

	void Start(){

		level.text = "ULTIMATUM LVL: " + Player.ultimatumLvl;
		exp.text = Player.ultimatumExp + "/" + NeededExp () + " Divine Knowledge";
		prodInfo.text = 50 * Player.ultimatumLvl + "% production bonus";

		prestigeMenuLvl.text = "The Ultimatum Lvl. " + Player.ultimatumLvl;

		// The bar is 800 units at full; e.g. 150 of 200 exp gives a width of 600.
		float width = (float)(Player.ultimatumExp * 800 / NeededExp ());
		foreground.GetComponent<RectTransform> ().sizeDelta = new Vector2 (width, 50f);


	} //void Start()

	/// <summary>
	/// Level 0 needs 100 exp and level 2 needs 300.
	/// </summary>
	double NeededExp(){
		return 100 * (Player.ultimatumLvl + 1);
	} //double NeededExp()

	IEnumerator giveExp(double xp){

		// The loop runs while any xp remains, so the last step can overshoot. With xp 5 at level 1
		// it takes steps of 2 and adds 6.
		while (xp > 0) {

			// Each step adds lvl+1, so a level fills in 100 steps from zero. This lets the
			// equality check below hit NeededExp exactly.
			Player.ultimatumExp += (int)(NeededExp () / 100);

			xp -= NeededExp () / 100;

			exp.text = Player.ultimatumExp + "/" + NeededExp () + " Divine Knowledge";

			float width = (float)(Player.ultimatumExp * 800 / NeededExp ());
			foreground.GetComponent<RectTransform> ().sizeDelta = new Vector2 (width, 50f);

			yield return new WaitForSeconds (0.025f);

			if (Player.ultimatumExp == NeededExp ()) {
				Player.ultimatumExp = 0;
				Player.ultimatumLvl++;
				level.text = "ULTIMATUM LVL: " + Player.ultimatumLvl;
				prodInfo.text = 50 * Player.ultimatumLvl + "% production bonus";
			}


		}
		SaveLoad.LocalSave();
	} //IEnumerator giveExp(123)

	double getArtifactSum(){
		int sum = 0;

		foreach (Artifact x in Controller.artifacts) {
			sum += x.level;
		}

		return sum;
	}

	/// <summary>
	/// The summed artifact levels become the experience that giveExp hands out over later frames.
	/// </summary>
	public void AscendBt(){

		int sum = 0;

		foreach (Artifact x in Controller.artifacts) {
			sum += x.level;
			x.lockBack ();
		}

		StartCoroutine (giveExp (sum));


		PrestigeMenu.ownedArtifacts = 0;
		PrestigeMenu.resetGame ();
		Player.antimatter = 0;
		PrestigeMenu.UpdateArtifactInfo ();
		knowledge.text = "with 0 Divine Knowledge";

		ascendBt.interactable = false;
		decideBt.GetComponent<Button> ().interactable = false;
		decideBt.GetComponent<Image> ().color = new Color(1, 1, 1,1);
	} //void AscendBt()

	public void DecideBt(){
		transform.GetComponent<Animator> ().SetBool ("showPanel", true);
		// This preview uses the same sum that AscendBt grants.
		knowledge.text = "with " + getArtifactSum () + " Divine Knowledge";

		ascendBt.interactable = true;
	} //void DecideBt()

	public void CloseBt(){
		transform.GetComponent<Animator> ().SetBool ("showPanel", false);
		prestigeMenuLvl.text = "The Ultimatum Lvl. " + Player.ultimatumLvl;
	}

} //class UltimatumPanel
