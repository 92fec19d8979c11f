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
        winInfo = Instantiate(Resources.Load("Gui/WinInfo"),
                  new Vector3(50, -70, 0), Quaternion.identity) as GameObject;
        winInfo.transform.SetParent(GameObject.Find("GameMenu(Clone)").transform, false);
        title = (Text)winInfo.transform.Find("Title").Find("TitleText").GetComponent<Text>();
        cash = (Text)winInfo.transform.Find("CashText").GetComponent<Text>();
        raceScore = (Text)winInfo.transform.Find("RaceScoreText").GetComponent<Text>();
        totalScore = (Text)winInfo.transform.Find("TotalScoreText").GetComponent<Text>();
        bRaceExit = (Button)winInfo.transform.Find("BRaceExit").GetComponent<Button>();
        bNext = (Button)winInfo.transform.Find("BNext").GetComponent<Button>();
        bSubmit = (Button)winInfo.transform.Find("BSubmit").GetComponent<Button>();
        bRestart = (Button)winInfo.transform.Find("BRestart").GetComponent<Button>();
    }

    //Destroy main container
    void OnDestroy()
    {
        Destroy(winInfo);
    }
}
