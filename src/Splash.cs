using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Splash : MonoBehaviour {

    AsyncOperation result;
    double progressShow;

    void Start()
    {
		StartCoroutine("Countdown");
	}

    IEnumerator Countdown()
    {
        #if UNITY_ANDROID
            result = SceneManager.LoadSceneAsync("IdleUniverse", LoadSceneMode.Single);
        #else
            result = SceneManager.LoadSceneAsync("IdleUniverseIOS", LoadSceneMode.Single);
        #endif

        result.allowSceneActivation = false;
                
        int i = 0;

        while (i < 30)
        {
            if (result != null && result.progress != 0)
            {
                double newProgress = Math.Round(result.progress * 100) + 10;
                double diff = newProgress - progressShow;

                if (diff > 1.1)
                {
                    progressShow += 0.1 * diff + 1;
                }
                else
                {
                    progressShow = newProgress;
                }

                GameObject.Find("Foreground").GetComponent<RectTransform>().sizeDelta = new Vector2((float)Math.Min(100, 12 + progressShow) * 5, 90);
            }
            yield return new WaitForSeconds(0.1f);

            if (i == 22)
            {
                result.allowSceneActivation = true;
            }
            else if (i == 30)
            {
                GameObject.Find("Foreground").GetComponent<RectTransform>().sizeDelta = new Vector2(500, 90);
            }
            ++i;
        }
	}
}
