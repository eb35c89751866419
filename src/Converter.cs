/*
 * Formats doubles as short strings rounded to two decimals. Values below 1000 stay plain, then k,
 * M, B and T mark each power of 1000. From 10^15 upward, a two-letter suffix marks each power of
 * ten, drawn from a table that Awake fills.
 */
using System;
using UnityEngine;

public class Converter : MonoBehaviour {
    
    public static string[] suffixes = new string[26 * 26];
    
    void Awake(){
        int x = 0;
        int y = 0;
        for (char c1 = 'a'; c1 <= 'z'; c1++) {
            for (char c2 = 'a'; c2 <= 'z'; c2++) {
                suffixes [26 * x + y] = c1.ToString () + c2.ToString ();
                y++;
            }
            x++;
            y = 0;
        }
    }
    
    public static string Convert(double x){
        int suffixNo = 0;
        if (x < 1000) {
            x = System.Math.Round (x * 100) / 100;
            return x + "";
        } else if (x < Math.Pow(10, 6)) {
            x /= 1000;
            x = System.Math.Round (x * 100) / 100;
            return x + "k";
        } else if (x < Math.Pow(10, 9)) {
            x /= Math.Pow(10, 6);
            x = System.Math.Round (x * 100) / 100;
            return x + "M";
        } else if (x < Math.Pow(10, 12)) {
            x /= Math.Pow(10, 9);
            x = System.Math.Round (x * 100) / 100;
            return x + "B";
        } else if (x < Math.Pow(10, 15)) {
            x /= Math.Pow(10, 12);
            x = System.Math.Round (x * 100) / 100;
            return x + "T";
        } else {
            // Counts digits until x is below 10. So 10^15 gives suffixNo 15 and suffix "aa", and
            // 2.5·10^16 gives "2.5ab". This relies on suffixes already being filled by a
            // Converter's Awake.
            while (x >= 10) {
                x /= 10;
                suffixNo++;
            }
            x = System.Math.Round (x * 100) / 100;
            return x + suffixes [suffixNo - 15];
        }
    }
}
