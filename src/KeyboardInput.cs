using UnityEngine;
using Constants;

public class KeyboardInput : MonoBehaviour
{

    // Update is called once per frame
    void Update()
    {
        // Escape from any other screen goes back to Buildings; on Buildings it does nothing.
        if (MenuControl.s.curState != C.MenuStates.Buildings && Input.GetKeyDown(KeyCode.Escape))
        {
            MenuControl.s.buildingBtClick();
        }
    }
}
