/*
 * Holds the player's resources, counters and profile as static fields shared across the game;
 * Save5 copies each of them into the save and back.
 */
using UnityEngine;

public class Player
{
    public static double matter;
    public static double antimatter;
    public static double darkmatter;
    public static double matterAlltime;
    public static double matterThisRun;
    public static double antimatterAlltime;
    public static int doubleAntimatter;

    public static bool adsRemoved;

    public static int tapsDoneEver;

    public static int ultimatumLvl;
    public static int ultimatumExp;


    public static string name = "God of Taps";
    public static int upgradePoints = 1;
    public static int highestEverBought = -1;

}
