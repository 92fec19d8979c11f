/*
 * Shows the About window inside the main menu's Content area and closes it when OK is pressed. It
 * needs a MainMenuControl component on the same GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

public class WinAbout : MonoBehaviour
{
    public Button bOk;
    
    private GameObject win;
     
    //Instantiate About win
    void Awake()
    {
        win = Instantiate(Resources.Load("Gui/WinAbout"),
              new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
        win.transform.SetParent(gameObject.GetComponent<MainMenuControl>().Content, false);
        bOk = win.transform.Find("bOk").GetComponent<Button>();
        // OK destroys only this component, and OnDestroy then removes the window.
        bOk.onClick.AddListener(() => { SoundClick(); Destroy(this); });
    }

    private void SoundClick()
    {
        gameObject.GetComponent<MainMenuControl>().gameApi.PlaySound("Music/Click");
    }

    //Destroy main container
    void OnDestroy()
    {
        Destroy(win);
    }
}
