using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using Assets.Scripts.Car;
using UnityStandardAssets.Utility;

/// <summary>
/// Runs one race scene: it spawns the player car, links the scene's AI cars, decides when the race
/// ends and fills the HUD, minimap and result window.
/// </summary>
public class SceneControl : MonoBehaviour
{
    internal GameAPI gameApi;
    /// <summary>
    /// MinimMap container for race game.
    /// It is used for marker the positions of all racers.
    /// </summary>
    public GameObject miniMap;
    /// <summary>
    /// Start logo object.
    /// </summary>
    public GameObject startSignal;
    /// <summary>
    /// Race name for submit score.
    /// </summary>
    internal string gameName = "Heat sand race";
    /// <summary>
    /// Start level name.
    /// It is identical tag for all loaded levels.
    /// </summary>
    internal string levelName = "World";
    /// <summary>
    /// Start position for player car.
    /// </summary>
    public Vector3 playerCarPosition;
    /// <summary>
    /// Start rotation for player car.
    /// </summary>
    public Vector3 playerCarRotation;
    /// <summary>
    /// List of ai cars.
    /// </summary>
    public GameObject[] aiCars;
    /// <summary>
    /// Conferment location for race (1 to 6).
    /// </summary>
    public int currentLocation = 1;
    /// <summary>
    /// Car car object.
    /// </summary>
    private GameObject playerCar;
    private CarInterAction playerCarAction;
    private Camera mainCamera;
    /// <summary>
    /// Conferments of race type
    /// huntMode = true -> Battle race game
    /// huntMode = false -> Circuit race game
    /// </summary>
    private bool huntMode;
    /// <summary>
    /// Laps of the race.
    /// Less than 2 means a battle race.
    /// </summary>
    public int lapCount = 3;
    /// <summary>
    /// Player car marker on minimap.
    /// </summary>
    private GameObject playerMarker;
    /// <summary>
    /// Cars marker array on minimap.
    /// </summary>
    private GameObject[] markerArray;
    /// <summary>
    /// Race conference of game.
    /// It is true untill one ai car or player car is active.
    /// </summary>
    private bool gameState = true;
    /// <summary>
    /// Track path on current location.
    /// </summary>
    private WaypointCircuit path;
    /// <summary>
    /// Racer's position on race.
    /// </summary>
    private int currentPos = 1;
    /// <summary>
    /// Racer's lap on race.
    /// </summary>
    private int currentLap = 1;
    /// <summary>
    /// Game menu gui.
    /// </summary>
    private GameMenu gameMenu;
    /// <summary>
    /// Leader Board gui.
    /// </summary>
    private WinSubmit winSubmit;
    /// <summary>
    /// Win and Fail info Win.
    /// </summary>
    private WinInfo winInfo;
    /// <summary>
    /// Sound control for game music.
    /// </summary>
    private AudioSource musicGround;

    /// <summary>
    /// Components are added here so that Start and SetLocation can already use gameMenu and
    /// gameApi.
    /// </summary>
    private void Awake()
    {
        //Main object for gameApi
        gameApi = gameObject.AddComponent<GameAPI>();
        //Game Menu Gui
        gameMenu = gameObject.AddComponent<GameMenu>();
        // Each button plays the click sound before running its action.
        gameMenu.bExit.onClick.AddListener(() => { gameApi.PlaySound("Music/Click"); ExitGame(); });
        gameMenu.bPause.onClick.AddListener(() => { gameApi.PlaySound("Music/Click"); PauseGame(); });
        gameMenu.bRespawn.onClick.AddListener(() => { gameApi.PlaySound("Music/Click"); RespawnPlayer(); });
        gameMenu.bCam.onClick.AddListener(() => { gameApi.PlaySound("Music/Click"); ChCam(); });
        gameMenu.bMusic.onClick.AddListener(() => { gameApi.PlaySound("Music/Click"); MusicGame(); });
        gameMenu.bSound.onClick.AddListener(() => { gameApi.PlaySound("Music/Click"); SoundGame(); });
        gameMenu.bFullScreen.onClick.AddListener(() => { gameApi.PlaySound("Music/Click"); FullScreen(); });
        gameMenu.bMoreGames.onClick.AddListener(() => { gameApi.PlaySound("Music/Click"); MoreGames(); });
    }

