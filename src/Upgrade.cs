/*
 * Holds one percentage upgrade, whose effect other code reads as a bonus, and the list row that
 * shows it. id, effect and increase are saved, while the texts and row are rebuilt at runtime;
 * load restores only effect. build places and colours the row, and update, reset and
 * ChangeLanguage rewrite its texts after the effect or language changes.
 */
using UnityEngine;
using System.Xml; 	//Allows us to use Xml
using System.Xml.Serialization; //Allows us to use Xml serialization
using UnityEngine.UI;
using Constants;

public class Upgrade
{
	//values that are used for storing 
	public int id;
	
	//gameobject + childreend
	[XmlIgnore]
	public string buttonTxt;
	[XmlIgnore]
	public string listTxt;
	public double effect;
	public double increase;
	[XmlIgnore]
	public GameObject GO;
		
	public Upgrade ()
	{
		
	}
	
	/// <summary>
	/// buttonTxt is the given effect text followed by the localized button string; effect starts at
	/// 0.
	/// </summary>
	public Upgrade(int id, string effectTxt, string buttonTxt, string listTxt, double increase){
		this.id = id;
		this.buttonTxt = effectTxt + C.GetString(buttonTxt);
		this.listTxt = C.GetString(listTxt);
		this.increase = increase;
		this.effect = 0;
	}
	
	public void ChangeLanguage(string effectTxt, string buttonTxt, string listTxt){
		this.buttonTxt = effectTxt + C.GetString(buttonTxt); ;
		this.listTxt = C.GetString(listTxt);
		
		GO.transform.Find("Txt").GetComponent<Text>().text = this.listTxt;
	}
	
	public void build(int i){
		GO.transform.SetParent(GameObject.Find("Upgrades").transform, false);
		GO.transform.Find("Txt").GetComponent<Text>().text = this.listTxt;
		GO.transform.Find("Value").GetComponent<Text>().text = this.effect + "%";
		// Rows alternate between two dark backgrounds by even or odd id.
		if(id%2 == 0){
			GO.transform.Find("Background").GetComponent<Image>().color = new Color(21f/255f,46f/255f,59f/255f);
		}else{
			GO.transform.Find("Background").GetComponent<Image>().color = new Color(38f/255f,65f/255f,84f/255f);
		}
	}
	
	public void update(){
		GO.transform.Find("Txt").GetComponent<Text>().text = this.listTxt;
		GO.transform.Find("Value").GetComponent<Text>().text = this.effect + "%";
	}
	
	public void load(Upgrade load){
		this.effect = load.effect;
	}
	
	public void reset(){
		this.effect = 0;
		GO.transform.Find("Txt").GetComponent<Text>().text = this.listTxt;
		GO.transform.Find("Value").GetComponent<Text>().text = this.effect + "%";
	}
}
