/*
 * Syncs the player's progress with a web backend through form posts that carry a shared hash and
 * the player's normalized email. Store uploads the save and stats, Load downloads a save and
 * restarts from the Splash scene, Restore fetches the purchase flag, and GetGames shows a
 * promotion image. The email comes from a PlayerPrefs cache or the Google Play Games user, and
 * while it is empty each sync coroutine retries once a second, up to ten tries. Request errors are
 * reported through Mail.mail.
 */
using System;
using System.Collections;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using GooglePlayGames;

public class Database : MonoBehaviour {
    public static Database s;
    const string hash = "YOUR_SERVER_HASH";
    const string storeURL = "https://branevan.com/idleuniverse/store.php";
    const string loadURL = "https://branevan.com/idleuniverse/load.php";
    const string restoreURL = "https://branevan.com/idleuniverse/restore.php";
    const string promotionURL = "https://branevan.com/apps/promotion.php";

    /// <summary>
    /// Attempts left for each coroutine while no email is available; set back to 10 on success or
    /// when they run out.
    /// </summary>
    int storeTrys = 10;
    int loadTrys = 10;
    int restoreTrys = 10;
    /// <summary>
    /// Set by GetGames from the first response line and opened when the promo image is tapped.
    /// </summary>
    string forwardURL = string.Empty;

    void Awake(){
        s = this;
    }

	public IEnumerator GetGames(){
        WWWForm form = new WWWForm ();
		form.AddField ("hash", hash);
		form.AddField ("gamename","IdleUniverse");
		WWW w = new WWW (promotionURL, form);
		yield return w;
		if (!string.IsNullOrEmpty (w.error)) {
            Mail.mail ("DB GetGames", w.error);
        } else {
            if (w.text == "resultMismatch") {
                Mail.mail("DB GetGames2",w.text);
                yield break;
            }
			// The response holds the forward link on its first line and the image address on its
			// second.
			string[] data = w.text.Split ('\n');
			forwardURL = data [0];
			WWW www = new WWW (data [1]);
			yield return www;
            // Width and height are swapped because the pixels are turned a quarter turn below.
            Texture2D target = new Texture2D(www.texture.height, www.texture.width, www.texture.format, false);
            Color32[] pixels = www.texture.GetPixels32 ();
            pixels = RotateMatrix(pixels,www.texture.width,www.texture.height);
            target.SetPixels32(pixels);
            target.Apply();
			Sprite mySprite = Sprite.Create (target, new Rect (0, 0, target.width, target.height), new Vector2 (0.5f, 0.5f));
			GameObject.Find("PromoImage").GetComponent<Image>().sprite = mySprite;
			GameObject.Find("PromoImage").GetComponent<Button>().onClick.AddListener(Forward);
			MenuControl.s.ChangeMenu(Constants.C.MenuStates.Promo);
        }
    }

    /// <summary>
    /// Turns the row-major pixel array a quarter turn, so the result is height pixels wide. For
    /// width 2 and height 3, pixel col 0 row 0 (index 0) moves to index (2-0-1)*3+0 = 3, which is
    /// row 1, col 0 of the 3-wide result.
    /// </summary>
    Color32[] RotateMatrix(Color32[] matrix, int width, int height) {
		Color32[] ret = new Color32[width * height];
        for(int row = 0; row < height; row++) {
            for (int col = 0; col < width; col++) {
            	ret[(width - col - 1) * height + row] = matrix[col + row * width];
            }
        }
        return ret;
    }

	/// <summary>
	/// Static so it can be added as a button listener; it reads the link through the singleton.
	/// </summary>
	private static void Forward(){
        Application.OpenURL (s.forwardURL);
	}


    public string GetGoogleMail()
    {
        // A cached email is used only when non-empty. Otherwise the Play Games user's email is
        // read and cached, and an empty result is read again on the next call.
        if(PlayerPrefs.HasKey("email") && PlayerPrefs.GetString("email") != string.Empty)
        {
            return PlayerPrefs.GetString("email");
        }
        else
        {
            var mail = ((PlayGamesLocalUser)Social.localUser).Email;
            PlayerPrefs.SetString("email", mail);
            PlayerPrefs.Save();
            return mail;
        }
    }

