/*
 * Fills and shows a shared detail panel for one building through a static instance captured in
 * Awake, so that Show can be called statically. Index -1 selects the tap building, and any other
 * value indexes Controller.buildings. Each field is found by its child name, so the panel's
 * children must keep those names.
 */
using UnityEngine;
using UnityEngine.UI;

public class InfoPanel : MonoBehaviour {
    private static InfoPanel inst;

    private void Awake() {
        inst = this;
    }

    public static void Show(int i) {
        inst.GetComponent<Animator>().SetBool("showPanel", true);
        // Tapping has no fixed cooldown, so per-tap production fills both production fields, and
        // the total comes from the menu's tap-per-second value.
        if (i == -1) {
            inst.transform.Find("Name").GetComponent<Text>().text = Player.name;
            inst.transform.Find("NextUpgrade").GetComponent<Text>().text = "Next upgrade: " + Controller.findNextGoal(TapBuilding.owned);
            inst.transform.Find("Owned").GetComponent<Text>().text = TapBuilding.owned + "";
            inst.transform.Find("Production").GetComponent<Text>().text = Converter.Convert(TapBuilding.getProd());
            inst.transform.Find("ProductionAll").GetComponent<Text>().text = Converter.Convert(TapBuilding.getProd());
            inst.transform.Find("Time").GetComponent<Text>().text = "variable";
            inst.transform.Find("ProductionTotal").GetComponent<Text>().text = Converter.Convert(IngameMenu.totalTapPerSec);
            inst.transform.Find("Description").GetComponent<Text>().text = "It remains unclear, how tapping an image could possibly generate matter in a universe. This will probably be a mystery forever.";
        } else {
            inst.transform.Find("Name").GetComponent<Text>().text = Controller.buildings[i].name;
            inst.transform.Find("NextUpgrade").GetComponent<Text>().text = "Next upgrade: " + Controller.findNextGoal(Controller.buildings[i].owned);
            inst.transform.Find("Owned").GetComponent<Text>().text = Controller.buildings[i].owned + "";
            inst.transform.Find("Production").GetComponent<Text>().text = Converter.Convert(Controller.buildings[i].getProd());
            inst.transform.Find("ProductionAll").GetComponent<Text>().text = Converter.Convert(Controller.buildings[i].getProd() * Controller.buildings[i].owned);
            inst.transform.Find("Time").GetComponent<Text>().text = Converter.Convert(Controller.buildings[i].cd) + "s";
            // The per-second total is production times owned, divided by the cooldown: 10 per
            // unit, 5 owned and a 2 s cooldown give 25/s.
            inst.transform.Find("ProductionTotal").GetComponent<Text>().text = Converter.Convert(Controller.buildings[i].getProd() * Controller.buildings[i].owned / Controller.buildings[i].cd) + "/s";
            inst.transform.Find("Description").GetComponent<Text>().text = Constants.C.descriptions[i];
        }
    }
    public void Close() {
        // Clears the same Animator bool that Show sets.
        inst.GetComponent<Animator>().SetBool("showPanel", false);
    }
}
