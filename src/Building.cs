/*
 * Models one production tier: a cycle of length cd counts down in curCD, and each finished cycle
 * adds matter scaled by owned count, upgrades, artifacts, abilities and ultimatum level. tick
 * drives this every frame, through commonTick's countdown or, for cycles shorter than half a
 * boosted second, by paying a second's worth of cycles at once. produce pays out and re-rolls the
 * Mighty (bigger payout) and Rapid (shorter cycle) flags. build caches the UI children, so it must
 * run before tick, show or produce use them. buy spends matter unit by unit, applies the Gift and
 * Dual artifacts and reveals the next tier when a new highest one is reached.
 */
using UnityEngine;
using System.Xml; 	//Allows us to use Xml
using System.Xml.Serialization; //Allows us to use Xml serialization
using System;
using Constants;
using UnityEngine.UI;

public class Building
{	
	/// <summary>
	/// Cost curve constants: init uses BASECOST, BASECOSTTIERBASE and BASECOSTTIERFAC for origCost,
	/// and getCost applies the linear and exponential growth per owned unit.
	/// </summary>
	[XmlIgnore]
	public const double EXPCOSTINCFAC = 1.0675;
	[XmlIgnore]
	public const double BASECOST = 10;
	[XmlIgnore]
	public const double BASECOSTTIERBASE = 8.35;
	[XmlIgnore]
	public const double BASECOSTTIERFAC = 1.6;
	[XmlIgnore]
	public const double LINCOSTINCFAC = 0.0275;
	[XmlIgnore]
	public const double QUADCOSTTIERLVLFAC = 0.0015;
	
	/// <summary>
	/// Timing and production constants used by init; tier id 1 gets cd 2*1.575 = 3.15 seconds and
	/// base prod 7.875.
	/// </summary>
	[XmlIgnore]
	public const double BASETIME = 2;
	[XmlIgnore]
	public const double BASETIMETIERBASE = 1.575;
	[XmlIgnore]
	public const double EXPPRODTIER = 6.85;
	[XmlIgnore]
	public const double LINPRODTIER = 1.025;
	

	//values that are used for storing 
	public int id;
	
	//different name for each building
	public string name;
	
	//how many Upgrades this building had
	public int upgrades;
	
	//how many buildings are owned
	public int owned;
	
	//current cooldown with which the next production is earned, if curCD reaches 0
	public double curCD;

	
	//values that are not used for storing in file
	[XmlIgnore]
	public double prod;
	[XmlIgnore]
	public double origProd;
	[XmlIgnore]
	public double origCost;
	[XmlIgnore]
	public double cd;
	[XmlIgnore]
	public double origCD;
	[XmlIgnore]
	public GameObject GO;
	[XmlIgnore]
	public GameObject slider;
	[XmlIgnore]
	public GameObject fillArea;
	[XmlIgnore]
	public GameObject image;
	[XmlIgnore]
	public GameObject cost;
	[XmlIgnore]
	public GameObject time;
	[XmlIgnore]
	public GameObject perSec;
	[XmlIgnore]
	public GameObject info;
	[XmlIgnore]
	public GameObject costInfo;
	[XmlIgnore]
	public GameObject nameGO;
	[XmlIgnore]
	public GameObject prodGO;
	[XmlIgnore]
	public GameObject bg;
	[XmlIgnore]
	private Image fillAreaImage;
	[XmlIgnore]
	private Text perSecText;
	[XmlIgnore]
	private Text sliderText;
	[XmlIgnore]
	private RectTransform imageTF;
	[XmlIgnore]
	private RectTransform fillAreaTF;
	
	public bool isMighty;
	
	
	public bool isRapid;
	
	[XmlIgnore]
	private float speedyTimer;
	
	private float x;
	private float y;
	private double add;
	private int fontSize;
	
	
	public Building ()
	{
		this.isMighty = false;
		this.isRapid = false;
	}
	
	public Building(int id, string name){
		this.id = id;
		this.name = name;

		init(id);
	}
	
	/// <summary>
	/// Tier id sets the base values, e.g. tier 0 starts at prod 1, origCost 10 and cd 2 seconds;
	/// curCD starts at a full cycle.
	/// </summary>
	public void init (int id)
	{
		this.owned = 0;
		this.upgrades = 0;
		//these are the default value computations for new Buildings that have not been loaded
		this.prod = System.Math.Pow(EXPPRODTIER + LINPRODTIER*id, id);
		this.origProd = this.prod;
		this.origCost = BASECOST * System.Math.Pow(BASECOSTTIERBASE + BASECOSTTIERFAC * id, id);
		this.cd = BASETIME * System.Math.Pow(BASETIMETIERBASE, id);
		this.origCD = this.cd;
		this.curCD = this.cd;
		this.isMighty = false;
		this.isRapid = false;
	}

