/*
 * Opens a store listing through a market URL, then quits.
 */
using UnityEngine;
using UnityEngine.UI;


public class WarningMenu : MonoBehaviour {

	public void DownloatBt(){
		Application.OpenURL("market://details?id=com.example.idleuniverse");
		Application.Quit ();
	}
}