    private void Start()
    {
        // On mobile, an ad is shown on every third start of a race scene. Other platforms hide the
        // on-screen joystick instead.
        if (gameApi.gamePlatform == "Mobile")
        {
            // Example: stored 0 becomes 1 and is saved, 1 becomes 2, and 2 becomes 3, which shows
            // the ad and clears the counter instead of storing it.
            float tempStartCount = gameApi.DataGet("PlaceStartCount") + 1;
            if (tempStartCount >= 3)
            {
                gameApi.AdShow();
                gameApi.DataClear("PlaceStartCount");
            }
            else
            {
                gameApi.DataSet("PlaceStartCount", tempStartCount);
            }
        }
        else
        {
            gameMenu.mobileJoystick.SetActive(false);
        }
        // Needs gameMenu from Awake, because the minimap, markers and traffic light are parented
        // to or read from it.
        SetLocation(currentLocation);
        musicGround = GameObject.Find("MusicGround").GetComponent<AudioSource>();
        // Keeps the saved music setting: if music is off, the scene's music source is stopped.
        if (!gameApi.GetMusicState()) { musicGround.Stop(); }
    }

    //Instantiate game object on start point
    private void SetLocation(int place)
    {
        // Type of track: Circuit or Battle
        string trackType;
        // Any lapCount below 2, including 0 or negative values, turns the track into a battle.
        // huntMode is only ever set true here, never back to false.
        if(lapCount < 2) 
        { 
            huntMode = true;
            trackType = "BATTLE";
        }
        else
        {
            trackType = "RACE";
        }
        //Load path for current level
        path = GameObject.Find("PathP").GetComponent<WaypointCircuit>();
        //Instantiate level minimap and set him to menu
        GameObject tempMinimap = (GameObject)Instantiate(miniMap);
        // worldPositionStays false keeps the prefab's local layout under the minimap container.
        tempMinimap.transform.SetParent(gameMenu.miniMap.transform, false);
        //Load player car prefab and destroy ai component
        playerCar = Instantiate(Resources.Load("Cars/" + PlayerPrefs.GetString("currentCar")),
                                playerCarPosition, Quaternion.Euler(playerCarRotation)) as GameObject;
        // SeaCollider checks the "Player" and "AI" tags on a collider's root object.
        playerCar.tag = "Player";
        // Destroy takes effect at the end of the frame. CarUserControl is added alongside, so the
        // player car ends up with user control instead of AI control.
        Destroy(playerCar.GetComponent<CarAIControl>());
        playerCar.AddComponent<CarUserControl>();
        playerCarAction = playerCar.GetComponent<CarInterAction>();
        playerCarAction.carTracker.circuit = path;
        playerCar.GetComponent<CarInterAction>().SetLife(100);
        //Create array of minimap ai car marker
        markerArray = new GameObject[aiCars.Length];
        //Load ai cars prefabs and set him position
        //Load Ai cars markers for minimap and set angle
        for (int i = 0; i < aiCars.Length; i++)
        {
            CarInterAction aiCarAction = aiCars[i].GetComponent<CarInterAction>();
            CarAIControl tempCarAI = aiCars[i].GetComponent<CarAIControl>();
            //On this game mode they will be hunt for player
            aiCarAction.carTracker.circuit = path;
            // In battle mode every AI car chases the player car instead of just following the
            // path.
            if (huntMode) { tempCarAI.SetTarget(playerCar.transform); }
            //Ai car tag
            aiCars[i].tag = "AI";
            aiCars[i].GetComponent<CarInterAction>().SetLife(100);
            aiCarAction.carTracker.circuit = path;
            //MiniMap
            GameObject tempCarMarker = Instantiate(Resources.Load("Gui/CarMarker")) as GameObject;
            tempCarMarker.transform.SetParent(gameMenu.miniMap.transform, false);
            // markerArray[i] belongs to aiCars[i]. MoveGui relies on this index match.
            markerArray[i] = tempCarMarker;
        }
        //Set player on minimap
        playerMarker = Instantiate(Resources.Load("Gui/PlayerMarker")) as GameObject;
        playerMarker.transform.SetParent(gameMenu.miniMap.transform, false);
        //Camera component to FllowObj
        mainCamera = Camera.main;
        // The main camera follows the player car.
        mainCamera.GetComponent<CamControl>().SetCar(playerCar.transform);
        //Set traffic light instance
        gameMenu.trLight.SetActive(true);
        gameMenu.trLight.GetComponent<Animator>().Play(0);
        gameMenu.splashTrack.GetComponent<Text>().text = trackType;
    }