	/// <summary>
	/// Only persisted state is copied; recalcTime then rebuilds cd from upgrades, bonuses and the
	/// restored Rapid flag and rescales curCD.
	/// </summary>
	public void load(Building load){
		this.owned = load.owned;
		this.curCD = load.curCD;
		this.upgrades = load.upgrades;
		this.isMighty = load.isMighty;
		this.isRapid = load.isRapid;
		this.recalcTime();
	}
	
	
	/// <summary>
	/// Child lookups are cached here, so every other UI method needs build to have run first; i
	/// becomes the tier index used by the buy and info buttons.
	/// </summary>
	public void build (int i)
	{
		
		GO.transform.SetParent(GameObject.Find("Buildings").transform, false);
		GO.transform.Find("ImgBg").transform.Find("Image").GetComponent<Image>().sprite = Controller.s.colliders[i];
		this.slider = GO.transform.Find("Slider").gameObject;
		this.fillArea = this.slider.transform.FindChild("Foreground").gameObject;
		this.bg = GO.transform.Find("BG").gameObject;
		this.image = GO.transform.Find("ImgBg").transform.Find("Image").gameObject;
		this.cost = GO.transform.Find("Cost").gameObject;
		this.time = GO.transform.Find("Time").gameObject;
		this.perSec = GO.transform.Find("PerSec").gameObject;
		this.info = GO.transform.Find("Info").gameObject;
		this.costInfo = this.cost.transform.Find("Info").gameObject;
		this.nameGO = GO.transform.Find("Name").gameObject;
		this.prodGO = GO.transform.Find("Prod").gameObject;
		
		this.fillAreaImage = this.fillArea.GetComponent<Image>();
		this.perSecText = this.perSec.GetComponentInChildren<Text>();
		this.sliderText = this.slider.GetComponentInChildren<Text>();
		this.imageTF = this.image.GetComponent<RectTransform>();
		this.fillAreaTF = this.fillArea.GetComponent<RectTransform>();
		
		this.cost.GetComponent<Button>().onClick.AddListener(() => BuyBuildingBt(i));
		this.info.GetComponent<Button>().onClick.AddListener(() => InfoPanel.Show(i));
		this.updateTxt();
	}

	public void tick(){
		// The next unbought tier also ticks, so its buy button state stays current.
		if (this.id <= Controller.highestBought + 1)
		{
			if(this.owned > 0){
				// Cycles shorter than half a boosted second are not animated; instead one second's
				// worth is paid at once, e.g. cd 0.25 yields produce(4) each time the timer passes
				// 1.
				if(this.cd < 0.5f*IdleReward.GetBoost()){
					if(this.speedyTimer == 0){
						this.fillAreaTF.sizeDelta = new Vector2(C.SLIDERW, C.SLIDERH);
					}
					this.speedyTimer += Time.deltaTime * IdleReward.GetBoost();
					if(this.speedyTimer > 1){
						this.speedyTimer = 0;
						produce(1/this.cd);
					}
				}else{
					commonTick();
				}
			}
			checkBuyable();
		}
	}
	
	private void checkBuyable(){
		if(Controller.timer % 5 == 0){
			double totalCost = this.calcCost();
			this.cost.transform.GetComponentInChildren<Text>().text = Converter.Convert(totalCost);
			if(Player.matter >= totalCost)
				this.GO.GetComponentInChildren<Button>().interactable = true;
			else
				this.GO.GetComponentInChildren<Button>().interactable = false;
		}
	}

	private void commonTick()
	{
		// curCD falls below zero only after a full cycle; produce resets it to cd.
		if (this.curCD < 0) {
			produce(1);
		}
		// The 1.1 pulse set by produce lasts until the first 0.1 seconds of the new cycle have
		// passed.
		if (this.curCD <= this.cd - 0.1f) {
			this.imageTF.localScale = new Vector3(1f,1f,1f);
		}
		
		// The idle boost scales real time per cycle; the double-speed ability is already in cd.
		this.curCD -= Time.deltaTime * IdleReward.GetBoost();
		// Slider width is the elapsed fraction, e.g. cd 2 and curCD 0.5 give 75% of SLIDERW.
		this.fillAreaTF.sizeDelta = new Vector2((float)((this.cd - this.curCD) / this.cd) * C.SLIDERW, C.SLIDERH);
	}

