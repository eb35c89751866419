using UnityEngine;

public class MeasurePerf : MonoBehaviour {
    private const int runs = 100;
    static int curRun = 0;
    static double time;
    static double startTime;
    /// <summary>
    /// Adds the current time in milliseconds on each call and prints the total less the first time
    /// after 100 further calls; the call after a report starts the next series.
    /// </summary>
    public static void Measure() {
        if (curRun == 0)
        {
            time = Time.time * 1000d;
            startTime = time;
        }
        else {
            time += Time.time * 1000d;
            if (curRun >= runs) {
                Finish();
                return;
            }
        }
        curRun++;
    }

    public static void Finish() {
        print(time - startTime);
        curRun = 0;
    }
}
