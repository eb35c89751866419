/*
 * Spawns short-lived floating number labels under a shared container through the static instance
 * set in Awake; the public overload formats the number and drops it entirely when number display
 * is turned off.
 */
using UnityEngine;
using UnityEngine.UI;

public class FloatTxt : MonoBehaviour {
    public static FloatTxt s;

    public GameObject floatTxt;
    public Transform container;
    void Awake() {
        s = this;
    }
    void Init(string val, float x, float y, Color color, float speed, int size) {
        GameObject inst = Instantiate(floatTxt);
        inst.transform.SetParent(container, false);
        // When the tap area is expanded, the label is placed 350 units lower.
        if (!IngameMenu.tapMinimized) {
            y -= 350;
        }
        inst.transform.position = new Vector3(x, y, 1f);
        inst.GetComponentInChildren<Text>().text = "+" + val;
        inst.GetComponentInChildren<Text>().color = color;
        inst.GetComponentInChildren<Animator>().speed = speed;
        inst.GetComponentInChildren<Text>().fontSize = size;
        // The label's lifetime matches its sped-up animation, so speed 2 gives 0.5 seconds.
        Destroy(inst.gameObject, 1f / speed);
    }
    public void Init(double val, float x, float y, Color color, float speed, int size) {
        if (HomeMenu.numbersOn) {
            Init(Converter.Convert(val), x, y, color, speed, size);
        }
    }
}
