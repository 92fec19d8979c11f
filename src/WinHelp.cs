/*
 * Shows a two-page help window in the main menu: a page on how to play and a page of controls.
 * bNext switches between the pages and bOk closes the window. It needs a MainMenuControl component
 * on the same GameObject, for the Content parent and the click sound.
 */
using UnityEngine;
using UnityEngine.UI;

public class WinHelp : MonoBehaviour
{
    public Button bOk, bNext;

    private GameObject win;
    private int textCount = 1;
    private Text desk;
     
    //Instantiate Help win
    void Awake()
    {
        win = Instantiate(Resources.Load("Gui/WinHelp"),
              new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
        win.transform.SetParent(gameObject.GetComponent<MainMenuControl>().Content, false);
        desk = win.transform.Find("Desk").GetComponent<Text>();
        bOk = win.transform.Find("bOk").GetComponent<Button>();
        bOk.onClick.AddListener(() => { SoundClick(); Destroy(this); });
        bNext = win.transform.Find("bNext").GetComponent<Button>();
        bNext.onClick.AddListener(() => { SoundClick(); SetText(); });
        // The first call shows the how-to page and leaves textCount at 2, so the first bNext click
        // shows the controls.
        SetText();
    }

    /// <summary>
    /// Shows the page that textCount points to, then sets it to the other page. So 1 shows the
    /// how-to text and sets 2, and 2 shows the controls and sets 1.
    /// </summary>
    private void SetText()
    {
        string tHowTo = "\n\tChoose your car, track, and be the first at the finish. Overtake other cars and finish 1st!"
                        + "\n\tWin all races to move up the driving ranks and unlock better custom racing cars."
                        + "\n\t1 car is free and another 6 cars can be unlocked within the game."
                        + "\n" 
                        + "\n\tThe game features 6 tracks separated:"
                        + "\n- in circuit races (1,3,5 levels - round tracks with 5,6,7 laps)"
                        + "\n- battle races (2,4,6 levels - no rules, as fast as possible destroy other cars)."
                        + "\n" 
                        + "\n\tFind out yourself which tracks you like most!";
        string tControl = "\n\t\tHow to play:" 
                        + "\n" 
                        + "\n\tArrow Keys = Drive" + "\n\tSPACE = Brake"
                        + "\n\tC = Change view" + "\n\tR = Return to the track"
                        + "\n\tX = Exit of the game" + "\n\tF = Full screen"
                        + "\n\tESC =  Exit of the full screen";
        switch (textCount)
        {
            case 1:
                desk.text = tHowTo;
                textCount = 2;
                break;
            case 2:
                desk.text = tControl;
                textCount = 1;
                break;
            // Any other value falls back to the how-to page and starts the cycle over.
            default:
                desk.text = tHowTo;
                textCount = 2;
                break;
        }
    }

    private void SoundClick()
    {
        gameObject.GetComponent<MainMenuControl>().gameApi.PlaySound("Music/Click");
    }
    
    //Destroy main container
    void OnDestroy()
    {
        // Destroying this component, for example from bOk, also removes the spawned window.
        Destroy(win);
    }
}
