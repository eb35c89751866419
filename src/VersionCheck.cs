using System.Collections;
using UnityEngine;

/// <summary>
/// Version check. But not with current version, with the minimal required version.
/// </summary>
public class VersionCheck : MonoBehaviour{
	public static string appVer = string.Empty;

	public static bool outdated = false;

	// Use this for initialization
	IEnumerator Start () {
		WWW www = new WWW ("http://updates.example/idleuniverse/minVersionGoogle.php");
		yield return www;

		// On a request error, outdated stays false.
		if (!string.IsNullOrEmpty (www.error)) {
			Mail.mail ("DB Error", www.error);
		} else {
			string[] minVer = www.text.Split (char.Parse ("."));

			string[] thisVer = Application.version.Split (char.Parse ("."));

			// The first dot-separated part is compared, then the second when the first is equal:
			// 1.4.0 against a minimum of 1.5.2 compares 4 < 5, and 2.0.0 against 1.5.0 is current.
			if (int.Parse (thisVer [0]) < int.Parse (minVer [0])
				|| int.Parse (thisVer [0]) == int.Parse (minVer [0]) && int.Parse (thisVer [1]) < int.Parse (minVer [1])) {
				outdated = true;
				appVer = thisVer [1];
			}
		}
		www.Dispose ();
	} //IEnumerator Start()
} //class VersionCheck