    //Calculate current lap allover distance of player car
    int CalcCurrentLap(float distance)
    {
        // The result works out to progressDistance / path.Length + 1, truncated. Example: track
        // length 1000 and distance 2500 give lap 3. Distance 3000 gives 4, which is past the last
        // of 3 laps.
        float fullRaceLen = path.Length * lapCount;
        float remainingLen = fullRaceLen - distance;
        return (int)(lapCount - remainingLen * lapCount / fullRaceLen + 1);
    }

    //Calculate carInterAction result race position
    int CalcPlayerPos()
    {
        // Starts from last place and moves up one place for every AI car the player is level with
        // or ahead of. Example: 5 AI cars with 3 of them behind gives position 6 - 3 = 3. A tie
        // counts in the player's favour.
        int carsCount = aiCars.Length + 1;
        CarInterAction tempCar;
        for (int i = 0; i < aiCars.Length; i++)
        {
            tempCar = aiCars[i].GetComponent<CarInterAction>();
            if (playerCarAction.carTracker.progressDistance >= tempCar.carTracker.progressDistance)
            {
                carsCount--;
            }
        }
        return carsCount;
    }

    private void Update()
    {
        // StateGame runs first so the HUD shows this frame's position and lap.
        StateGame();
        MoveGui();
    }

    //Conferment game state
    void StateGame()
    {
        // After a result window is created, gameState stays false, so addWinInfo runs only once
        // per race.
        if (!gameState) { return; }
        //AI end race controll
        int aiState = 0;
        foreach (GameObject car in aiCars)
        {
            CarInterAction tempCarAction = car.GetComponent<CarInterAction>();
            int tempLap = CalcCurrentLap(tempCarAction.carTracker.progressDistance);
            // An AI car is ended only when its computed lap equals lapCount + 1 exactly, and only
            // once, guarded by endRace. Battle races never end AI cars this way.
            if (!huntMode && tempLap == (lapCount + 1) && !tempCarAction.endRace)
            {
                tempCarAction.SetEndRace();
            }
            // aiState counts AI cars still active. When it reaches zero, the player wins with cash
            // × number of AI cars, in either mode.
            if (tempCarAction.state == true) { aiState++; }
        }
        //Score and cach for ai's game mode of player
        if (aiState == 0)
        {
            // Game state conferment
            gameState = false;
            // Player Finish race
            playerCar.GetComponent<CarInterAction>().SetEndRace();
            // Win info
            addWinInfo(playerCarAction.cash, playerCarAction.cash * aiCars.Length, true);
            return;
        }
        //Score and cach for circle's game mode of player
        if (!huntMode) 
        {
            // Calc current position and lap of player on race
            currentPos = CalcPlayerPos();
            currentLap = CalcCurrentLap(playerCarAction.carTracker.progressDistance);
            // If current lap is over mean of race is complite
            if (currentLap > lapCount)
            {
                gameState = false;
                playerCar.GetComponent<CarInterAction>().SetEndRace();
                switch(currentPos)
                {
                    case 1 :
                        // Reward is cash × (AI cars no longer active + 1) plus a place bonus.
                        // Example: 5 AI cars, 2 still active and 100 cash give 100 × 4 + 2000 =
                        // 2400.
                        addWinInfo(playerCarAction.cash, playerCarAction.cash * (aiCars.Length - aiState + 1) + 2000, true);
                        break;
                    case 2 :
                        addWinInfo(playerCarAction.cash, playerCarAction.cash * (aiCars.Length - aiState + 1) + 1000, true);
                        break;
                    case 3 :
                        addWinInfo(playerCarAction.cash, playerCarAction.cash * (aiCars.Length - aiState +1) + 500, true);
                        break;
                    // Finishing fourth or lower counts as a failed race.
                    default :
                        addWinInfo(0, 0, false);
                        break;
                }
                return;
            }
        }
        else
        {
            // Battle mode has no laps or places, so the HUD always shows 1.
            currentPos = 1;
            currentLap = 1;
        }
        // If the player car is no longer active, the race is lost.
        if (!playerCarAction.state) 
        { 
            gameState = false; 
            // Win info
            addWinInfo(0, 0, false);
        }
    }

