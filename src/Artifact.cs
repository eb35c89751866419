/*
 * Models one purchasable artifact whose level drives a numeric effect read by building, tap and
 * artifact code. id, level and unlocked are saved; names, texts, prices and the UI row are rebuilt
 * at runtime. load restores saved level state and recomputes cost and effect, and build wires the
 * row's buttons before setContent fills it. upgradeBt spends antimatter and calls upgrade, while
 * unlock, lockBack and salvage switch the artifact on or off. Each of upgrade, unlock, lockBack
 * and salvage ends in updateMenus, which refreshes the displays that depend on this effect.
 */
using UnityEngine;
using System.Xml; 	//Allows us to use Xml
using System.Xml.Serialization; //Allows us to use Xml serialization
using System;
using UnityEngine.UI;
using Constants;

public class Artifact
{
	//used for storing in file
	public int id;
	public int level;
	public bool unlocked;
	
	//only used in this program
	[XmlIgnore]
	public string name = string.Empty;
	[XmlIgnore]
	public string info = string.Empty;
	[XmlIgnore]
	public double effect;
	[XmlIgnore]
	public double increase;
	[XmlIgnore]
	public double price;
	[XmlIgnore]
	public double origPrice;
	[XmlIgnore]
	public double priceIncFac;
	[XmlIgnore]
	public GameObject GO;
	
	public Artifact ()
	{
	}
	
	public Artifact(int id, string name, string info, double increase, double priceIncFac){
		this.id = id;
		this.name = name;
		this.info = info;
		this.effect = 0;
		this.increase = increase;
		this.priceIncFac = priceIncFac;
		this.origPrice = 10;
		this.price = origPrice;
	}
	
	/// <summary>
	/// Only level and unlocked come from the saved copy; effect is derived. For the Recov artifact
	/// it grows by a factor of 1.35 per level past the first, so level 3 gives increase*1.8225;
	/// every other artifact scales linearly, so level 3 gives 3*increase.
	/// </summary>
	public void load(Artifact load){
		this.level = load.level;
		this.unlocked = load.unlocked;
		updateCost();
		if(this.id == C.A.Recov){
			this.effect = this.increase * Mathf.Pow(1.35f, this.level-1) ;
		}else{
			this.effect = this.increase * this.level;
		}
	}
	
	public void upgrade(){
		this.level++;
		GO.transform.Find("Lvl").GetComponent<Text>().text = "Level: "+this.level;
		updateCost();
		GO.transform.Find("BuyBt").transform.Find("Cost").GetComponent<Text>().text = Converter.Convert(this.price);
		if(this.id == C.A.Recov){
			this.effect = this.increase * Mathf.Pow(1.35f, this.level-1) ;
		}else{
			this.effect = this.increase * this.level;
		}
		GO.transform.Find("Info").GetComponent<Text>().text = this.info.Replace("$", Converter.Convert(this.effect));
		this.updateMenus();
	}
	
	public void updateCost(){
		// Price grows geometrically from origPrice and is divided by the Sustain artifact's
		// percentage bonus, e.g. origPrice 10, factor 1.5, level 3 and Sustain effect 20 give
		// 10*2.25/1.2 = 18.75.
		this.price = this.origPrice * System.Math.Pow(this.priceIncFac, this.level-1)/(1+(Controller.artifacts[C.A.Sustain].effect/100));
	}
	
	public void build(int id){
		if(id == C.A.Tap)
			GO.transform.Find("Image").GetComponent<Image>().sprite = Controller.s.pointer;
		else
			GO.transform.Find("Image").GetComponent<Image>().sprite = Controller.s.colliders[0];

		GO.transform.Find("BuyBt").GetComponent<Button>().onClick.AddListener(() => upgradeBt());
		GO.transform.Find("SellBt").GetComponent<Button>().onClick.AddListener(() => sellBt());

		GO.SetActive(this.unlocked);
		setContent();
	}
	
