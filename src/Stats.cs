/*
 * Fills and shows a statistics panel. statsBt sets the Animator's showPanel flag and writes totals
 * and critical-hit figures into the assigned Text objects, and Close clears the flag. The values
 * are read only when the panel opens, so they stay fixed while it is visible.
 */
using UnityEngine;
using UnityEngine.UI;

public class Stats : MonoBehaviour {

	public GameObject colliderLvl;
    public GameObject matterAlltime;
    public GameObject matterThisRun;
    public GameObject antimatterAlltime;
    public GameObject tapsAlltime;

    public GameObject tapCrit;
    public GameObject tapCritProd;
    public GameObject colCrit;
    public GameObject colCritProd;
    public GameObject timeCrit;
    public GameObject timeCritProd;
		
	void Awake () {
	}

	public void statsBt () {
		transform.GetComponent<Animator> ().SetBool("showPanel", true);

        // Large totals pass through Converter.Convert before display; the collider score is shown
        // as it comes from Controller.GetScore.
        colliderLvl.GetComponent<Text>().text = "Sum of collider level: " + Controller.GetScore();
        matterAlltime.GetComponent<Text>().text = "Matter collected all time: " + Converter.Convert(Player.matterAlltime);
        matterThisRun.GetComponent<Text>().text = "Matter collected this run: " + Converter.Convert(Player.matterThisRun);
        antimatterAlltime.GetComponent<Text>().text = "Antimatter collected all time: " + Converter.Convert(Player.antimatterAlltime);
        tapsAlltime.GetComponent<Text>().text = "Taps done all time: " + Converter.Convert(Player.tapsDoneEver);

        // Each chance is the artifact effect plus the upgrade effect of the same kind, shown as a
        // percentage.
        tapCrit.GetComponent<Text>().text = "Chance for mighty taps: " + Converter.Convert(Controller.artifacts[Constants.C.A.TapCrit].effect + Controller.upgrades[Constants.C.U.TapCrit].effect) + "%";
        // The output figures add a base of 200 to both bonuses, so with no bonuses a mighty tap
        // shows 200%; an artifact of 10 and an upgrade of 15 give 225%.
        tapCritProd.GetComponent<Text>().text = "Matter from mighty taps: " + Converter.Convert(Controller.artifacts[Constants.C.A.TapCritProd].effect + Controller.upgrades[Constants.C.U.TapCritProd].effect + 200) + "%";
        colCrit.GetComponent<Text>().text = "Chance for mighty collisions: " + Converter.Convert(Controller.artifacts[Constants.C.A.ColCrit].effect + Controller.upgrades[Constants.C.U.ColCrit].effect) + "%";
        colCritProd.GetComponent<Text>().text = "Matter from mighty collisions: " + Converter.Convert(Controller.artifacts[Constants.C.A.ColCritProd].effect + Controller.upgrades[Constants.C.U.ColCritProd].effect + 200) + "%";
        timeCrit.GetComponent<Text>().text = "Chance for rapid collisions: " + Converter.Convert(Controller.artifacts[Constants.C.A.TimeCrit].effect + Controller.upgrades[Constants.C.U.TimeCrit].effect) + "%";
        // The rapid-collision speed uses the same 200 base as the other two output figures.
        timeCritProd.GetComponent<Text>().text = "Speed of rapid collisions: " + Converter.Convert(Controller.artifacts[Constants.C.A.TimeCritProd].effect + Controller.upgrades[Constants.C.U.TimeCritProd].effect + 200) + "%";
    }

	public void Close() {
		// Only hides the panel through the Animator; the texts keep their last values until the
		// next statsBt.
		transform.GetComponent<Animator> ().SetBool("showPanel", false);
	}
}
