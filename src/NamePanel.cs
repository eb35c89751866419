using UnityEngine;
using UnityEngine.UI;
using System.Xml; 	//Allows us to use Xml
using System.Xml.Serialization; //Allows us to use Xml serialization
using System.IO; //Allows us to manipulate files

public class NamePanel : MonoBehaviour {

	
	public void EditNameBt()
	{
		this.GetComponent<Animator>().SetBool("active", true);
	}
	
	public void Close()
	{
		// Closing without accepting resets the name to the default rather than keeping the
		// previous one.
		Player.name = "God Of Taps";
		this.GetComponent<Animator>().SetBool("active", false);
	}
	
	public void AcceptName()
	{
		string s = GameObject.Find("NameField").GetComponent<InputField>().text;
		
		// Names of 3 to 12 characters are accepted. Anything else leaves the panel open and
		// unsaved.
		if(s.Length > 2 && s.Length < 13){
			Player.name = s;
			TapBuilding.updateTapBuilding();
			this.GetComponent<Animator>().SetBool("active", false);
			SaveLoad.LocalSave();
		}
	}
}