    //Move gui pointers for race race position on speed pointer, race position on minimap
    void MoveGui()
    {
        float tempSpeed = playerCarAction.carController.CurrentSpeed;
        float maxSpeed = playerCarAction.carController.MaxSpeed;
        float tempSpeedStep = tempSpeed / maxSpeed;
        float speedStep;
        float healthMaxPos = 232;
        float healthStep = 0;
        int healthValue = playerCarAction.life;
        int carsCount = aiCars.Length + 1;
        int cash = playerCarAction.cash;

        //Pos pointer on speed meter
        gameMenu.posPointer.text = "Pos: " + currentPos + " / " + carsCount;
        //Speed pointer on speed meter
        speedStep = Mathf.Lerp(0, 180, tempSpeedStep);
        // Lerp clamps its factor to 0..1, so the needle turns clockwise from 0 to 180 degrees and
        // stops at 180 above MaxSpeed.
        gameMenu.speedPointer.transform.eulerAngles = new Vector3(0, 0, -speedStep);
        gameMenu.speedText.text = (int)tempSpeed + " km/h";
        //Helth pointer on speed meter
        healthStep = (healthValue * healthMaxPos) / 100 - healthMaxPos;
        // Offset runs from 0 at life 100 to -232 at life 0. Example: life 50 gives -116.
        gameMenu.healthPointer.transform.localPosition = new Vector2(healthStep, 0);
        //Lap
        int tCurLap = currentLap;
        // After finishing, currentLap is lapCount + 1, so the display is capped at the last lap.
        if (currentLap > lapCount) { tCurLap = lapCount; }
        gameMenu.lapPointer.text = "Lap: " + tCurLap + " / " + lapCount;
        //Cash
        gameMenu.cashPointer.text = "Cash: " + cash;
        //Markers on minimap
        float scaleMiniMap = 3.7f;
        float deviateMiniMap = 64;
        //Ai markers
        for (int i = 0; i < aiCars.Length; i++)
        {
            // Example: world x 37 maps to 37 / 3.7 + 64 = 74 on the minimap. World z maps to the
            // marker's y.
            float tempCarPosX = aiCars[i].transform.position.x / scaleMiniMap + deviateMiniMap;
            float tempCarPosZ = aiCars[i].transform.position.z / scaleMiniMap + deviateMiniMap;
            markerArray[i].transform.localPosition = new Vector2(tempCarPosX, tempCarPosZ);
        }
        //Player marker
        playerMarker.transform.localPosition =
        new Vector2(playerCar.transform.position.x / scaleMiniMap + deviateMiniMap, playerCar.transform.position.z / scaleMiniMap + deviateMiniMap);
    }

    /// <summary>
    /// Public so StartRace can call it. It hides the start visuals and releases every car at once.
    /// </summary>
    public void StartRace()
    {
        print("Start Race");
        gameMenu.trLight.SetActive(false);
        gameMenu.splashTrack.SetActive(false); 
        foreach (GameObject car in aiCars) { car.GetComponent<CarInterAction>().SetStartRace(); }
        playerCar.GetComponent<CarInterAction>().SetStartRace();
    }

    public void StartSignal()
    {
        Instantiate(startSignal);
    }

    private void PauseGame()
    {
        // Only an exact timeScale of 0 counts as paused. Any other value is treated as running and
        // gets paused.
        if (Time.timeScale == 0)
        {
            Time.timeScale = 1;
            AudioListener.pause = false;
        }
        else
        {
            Time.timeScale = 0;
            AudioListener.pause = true;
        }
    }

    private void RestartGame()
    {
        print("Restart Game");
        print(levelName + currentLocation);
        // Scene names are levelName plus the location number, for example "World3".
        Application.LoadLevel(levelName + currentLocation);
    }

    private void ExitGame()
    {
        Application.LoadLevel("MainMenu");
    }

    private void NextGame()
    {
        // The next track never goes past 6, so on location 6 this reloads location 6.
        if (currentLocation < 6)
        { PlayerPrefs.SetInt("currentTrack", currentLocation + 1); }
        else
        { PlayerPrefs.SetInt("currentTrack", 6); }
        currentLocation = PlayerPrefs.GetInt("currentTrack");
        Application.LoadLevel(levelName + currentLocation);
    }

    private void RespawnPlayer()
    {
        playerCar.GetComponent<CarInterAction>().Respawn();
    }

    private void ChCam()
    {
        mainCamera.GetComponent<CamControl>().ExchangePosCamera();
    }

    private void SoundGame()
    {
        // This uses the same flag as PauseGame, so toggling sound also changes the audio side of
        // pause.
        if (AudioListener.pause) { AudioListener.pause = false; }
        else { AudioListener.pause = true; }
    }

    private void MusicGame()
    {
        if (gameApi.GetMusicState())
        {
            gameApi.SetMusicState(false);
            musicGround.Stop(); 
        }
        else
        {
            gameApi.SetMusicState(true);
            musicGround.Play();
        }
    }

