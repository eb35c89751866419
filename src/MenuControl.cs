/*
 * Switches screens by moving every menu far off to the right, then placing the chosen one at its
 * local origin. curState records the screen shown and is read elsewhere, for example by
 * IngameMenu, to decide what to update. The button handlers change the screen, reset every bottom
 * bar icon to its plain sprite and then mark the pressed one.
 */
using UnityEngine;
using Constants;
using UnityEngine.UI;

public class MenuControl : MonoBehaviour
{

    public static MenuControl s;

    public C.MenuStates curState;
    public GameObject ingameMenu;
    public GameObject homeMenu;
    public GameObject prestigeMenu;
    public GameObject shopMenu;
    public GameObject abilityMenu;
    public GameObject updateMenu;
	public GameObject promoMenu;
    public GameObject buildingsPanel;
    public GameObject upgradesPanel;
    public GameObject bottomPanel;
    public GameObject namePanel;
    public GameObject offerPanel;
    public Button buildingsBt;
    public Button upgradesBt;
    public Button prestigeBt;
    public Button abilitiesBt;
    public Button shopBt;
    public Sprite colliders, upgrades, prestige, abilities, shop;
    public Sprite collidersClicked, upgradesClicked, prestigeClicked, abilitiesClicked, shopClicked;

    void Awake()
    {
        // Stores this component as the shared instance.
        s = this.GetComponent<MenuControl>();
    }

    void translateMenuOffscreen()
    {
        Vector2 vec = new Vector2(0, 0);
        // Each menu sits at its own x, a multiple of 3000, so no two overlap while hidden.
        vec.x = 3000;
        vec.y = 2000;
        ingameMenu.transform.position = vec;
        // Translate adds to the panels' current positions, so they move only in x and return when
        // ChangeMenu sets their local x to 0.
        buildingsPanel.transform.Translate(new Vector3(vec.x, 0, 0));
        upgradesPanel.transform.Translate(new Vector3(vec.x, 0, 0));
        vec.x = 3000 * 2;
        homeMenu.transform.position = vec;
        vec.x = 3000 * 3;
        prestigeMenu.transform.position = vec;
        vec.x = 3000 * 4;
        shopMenu.transform.position = vec;
        vec.x = 3000 * 6;
        abilityMenu.transform.position = vec;
        vec.x = 3000 * 7;
		updateMenu.transform.position = vec;
		vec.x = 3000 * 8;
		promoMenu.transform.position = vec;
		vec.x = 3000 * 9;
		// The bottom bar alone is parked at y 0, while the menus use y 2000.
		bottomPanel.transform.position = new Vector3(vec.x,0,0);
        // Name and offer panels are closed through their animators whenever the screen changes.
        if (namePanel.GetComponent<Animator>().GetBool("active"))
            namePanel.GetComponent<Animator>().SetBool("active", false);
        if (offerPanel.GetComponent<Animator>().GetBool("active"))
            offerPanel.GetComponent<Animator>().SetBool("active", false);

    }
    /// <summary>
    /// Sets curState first, hides everything, then brings back only what the new state needs.
    /// </summary>
    public void ChangeMenu(C.MenuStates newState)
    {
        // The bottom bar returns at y -960 for Buildings, Upgrades, Prestige, Shop and Abilities;
        // Options, Update and Promo leave it hidden.
        float bottomBarY = -960;
        curState = newState;
        translateMenuOffscreen();
        switch (curState)
        {
            case C.MenuStates.Buildings:
                ingameMenu.transform.localPosition = new Vector3(0, 0, 0);
                // Only x returns to 0, so the panel keeps its own y. The other in-game panel keeps
                // the offset added by translateMenuOffscreen.
                buildingsPanel.transform.localPosition = new Vector2(0, buildingsPanel.transform.localPosition.y);
                bottomPanel.transform.localPosition = new Vector3(0, bottomBarY, 0);
                break;
            case C.MenuStates.Upgrades:
                ingameMenu.transform.localPosition = new Vector3(0, 0, 0);
                upgradesPanel.transform.localPosition = new Vector2(0, upgradesPanel.transform.localPosition.y);
                bottomPanel.transform.localPosition = new Vector3(0, bottomBarY, 0);
                break;

            case C.MenuStates.Options:
                homeMenu.transform.localPosition = new Vector3(0, 0, 0);
                break;
            case C.MenuStates.Prestige:
                prestigeMenu.transform.localPosition = new Vector3(0, 0, 0);
                bottomPanel.transform.localPosition = new Vector3(0, bottomBarY, 0);
                break;
            case C.MenuStates.Shop:
                shopMenu.transform.localPosition = new Vector3(0, 0, 0);
                bottomPanel.transform.localPosition = new Vector3(0, bottomBarY, 0);
                break;
            case C.MenuStates.Abilities:
                abilityMenu.transform.localPosition = new Vector3(0, 0, 0);
                bottomPanel.transform.localPosition = new Vector3(0, bottomBarY, 0);
                break;
            case C.MenuStates.Update:
                updateMenu.transform.localPosition = new Vector3(0, 0, 0);
                break;
			case C.MenuStates.Promo:
				promoMenu.transform.localPosition = new Vector3(0, 0, 0);
				break;
        }
    }
    public void clearBtns()
    {
        buildingsBt.image.sprite = colliders;
        upgradesBt.image.sprite = upgrades;
        prestigeBt.image.sprite = prestige;
        abilitiesBt.image.sprite = abilities;
        shopBt.image.sprite = shop;
    }
    public void optionsBtClick()
    {
        // Options does not call clearBtns, so the bottom bar icons keep their previous state.
        ChangeMenu(C.MenuStates.Options);
    }

    public void backBtClick()
    {
        // Back always returns to the Buildings screen and its highlighted icon.
        buildingBtClick();
    }

    public void prestigeBtClick()
    {
        ChangeMenu(C.MenuStates.Prestige);
        // All icons are reset before the pressed one is marked, so only one stays highlighted.
        clearBtns();
        prestigeBt.image.sprite = prestigeClicked;
    }

    public void shopBtClick()
    {
        ChangeMenu(C.MenuStates.Shop);
        clearBtns();
        shopBt.image.sprite = shopClicked;
    }

    public void abilityBtClick()
    {
        ChangeMenu(C.MenuStates.Abilities);
        clearBtns();
        abilitiesBt.image.sprite = abilitiesClicked;
    }

    public void upgradeBtClick()
    {
        ChangeMenu(C.MenuStates.Upgrades);
        clearBtns();
        upgradesBt.image.sprite = upgradesClicked;
    }

    public void buildingBtClick()
    {
        ChangeMenu(C.MenuStates.Buildings);
        clearBtns();
        buildingsBt.image.sprite = collidersClicked;
    }

}
