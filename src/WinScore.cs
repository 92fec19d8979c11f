/*
 * Shows the high score window in the main menu. In Awake it posts a read request for this game's
 * scores and fills two text columns when the reply arrives. bAllScores opens the full score page
 * in the browser, and bOk closes the window. It needs a MainMenuControl component on the same
 * GameObject, for the Content parent, the game name and the click sound.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class WinScore : MonoBehaviour
{
    public Button bOk, bAllScores;

    private GameObject win;
    private string gameName;
    private Text tPlayerName, tPlayerScore;
     
    //Instantiate Score win
    void Awake()
    {
        win = Instantiate(Resources.Load("Gui/WinScore"),
              new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
        win.transform.SetParent(gameObject.GetComponent<MainMenuControl>().Content, false);
        bOk = win.transform.Find("bOk").GetComponent<Button>();
        bOk.onClick.AddListener(() => { SoundClick(); Destroy(this); });
        bAllScores = win.transform.Find("bAllScores").GetComponent<Button>();
        bAllScores.onClick.AddListener(GetAllScores);
        tPlayerName = win.transform.Find("PlayerName").GetComponent<Text>();
        tPlayerScore = win.transform.Find("PlayerScore").GetComponent<Text>();
        // The game name is read before the request so that the form asks for this game's table.
        gameName = gameObject.GetComponent<MainMenuControl>().gameName;
        // HighScores !!!
        string getStr = "http://highscores.racegames.example/hiscores.php";
        WWWForm form = new WWWForm();
        form.AddField("sendGame", gameName);
        form.AddField("myState", "read");
        
        WWW request = new WWW(getStr, form);
        // The coroutine runs on this component, so closing the window before the reply arrives
        // stops it.
        StartCoroutine(WaitForRequest(request));
    }

    /// <summary>
    /// After the reply arrives, the body is parsed only on success; on error, the message is just
    /// printed.
    /// </summary>
    private IEnumerator WaitForRequest(WWW request)
    {
        yield return request;
        if (request.error == null)
        {
            printScores(request.text);
        }
        else
        {
            print("Error connection! " + request.error);
        }
    }

    /// <summary>
    /// Builds the name and score columns from reply lines of the form "name ... score".
    /// </summary>
    private void printScores(string rData)
    {
        string tName = string.Empty;
        string tScore = string.Empty;
        // Split rData to string lines
        string[] tArray = rData.Split('\n');
        string[] tLine;
        // If count lines of data bigger of 10... make 10 gui score lines
        int scoreCount = tArray.Length;
        // Only the first 10 lines are read. A line without the separator is skipped, but it still
        // counts toward the 10.
        if (scoreCount > 10) { scoreCount = 10; }
        // Get Player name and Score to strings
        for (int i = 0; i < scoreCount; i++) 
        {
            tLine = tArray[i].Split(new string[] { " ... " }, System.StringSplitOptions.None);
            if (tLine.Length > 1)
            {
                // Parts after the second one are ignored. For example, "Ann ... 500\nBob ... 300"
                // gives the names "Ann\nBob\n" and the scores "500\n300\n".
                tName += tLine[0] + '\n';
                tScore += tLine[1] + '\n';
            }
        }
        // Print Player name and Score to the Gui text
        tPlayerName.text = tName;
        tPlayerScore.text = tScore;
    }

    private void GetAllScores()
    {
        // The page request asks for the HTML view of the same game's scores. The click sound plays
        // here because bAllScores has no sound of its own in its listener.
        gameObject.GetComponent<MainMenuControl>().gameApi.GoToSite("highscores.racegames.example/hiscores.php?sendGame=" + gameName + "&myState=readHtml");
        SoundClick();
        // Closing the window after leaving for the site also removes it through OnDestroy.
        Destroy(this);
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