    private void FullScreen()
    {
        Screen.fullScreen = !Screen.fullScreen;
    }

    private void MoreGames()
    {
        gameApi.GoToHomeSite();
    }

    /// <summary>
    /// Adds a new WinInfo window on every call. A failed race leaves the stored cash, score and
    /// track unchanged and disables Next and Submit.
    /// </summary>
    private void addWinInfo(int cash, int raceScore, bool state)
    {
        winInfo = gameObject.AddComponent<WinInfo>();
        if(!state)
        { 
            winInfo.bSubmit.interactable = false;
            winInfo.bNext.interactable = false;
            winInfo.title.text = "Race failed !";   
        }
        else
        {
            // Stored cash is capped at 10000. Example: 9500 + 800 stores 10000. Score has no cap.
            if ((PlayerPrefs.GetInt("cash") + cash) < 10000)
            {
                PlayerPrefs.SetInt("cash", (PlayerPrefs.GetInt("cash") + cash));
            }
            else
            {
                PlayerPrefs.SetInt("cash", 10000);
            }
            PlayerPrefs.SetInt("score", (PlayerPrefs.GetInt("score") + raceScore));
            winInfo.title.text = "Race complete !";
            int track = currentLocation + 1;
            // Only raises the unlocked track, and never beyond 6.
            if (track > PlayerPrefs.GetInt("track") && track <= 6)
            {
                PlayerPrefs.SetInt("track", track);
            }
        }
        // Shows the stored totals, so a failed race still shows the earlier cash and score.
        winInfo.cash.text = PlayerPrefs.GetInt("cash").ToString();
        winInfo.raceScore.text = raceScore.ToString();
        winInfo.totalScore.text = PlayerPrefs.GetInt("score").ToString();
        winInfo.bRaceExit.onClick.AddListener(() => { gameApi.PlaySound("Music/Click"); ExitGame(); });
        winInfo.bNext.onClick.AddListener(() => { gameApi.PlaySound("Music/Click"); NextGame(); });
        winInfo.bSubmit.onClick.AddListener(() => { gameApi.PlaySound("Music/Click"); SubmitScore(); });
        winInfo.bRestart.onClick.AddListener(() => { gameApi.PlaySound("Music/Click"); RestartGame(); });
    }

    private void addWinSubmit()
    {
        winSubmit = gameObject.AddComponent<WinSubmit>();
        winSubmit.submitScore.text = PlayerPrefs.GetInt("score").ToString();
        winSubmit.bSubmitOk.onClick.AddListener(() => { gameApi.PlaySound("Music/Click"); SubmitScoreToSite(); });
    }

    private void SubmitScoreToSite()
    {
        // Empty, a single space and the placeholder text are not sent.
        if (winSubmit.submitName.text != string.Empty &&
            winSubmit.submitName.text != " " &&
            winSubmit.submitName.text != "Enter Your Name ...")
        {
            string submitStr = "http://highscores.racegames.example/hiscores.php";
            WWWForm form = new WWWForm();
            form.AddField("sendGame", gameName);
            form.AddField("sendName", winSubmit.submitName.text);
            // The score text was written from the stored integer score in addWinSubmit.
            form.AddField("sendScores", int.Parse(winSubmit.submitScore.text));
            form.AddField("myState", "write");
            WWW request = new WWW(submitStr, form);
            StartCoroutine(WaitForRequest(request));
        }
        // The submit window closes whether or not a request was sent.
        Destroy(winSubmit);
    }

    private System.Collections.IEnumerator WaitForRequest(WWW request)
    {
        // Yielding a WWW resumes this coroutine once the request has completed. The outcome is
        // only logged.
        yield return request;
        if (request.error == null)
        {
            print("Scores Sended!!!");
        }
        else
        {
            print("Error connection! " + request.error);
        }
    }

    private void SubmitScore()
    {   
        addWinSubmit();
    }

    private void OnGUI()
    {
        Event ev = Event.current;
        // Hotkeys are ignored while the name field has focus, so typing a name does not respawn
        // the car or switch the view. A destroyed winSubmit tests as false.
        if (ev.isKey && !(winSubmit && winSubmit.submitName.isFocused))
        {
            if (ev.character == 'r' || ev.character == 'R') { playerCar.GetComponent<CarInterAction>().Respawn(); }
            if (ev.character == 'c' || ev.character == 'C') { mainCamera.GetComponent<CamControl>().ExchangePosCamera(); }
            if (ev.character == 'f' || ev.character == 'F') { Screen.fullScreen = !Screen.fullScreen; }
        }
    }
}
