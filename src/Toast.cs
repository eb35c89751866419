/*
 * Shows temporary message panels. Awake sets the static instance, loads the ToastPanel prefab and
 * finds MyCanvas, all of which CreateToast needs. Each SendToast coroutine spawns a panel, waits
 * duration seconds, triggers the end animation and destroys the panel 0.2 seconds later.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Toast : MonoBehaviour {

    public static Toast s;
    public static GameObject prefab;
    public static Transform canvas;

    void Awake()
    {
        s = this;
        prefab = (GameObject)Resources.Load("ToastPanel");
        canvas = GameObject.Find("MyCanvas").transform;
    }

    public void CreateToast(string msg, int duration)
    {
        StartCoroutine(SendToast(msg, duration));
    }

    IEnumerator SendToast(string msg, int duration)
    {
        GameObject panel = Instantiate(prefab);
        // false keeps the prefab's layout relative to the canvas instead of preserving its world
        // position.
        panel.transform.SetParent(canvas, false);
        panel.GetComponentInChildren<Button>().onClick.AddListener(() => {
            Destroy(panel);
        });
        panel.transform.GetChild(0).GetChild(0).GetComponentInChildren<Text>().text = msg;
        yield return new WaitForSeconds(duration);
        // The panel's button may already have destroyed it, so each later step checks for null
        // first.
        if (panel != null)
        {
            panel.GetComponent<Animator>().SetTrigger("end");
        }
        yield return new WaitForSeconds(0.2f);
        if (panel != null)
        {
            Destroy(panel);
        }
        yield break;
    }
}