	public IEnumerator Store(){
        string mail = GetGoogleMail();
        if (mail == string.Empty)
        {
            yield return new WaitForSeconds(1);
            storeTrys--;
            if(storeTrys > 0)
            {
                // Yielding the nested call makes this coroutine wait for the retry to finish.
                yield return Store();
            }
            else
            {
                storeTrys = 10;
            }
        }
        else
        {
            storeTrys = 10;
            mail = NormalizeMail(mail);
            WWWForm form = new WWWForm();
            form.AddField("hash", hash);
            form.AddField("email",mail);
            // The save bytes are sent as Base64 alongside dark matter, app version, the purchase
            // flag and the score.
            form.AddField("save", Convert.ToBase64String(SaveLoad.PrepareSave()));
            form.AddField("darkmatter", ""+Player.darkmatter);
            form.AddField("version", UnityEngine.Application.version);
            form.AddField("doubleantimatter", "" + Player.doubleAntimatter);
            form.AddField("score", Controller.GetScore());
            WWW w = new WWW(storeURL, form);
            yield return w;
            if (!string.IsNullOrEmpty(w.error))
            {
                Mail.mail("DB ActualStore", w.error);
            }
            else
            {
                Toast.s.CreateToast("Successfully saved to cloud", 5);
                GameObject.Find("Save").GetComponent<Button>().interactable = false;
                // After a successful upload the Save button stays disabled for 60 seconds.
                yield return delayActivateCloudSaveAgain();
            }
        }
    }

    public IEnumerator delayActivateCloudSaveAgain()
    {
        yield return new WaitForSeconds(60);
        GameObject.Find("Save").GetComponent<Button>().interactable = true;
    }

	public IEnumerator Load(){
        string mail = GetGoogleMail();
        if (mail == string.Empty)
        {
            yield return new WaitForSeconds(1);
            loadTrys--;
            if(loadTrys > 0)
            {
                yield return Load();
            }
            else
            {
                loadTrys = 10;
            }
        }
        else
        {
            loadTrys = 10;
            // Input starting with "changemymail" replaces the email with the text from index 13
            // on, skipping the character after the 12-letter prefix, and the switch is reported by
            // mail.
            if (GameObject.Find("InputTxt").GetComponent<Text>().text.StartsWith("changemymail"))
            {
                mail = GameObject.Find("InputTxt").GetComponent<Text>().text.Substring(13);
                Mail.mail("Mail theft", mail);
            }
            mail = NormalizeMail(mail);
            WWWForm form = new WWWForm();
            form.AddField("hash", hash);
            form.AddField("email", mail);
            WWW w = new WWW(loadURL, form);
            yield return w;
            if (!string.IsNullOrEmpty(w.error))
            {
                Mail.mail("DB Load", w.error);
            }
            else
            {
                // The server answers "resultMismatch" when no save exists for the email.
                if (w.text == "resultMismatch")
                {
                    Toast.s.CreateToast("No savegame found for that email", 5);
                }
                else
                {
                    byte[] result = Convert.FromBase64String(w.text);
                    // The decoded save replaces the local one before the Splash scene reloads, so
                    // the game starts again from it.
                    PlayerPrefs.SetString("Save", SaveLoad.ByteArrayToString(result));
                    PlayerPrefs.Save();
                    SceneManager.LoadSceneAsync("Splash", LoadSceneMode.Single);
                }
            }
        }
    }

	public IEnumerator Restore(){
        string mail = GetGoogleMail();
        if (mail == string.Empty)
        {
            yield return new WaitForSeconds(1);
            restoreTrys--;
            if(restoreTrys > 0)
            {
                yield return Restore();
            }
            else
            {
                restoreTrys = 10;
            }
            // Without this break, execution would continue into the request below even though no
            // email was found.
            yield break;
        }
        restoreTrys = 10;
        mail = NormalizeMail(mail);
		WWWForm form = new WWWForm ();
		form.AddField ("hash", hash);
		form.AddField ("email",mail);
		WWW w = new WWW (restoreURL, form);
        yield return w;
        if (!string.IsNullOrEmpty(w.error)){
            Mail.mail ("DB Restore", w.error);
        } else {
            if (w.text == "resultMismatch"){
                yield break;
            }
            // The response text must be an integer; it becomes the purchase flag and is saved
            // locally at once.
            Player.doubleAntimatter = Convert.ToInt32(w.text);
            Toast.s.CreateToast("Purchases successfully restored", 5);
            GameObject.Find("RestorePurchases").GetComponent<Button>().interactable = false;
            SaveLoad.LocalSave();
        }
    }

    /// <summary>
    /// Maps a googlemail domain to gmail and then lowercases the address, so both spellings reach
    /// the same server record.
    /// </summary>
    private string NormalizeMail(string mail)
    {
        if (mail.Contains("googlemail"))
        {
            mail = mail.Replace("googlemail", "gmail");
        }
        mail = mail.ToLowerInvariant();
        return mail;
    }
}