	public void setContent(){
		GO.transform.SetParent(GameObject.Find("Artifacts").transform, false);
		GO.transform.Find("Name").GetComponent<Text>().text = name;
		GO.transform.Find("Info").GetComponent<Text>().text = this.info.Replace("$", Converter.Convert(this.effect));
		GO.transform.Find("Lvl").GetComponent<Text>().text = "Level: "+this.level;
		GO.transform.Find("BuyBt").transform.Find("Cost").GetComponent<Text>().text = Converter.Convert(this.price);
	}
	
	/// <summary>
	/// At level 1 both effect formulas used in load equal increase, so effect is set directly.
	/// </summary>
	public void unlock(){
		this.unlocked = true;
		GO.SetActive(true);
		this.level = 1;
		this.effect = this.increase; 
		this.updatePrice();
		GO.transform.Find("Lvl").GetComponent<Text>().text = "Level: "+this.level;
		GO.transform.Find("Info").GetComponent<Text>().text = this.info.Replace("$", Converter.Convert(this.effect));
		this.updateMenus();
	}
	
	public void lockBack(){
		this.unlocked = false;
		GO.SetActive(false);
		this.level = 0;
		this.effect = 0;
		this.updateMenus();
	}
	
	public void updatePrice(){
		updateCost();
		GO.transform.Find("BuyBt").transform.Find("Cost").GetComponent<Text>().text = Converter.Convert(this.price);
	}
	
	//=================================================================================
	
	
	private void updateMenus(){
		// Refreshes whichever displays depend on this artifact's effect; a Sustain change reprices
		// every artifact, this one included.
		if(id == C.A.Tap){
			//tapping Ascension
			TapBuilding.updateTapBuilding();
		}else if( id == C.A.Prod){
			//Building Upgrade
			for(int i = 0; i < C.BUILDINGS; i++){
				Controller.buildings[i].updateTxt();
			}
		}else if( id == C.A.Cost){
			//Building Cost
			TapBuilding.updateTapBuilding();
			for(int i = 0; i < C.BUILDINGS; i++){
				Controller.buildings[i].updateTxt();
			}
		}else if( id == C.A.Sustain){
			//Artifact Prices
			for(int i = 0; i < C.ARTIFACTS; i++){
				Controller.artifacts[i].updatePrice();
			}
		}else{
			for(int i = 0; i < C.BUILDINGS; i++){
				Controller.buildings[i].updateTxt();
			}
		}
	}
	
	
	public void salvage(bool refund){
		PrestigeMenu.ownedArtifacts--;
		this.unlocked = false;
		this.level = 0;
		this.price = origPrice;
		this.effect = 0;
		GO.SetActive(false);
		PrestigeMenu.UpdateArtifactInfo();
		// ownedArtifacts was lowered first, so the antimatter returned is the price of the slot
		// just freed, in full on refund and a quarter otherwise.
		if(refund){
			Controller.ChangeAntimatter(PrestigeMenu.GetArtifactPrice(PrestigeMenu.ownedArtifacts));
		}else{
			Controller.ChangeAntimatter(0.25 * PrestigeMenu.GetArtifactPrice(PrestigeMenu.ownedArtifacts));
		}
		// Sustain discounts every artifact's price, so all costs are recomputed now that its
		// effect is zero.
		if(this.id == C.A.Sustain){
			foreach(Artifact art in Controller.artifacts){
				art.updateCost();
			}
		}
		foreach(Building b in Controller.buildings){
			b.recalcTime();
			b.updateTxt();
		}
		this.updateMenus();
	}
	
	public void upgradeBt(){
		// Nothing happens when antimatter is short; the price is spent before upgrade raises it.
		if(Player.antimatter >= this.price){
			Controller.ChangeAntimatter(-this.price);
			upgrade();
		}
	}
	
	public void sellBt(){
		// Records which artifact the sell offer panel was opened for.
		PrestigeMenu.tryingToSell = this.id;
		OfferPanel.s.openPanel(Constants.C.Offer.Sell);
	}
}