	private void produce(double times)
	{
		this.curCD = this.cd;
		// times is the number of cycles being paid; the Mighty flag from the previous roll applies
		// to this payout.
		this.add = this.getProdThisTime()*times;
		// Floating text appears only for animated cycles and only while the buildings or upgrades
		// menu is open; Mighty payouts use a larger font.
		if(this.cd > 0.5f*IdleReward.GetBoost()){
			if(MenuControl.s.curState == C.MenuStates.Buildings || MenuControl.s.curState == C.MenuStates.Upgrades){
                x = (UnityEngine.Random.value - 0.5f) * C.XRANGE;
                y = C.YPOS + ((UnityEngine.Random.value - 0.5f) * C.YRANGE);
                fontSize = this.isMighty ? 64 : 42;
                FloatTxt.s.Init(this.add, x, y, Constants.C.myBlue, 0.5f, fontSize);
            }
		}
		
		Controller.addMatter(this.add);
		// The flags are re-rolled after paying, so they affect the next cycle, and add is
		// recomputed so the labels show that next payout.
		this.testMighty();
		this.testRapid();
		this.add = this.getProdThisTime();
		this.sliderText.text = Converter.Convert(this.add);
		this.perSecText.text = Converter.Convert(this.add / this.cd) + "/s";
		this.imageTF.localScale = new Vector3(1.1f, 1.1f, 1.1f);

	}
	
	public void resetEffects()
	{
		this.fillAreaImage.color = Constants.C.myOrange;
		this.isMighty = false;
		this.prodGO.GetComponent<Text>().color = new Color(1, 1, 1);
		this.bg.GetComponent<Image>().color = Constants.C.myPetrol;
		this.isRapid = false;
		this.time.GetComponent<Text>().color = new Color(1, 1, 1);
		this.fillAreaTF.sizeDelta = new Vector2(0f, 0f);
	}

	private void testMighty()
	{
		// Random.Range with ints returns 0 to 99, so a combined effect of 5 gives a 5% chance.
		if (UnityEngine.Random.Range(0, 100) < Controller.upgrades[C.U.ColCrit].effect + Controller.artifacts[C.A.ColCrit].effect) {
			this.fillAreaImage.color = Constants.C.myBlue;
			this.isMighty = true;
			this.prodGO.GetComponent<Text>().color = new Color(0f, 1f, 0f);
		} else {
			this.fillAreaImage.color = Constants.C.myOrange;
			this.isMighty = false;
			this.prodGO.GetComponent<Text>().color = new Color(1f, 1f, 1f);
		}
		
		this.prodGO.GetComponent<Text>().text = "Production: " + Converter.Convert(this.getProdThisTime() / this.owned);
	}

	private void testRapid()
	{
		if (UnityEngine.Random.Range(0, 100) < Controller.upgrades[C.U.TimeCrit].effect + Controller.artifacts[C.A.TimeCrit].effect) {
			this.bg.GetComponent<Image>().color = Constants.C.myBrightPetrol;
			this.isRapid = true;
			this.time.GetComponent<Text>().color = new Color(0f, 1f, 0f);
		} else {
			this.bg.GetComponent<Image>().color= Constants.C.myPetrol;
			this.isRapid = false;
			this.time.GetComponent<Text>().color = new Color(1f, 1f, 1f);
		}
		// cd must be rebuilt after the roll because the Rapid divisor lives inside recalcTime.
		this.recalcTime();
		this.time.GetComponent<Text>().text = "Time: " + this.getTime(this.cd);
	}

	public double getProd()
	{
		// Multiplies base prod by a square-root bonus for owned units (4 owned gives 1.3), the
		// percentage bonuses, AUTOPRODUPGRADE per upgrade level, the ability boost and 50% per
		// ultimatum level.
		return this.prod * (System.Math.Sqrt(this.owned)*0.15+1) * (1 + (Controller.upgrades[C.U.Prod].effect + Controller.artifacts[C.A.Prod].effect)/100) * System.Math.Pow(C.AUTOPRODUPGRADE, this.upgrades) * AbilityMenu.getProdBoost() * (1 + 0.5 * Player.ultimatumLvl);
	}

	public double getProdThisTime()
	{
		if (this.isMighty) {
			// A Mighty payout is at least double, plus the crit production bonuses as a
			// percentage.
			return this.getProd() * this.owned * (2+(Controller.upgrades[C.U.ColCritProd].effect + Controller.artifacts[C.A.ColCritProd].effect)/100);
		}
		return this.getProd() * this.owned;
	}

