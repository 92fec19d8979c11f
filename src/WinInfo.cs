/*
 * Builds the race result panel under the in-game menu and exposes its texts and buttons for
 * SceneControl to fill in. The Find calls depend on the child names in the Gui/WinInfo prefab.
 */
using UnityEngine;
using UnityEngine.UI;

public class WinInfo : MonoBehaviour
{
    public Button bRaceExit, bNext, bSubmit, bRestart;
    public Text title, cash, raceScore, totalScore;

    private GameObject winInfo;

    //Instantiate Info
    void Awake()
    {
        // With SetParent(..., false), the (50, -70, 0) given here ends up as the panel's local
        // offset inside the menu.
        winInfo = Instantiate(Resources.Load("Gui/WinInfo"),
                  new Vector3(50, -70, 0), Quaternion.identity) as GameObject;
        winInfo.transform.SetParent(GameObject.Find("GameMenu(Clone)").transform, false);
        // Everything is looked up in Awake. SceneControl sets texts and listeners right after
        // AddComponent, and Unity runs Awake during that call.
        title = winInfo.transform.Find("Title").Find("TitleText").GetComponent<Text>();
        cash = winInfo.transform.Find("CashText").GetComponent<Text>();
        raceScore = winInfo.transform.Find("RaceScoreText").GetComponent<Text>();
        totalScore = winInfo.transform.Find("TotalScoreText").GetComponent<Text>();
        bRaceExit = winInfo.transform.Find("BRaceExit").GetComponent<Button>();
        bNext = winInfo.transform.Find("BNext").GetComponent<Button>();
        bSubmit = winInfo.transform.Find("BSubmit").GetComponent<Button>();
        bRestart = winInfo.transform.Find("BRestart").GetComponent<Button>();
    }

    //Destroy main container
    void OnDestroy()
    {
        // Removing the component takes the panel with it.
        Destroy(winInfo);
    }
}
