/*
 * Drives the feedback panel: an Animator bool slides it in and out, and the send button either
 * handles one fixed keyword locally or mails the typed text along with the player's Google
 * address.
 */
using UnityEngine;
using UnityEngine.UI;

public class Feedback : MonoBehaviour {
    public Button mailBt;
    public Text mailBtTxt;
    public Text inputTxt;
    public InputField inputField;

    public void FeedbackBt() {
        transform.GetComponent<Animator>().SetBool("showPanel", true);
    }
    public void Close() {
        transform.GetComponent<Animator>().SetBool("showPanel", false);
    }
    public void MailBt() {
        string message = inputTxt.text;
        // A message that exactly matches this keyword resets the ads-removed flag instead of
        // sending anything.
        if (message == "resetmygame") {
            Player.adsRemoved = false;
            mailBtTxt.text = "Ads recovered";
        } else {
            string googleMail = Database.s.GetGoogleMail();
            // Sends only when the message is longer than three characters and an address is known;
            // afterwards the button and the field stay disabled, so only one mail goes out.
            if (message.Length > 3 && googleMail != string.Empty) {
                Mail.mail("Feedback", message, googleMail);
                mailBt.interactable = false;
                inputField.interactable = false;
                mailBtTxt.text = "Mail sent";
            }
        }
    }
}