	public double getCost(int theoOwned)
	{
		// Price of the unit bought after theoOwned further ones: linear and exponential growth in
		// the total count, with the exponent base rising per tier, divided by the cost bonuses;
		// tier 0 with one owned costs 10*1.0275*1.0675, about 10.97.
		return (this.origCost * (LINCOSTINCFAC * (owned+theoOwned) + 1) * System.Math.Pow(EXPCOSTINCFAC + QUADCOSTTIERLVLFAC*id, (this.owned + theoOwned)))/(1 + (Controller.artifacts[C.A.Cost].effect + Controller.upgrades[C.U.Cost].effect)/100);
	}

	public void recalcTime()
	{
		double prev = this.cd;
		// Each upgrade level lengthens the base cycle by half of origCD, so origCD 2 with one
		// upgrade gives 3 before the speed bonuses and ability boost shorten it.
		this.cd = this.origCD *  (1f + 0.5f * this.upgrades)/(1 + (Controller.upgrades[C.U.Speed].effect + Controller.artifacts[C.A.Speed].effect)/100) / AbilityMenu.getSpeedBoost();
		if (this.isRapid) {
			this.cd = this.cd / (2 + (Controller.upgrades[C.U.TimeCritProd].effect + Controller.artifacts[C.A.TimeCritProd].effect)/100d);
		}
		// curCD is scaled by the same ratio so the cycle keeps its progress fraction, then capped
		// at a full cycle.
		this.curCD = this.curCD * (this.cd / prev);
		if (this.curCD > this.cd) {
			this.curCD = this.cd;
		}
	}

	public void updateTxt()
	{
		if (this.id <= Controller.highestBought + 1)
		{
			this.show();
		} else
		{
			this.hide();
		}
	}

	public double calcCost()
	{
		double cost = this.getCost(0);
		if (IngameMenu.buyOption == C.BuyOption.Ten) {
			for (int i = 1; i < 10; i++) {
				cost += this.getCost(i);
			}
		} else if (IngameMenu.buyOption == C.BuyOption.Hundred) {
			for (int i = 1; i < 100; i++) {
				cost += this.getCost(i);
			}
		} else if (IngameMenu.buyOption == C.BuyOption.Max) {
			
			// Max counts the first unit plus each further one affordable with what remains, e.g.
			// matter 25 and prices 10, 10.97 and about 12 give "Buy 2" and a total of 20.97.
			double matter = Player.matter - this.getCost(0);
			int buyable = 1;
			for (int i = 0; i < int.MaxValue; i++) {
				double currCost = this.getCost(buyable);
				if (matter >= currCost) {
					matter -= currCost;
					cost += currCost;
					buyable++;
				} else {
					break;
				}
			}
			this.costInfo.GetComponent<Text>().text = "Buy " + buyable;
		}
		return cost;
	}

	private void show()
	{
		this.recalcTime();
		this.nameGO.GetComponent<Text>().text = this.name + ":  " + this.owned;
		// Divides by 1 for an unowned tier, to avoid dividing by zero.
		this.prodGO.GetComponent<Text>().text = "Production: " + Converter.Convert(this.getProdThisTime() / Math.Max(this.owned, 1));
		this.time.GetComponent<Text>().text = "Time: " + this.getTime(this.cd);
		double prod = this.getProdThisTime();
		this.sliderText.text = Converter.Convert(prod); 
		this.perSecText.text = Converter.Convert(prod / this.cd) + "/s";
		this.cost.GetComponentInChildren<Text>().text = Converter.Convert(this.calcCost());
		this.info.GetComponent<Button>().interactable = true;
		this.perSec.GetComponent<Image>().color = new Color(1,1,1,1);
		// The buy button turns green when the next unit lands on an upgrade point.
		if(C.upgradePointList.Contains(this.owned +1)){
			this.cost.GetComponent<Image>().color = Color.green;
		}else{
			this.cost.GetComponent<Image>().color = Color.white;
		}
		// The level slider shows progress from the last reached goal to the next, e.g. owned 30
		// between goals 25 and 50 fills 20%.
		this.GO.transform.Find("LvlSlider").transform.Find("Foreground").GetComponent<RectTransform>().sizeDelta = new Vector2((float)(this.owned - Controller.findExistingGoal(this.owned)) / (Controller.findNextGoal(this.owned) - Controller.findExistingGoal(this.owned)) * C.LVLSLIDERW, C.LVLSLIDERH);
		// Restores the Mighty and Rapid colours for flags set earlier, such as by load.
		if(this.isMighty){
			this.fillAreaImage.color = Constants.C.myBlue;
			this.prodGO.GetComponent<Text>().color = new Color(0f, 1f, 0f);
		}
		if(this.isRapid){
			this.bg.GetComponent<Image>().color = Constants.C.myBrightPetrol;
			this.time.GetComponent<Text>().color = new Color(0f, 1f, 0f);
		}
	}
	
	private void hide(){
		this.GO.SetActive(false);
	}
	
	/// <summary>
	/// Days, hours and minutes are dropped when zero and seconds keep two decimals: 3725.456 gives
	/// "1h 2m 5.46s".
	/// </summary>
	private string getTime(double secs){
		int d = ((int)secs) / 86400;
		int h = ((int)secs - 86400 * d) / 3600;
		int m = ((int)secs - 86400 * d - 3600 * h) / 60;
		double s = System.Math.Round((secs - 86400 * d - 3600 * h - 60 * m) * 100.0) / 100.0;
		
		string timeString = string.Empty;
		if (d > 0) {
			timeString = timeString + d + "d ";
		}
		if (h > 0) {
			timeString = timeString + h + "h ";
		}
		if (m > 0) {
			timeString = timeString + m + "m ";
		}
		timeString = timeString + s + "s";
		return timeString;
	}
	
	public void BuyBuildingBt(int i){
		if(IngameMenu.buyOption == C.BuyOption.One){
			Controller.buildings[i].buy(i, 1);
		}else if(IngameMenu.buyOption == C.BuyOption.Ten){
			Controller.buildings[i].buy(i, 10);
		}else if(IngameMenu.buyOption == C.BuyOption.Hundred){
			Controller.buildings[i].buy(i, 100);
		}else{
			Controller.buildings[i].buy(i, int.MaxValue);
		}
	}
	
	public void buy(int i, int amount){
		int upPoints = 0;
		int bulks = 0;//bulk matter
		
		//normal buying
		while(amount > 0){
			amount--;
			double cost = getCost(0);
			
			if(Player.matter >= cost){
				bulks++;
				Player.matter -= cost;
				//Lucky Cat
				if(UnityEngine.Random.Range(0, 100) < Controller.artifacts[C.A.Gift].effect){
					Player.matter += cost;
				}
				
				upPoints = increaseOwned(upPoints);
			}else{
				break;
			}
		}
		
		// Each paid unit gets one Dual roll for a free extra unit; free units do not roll again.
		while(bulks > 0){
			bulks--;
			//Bulk Dispenser
			if(UnityEngine.Random.Range(0, 100) < Controller.artifacts[C.A.Dual].effect){
				upPoints = increaseOwned(upPoints);
			}
		}
		
		if(upPoints > 0){
			IngameMenu.s.changeUpgradePoints(upPoints);
		}
		
		// When i is above the recorded highest tier, the next tier is revealed and set as tap
		// target, or at the last tier the fade overlay is switched off; the tier's achievement is
		// reported if Play Games is signed in.
		if(i > Controller.highestBought){
			Controller.highestBought = i;
			
			if(C.BUILDINGS > (i + 1)){
				Controller.buildings[i+1].GO.SetActive(true);
				GameObject.Find("BuildingsContainer").GetComponent<ScrollRect>().verticalNormalizedPosition = 0;
				if(i < C.BUILDINGS){
					GameObject.Find("TapTarget").GetComponent<Image>().sprite = Controller.s.colliders[i+1];
				}
				
				Controller.buildings[i+1].image.GetComponent<Image>().color = Color.white;
				Controller.buildings[i+1].show();							
			}else{
				GameObject.Find("BlackFade").SetActive(false);
			}

			if(C.BUILDINGS > i){
				if(GooglePlayGames.PlayGamesPlatform.Instance.IsAuthenticated()){
					Social.ReportProgress(HomeMenu.achievements[i], 100d, success => {});
				}
			}
		}
		this.checkBuyable();
		this.show();
	}
	
	/// <summary>
	/// Returns ups plus one when the new count earns an upgrade-manager point; counts in
	/// upgradePointList also add an upgrade level, which lengthens cd via recalcTime.
	/// </summary>
	private int increaseOwned(int ups){
		this.owned++;
		
		if(Controller.checkUpgradePoint(this.owned)){//Upgrade mangaer
			ups++;
		}
		if(C.upgradePointList.Contains(this.owned)){
			this.upgrades++;
			this.recalcTime();
		}
		return ups;
	}
	
}
