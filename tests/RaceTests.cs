/*
 * Tests that drive the race scenes through the base class helpers. Each test loads a World scene,
 * advances game time with Scenes.Wait or Scenes.Frame, and feeds keys through Host. It then reads
 * the on-screen texts, PlayerPrefs and the cars' CarInterAction components. Many tests set
 * progressDistance, cash or damage on a car directly and run one frame so the scene recomputes
 * place, lap and result. Tests run one at a time because they share the loaded scene and
 * PlayerPrefs.
 */
using System.Linq;
using Assets.Scripts.Car;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RaceTests : Play
{
    /// <summary>
    /// Looked up on every use because each test loads its own scene. Multiplying it by a lap count
    /// gives the progress a car needs to reach that lap.
    /// </summary>
    private static float LapLength => GameObject.Find("PathP").GetComponent<UnityStandardAssets.Utility.WaypointCircuit>().Length;

    /// <summary>
    /// Checks only what scene start sets up, with no waiting: the spawn point, three AI cars, the
    /// minimap filled with one marker per AI car plus the player marker, and the camera near the
    /// player.
    /// </summary>
    [Fact]
    public void SceneStartBuildsTheRace()
    {
        PlayerPrefs.SetString("currentCar", "Raider");
        // Stored before the load so that music is off from the start, which the MusicGround check
        // relies on.
        PlayerPrefs.SetInt("musicState", 0);
        Scenes.Load("World1");
        Assert.NotNull(GameObject.Find("GameMenu(Clone)"));
        Assert.Equal("Raider(Clone)", Player.name);
        Assert.True(Vector3.Distance(new Vector3(-120.5f, 0.41f, -1.1f), Player.transform.position) < 0.01f);
        Assert.Equal(3, Scenes.Shown().Count(o => o.tag == "AI"));
        Assert.Equal(new[] { "MiniMap1(Clone)", "CarMarker(Clone)", "CarMarker(Clone)", "CarMarker(Clone)", "PlayerMarker(Clone)" },
            Scenes.Find<Transform>("GameMenu(Clone)/MiniMap").Cast<Transform>().Select(t => t.name));
        Assert.True(Vector3.Distance(Camera.main.transform.position, Player.transform.position) < 10);
        Assert.Equal("RACE", Text("SplashTrack"));
        Assert.False(GameObject.Find("MusicGround").GetComponent<AudioSource>().isPlaying);
        Assert.True(Shown("MobileJoystick"));
        Scenes.Load("World2");
        Assert.Equal("BATTLE", Text("SplashTrack"));
    }

    [Fact]
    public void AdIsAskedForEveryThirdStartOnMobile()
    {
        PlayerPrefs.SetString("currentCar", "Raider");
        Scenes.Load("World1");
        Scenes.Load("World1");
        // After two loads the counter reads 2 and time runs normally.
        Assert.Equal((2f, 1f), (PlayerPrefs.GetFloat("PlaceStartCount"), Time.timeScale));
        Scenes.Load("World1");
        // The third load resets the counter to 0 and pauses time and audio; one frame later both
        // resume.
        Assert.Equal((0f, 0f, true), (PlayerPrefs.GetFloat("PlaceStartCount"), Time.timeScale, AudioListener.pause));
        Scenes.Frame();
        Assert.Equal((1f, false), (Time.timeScale, AudioListener.pause));
    }

    [Fact]
    public void NoCarMovesBeforeTheStartLight()
    {
        PlayerPrefs.SetString("currentCar", "Raider");
        Scenes.Load("World1");
        // The throttle is held from the moment of loading. At 1.5 s the speed is still 0, at 2.5 s
        // the start signal shows, and at 3.5 s every car moves. Race waits 3.5 s for this reason.
        Host.Hold(KeyCode.UpArrow, true);
        Scenes.Wait(1.5f);
        Assert.Equal(("0 km/h", false), (Text("SpeedText"), Shown("StartSignal(Clone)")));
        Scenes.Wait(1);
        Assert.True(Shown("StartSignal(Clone)"));
        Scenes.Wait(1);
        Assert.False(Shown("TrLight") || Shown("SplashTrack"));
        Assert.NotEqual("0 km/h", Text("SpeedText"));
        Assert.All(AiCars, car => Assert.True(Car(car).carController.CurrentSpeed > 0));
    }

    [Fact]
    public void DrivingSteeringBrakingRespawnAndCamera()
    {
        Race(1);
        Assert.Equal(("Pos: 1 / 4", "Lap: 1 / 5", "Cash: 0"), (Text("PosText"), Text("LapText"), Text("ScoreText")));
        Host.Hold(KeyCode.UpArrow, true);
        Scenes.Wait(2);
        // The number is the part before the space in the speed text. After 2 s of throttle it must
        // lie between 60 and 72.
        Assert.InRange(int.Parse(Text("SpeedText").Split(' ')[0]), 60, 72);
        Vector3 heading = Player.transform.forward;
        Host.Hold(KeyCode.RightArrow, true);
        Scenes.Wait(1);
        // A dot product below 0.9 means the heading turned by more than about 26 degrees.
        Assert.True(Vector3.Dot(heading, Player.transform.forward) < 0.9f);
        Host.Hold(KeyCode.Space, true);
        Scenes.Wait(1.5f);
        Assert.Equal("0 km/h", Text("SpeedText"));
        Host.Hold(KeyCode.Space, false);
        Host.Hold(KeyCode.RightArrow, false);
        Assert.All(AiCars, car => Assert.True(Car(car).carTracker.progressDistance > 0));
        Scenes.Wait(2);
        // The 'r' key puts the player back on the route point at its own progressDistance, within
        // 1 unit.
        Host.Press('r');
        Scenes.Frame();
        CarInterAction player = Car(Player);
        Assert.True(Vector3.Distance(player.carTracker.circuit.GetRoutePosition(player.carTracker.progressDistance), Player.transform.position) < 1);
        Vector3 view = Camera.main.transform.position - Player.transform.position;
        // The 'c' key changes the camera, so the camera's offset from the player moves by more
        // than 1 unit.
        Host.Press('c');
        Scenes.Frame();
        Assert.True(Vector3.Distance(view, Camera.main.transform.position - Player.transform.position) > 1);
    }

    [Fact]
    public void AiCarsHuntThePlayerInBattle()
    {
        Race(2);
        float before = Vector3.Distance(AiCars[2].transform.position, Player.transform.position);
        Scenes.Wait(0.5f);
        // In battle, the third AI car must close more than 3 units on the player within half a
        // second.
        Assert.True(Vector3.Distance(AiCars[2].transform.position, Player.transform.position) < before - 3);
    }

    [Fact]
    public void CircuitWonInThirdPlaceUnlocksTheNextTrack()
    {
        Race(1);
        Host.Hold(KeyCode.UpArrow, true);
        Host.Hold(KeyCode.RightArrow, true);
        Scenes.Wait(45);
        // Driving in a right-hand circle for 45 s finishes all five laps, and the player ends
        // third.
        Assert.Equal(("Race complete !", "Pos: 3 / 4", "Lap: 5 / 5"), (Text("TitleText"), Text("PosText"), Text("LapText")));
        Assert.Equal(2, PlayerPrefs.GetInt("track"));
        Assert.Equal(Car(Player).cash, PlayerPrefs.GetInt("cash"));
        // Third place adds 500 on top of the cash, matching the 510 case in the bonus test below.
        Assert.Equal(Car(Player).cash + 500, PlayerPrefs.GetInt("score"));
        Assert.True(Car(AiCars[0]).endRace && Car(AiCars[0]).carController.CurrentSpeed == 0);
    }

    // The lap is counted from the path's length, the place from the progress of every car.
    [Theory]
    [InlineData(0, 0, "Pos: 1 / 4", "Lap: 1 / 5")]
    [InlineData(1.5f, 2, "Pos: 3 / 4", "Lap: 2 / 5")]
    [InlineData(4.99f, 3, "Pos: 4 / 4", "Lap: 5 / 5")]
    public void LapAndPlaceSums(float laps, int aheadCount, string pos, string lap)
    {
        Race(1);
        Car(Player).carTracker.progressDistance = laps * LapLength;
        // Each listed AI car is put 1 unit ahead of the player. For example, laps 1.5 with two
        // cars ahead gives lap 2 (whole laps plus one) and place 3 (cars ahead plus one).
        for (int i = 0; i < aheadCount; i++) { Car(AiCars[i]).carTracker.progressDistance = laps * LapLength + 1; }
        // One frame lets the scene recompute both texts from the new progress values.
        Scenes.Frame();
        Assert.Equal((pos, lap), (Text("PosText"), Text("LapText")));
    }

    [Theory]
    [InlineData(0, "Race complete !", 2010)]
    [InlineData(1, "Race complete !", 1010)]
    [InlineData(2, "Race complete !", 510)]
    [InlineData(3, "Race failed !", 0)]
    public void PastTheLastLapTheBonusGoesByPlace(int aheadCount, string title, int score)
    {
        Race(1);
        Car(Player).cash = 10;
        // The player sits at exactly five laps, past the last lap, so the race ends. The score is
        // cash plus a place bonus: 10 + 2000 = 2010 for first, 1010 for second, 510 for third, and
        // 0 with "Race failed !" for last.
        Car(Player).carTracker.progressDistance = 5 * LapLength;
        for (int i = 0; i < aheadCount; i++) { Car(AiCars[i]).carTracker.progressDistance = 5 * LapLength + 1; }
        Scenes.Frame();
        Assert.Equal((title, score.ToString()), (Text("TitleText"), Text("RaceScoreText")));
        Assert.Equal(score, PlayerPrefs.GetInt("score"));
        // Next and Submit are enabled only when the score is above 0.
        Assert.Equal(score > 0, Scenes.Find<Button>("BNext").interactable && Scenes.Find<Button>("BSubmit").interactable);
    }

    [Fact]
    public void WinningCashIsCappedAndTheLastTrackStaysTheLast()
    {
        PlayerPrefs.SetInt("cash", 9990);
        PlayerPrefs.SetInt("track", 6);
        Race(6);
        Car(Player).cash = 20;
        foreach (GameObject car in AiCars) { Car(car).ApplyDamage(100); }
        Scenes.Frame();
        // The 9990 saved cash plus 20 won is held at 10000. The race score is 60, three times the
        // 20 cash, and the saved track stays 6.
        Assert.Equal(("Race complete !", "10000", "60"), (Text("TitleText"), Text("CashText"), Text("RaceScoreText")));
        Assert.Equal((10000, 6), (PlayerPrefs.GetInt("cash"), PlayerPrefs.GetInt("track")));
    }

    [Fact]
    public void BattleRammingEarnsCashAndDestroyedCarsEndTheRace()
    {
        Race(2);
        Host.Hold(KeyCode.UpArrow, true);
        Scenes.Wait(1.5f);
        GameObject target = AiCars[0];
        // With its AI off and velocity zeroed, the target stays 5 units ahead for the player to
        // hit.
        target.GetComponent<CarAIControl>().enabled = false;
        target.GetComponent<Rigidbody>().velocity = Vector3.zero;
        target.transform.position = Player.transform.position + Player.transform.forward * 5;
        Scenes.Wait(0.2f);
        int impact = Car(Player).cash;
        Assert.True(impact > 10);
        // The cash earned from the hit equals the life the target lost.
        Assert.Equal(100 - impact, Car(target).life);
        Assert.Equal("Cash: " + impact, Text("ScoreText"));
        foreach (GameObject car in AiCars) { Car(car).ApplyDamage(100); }
        Assert.False(Car(target).state);
        Scenes.Frame();
        // When every AI car is destroyed, the race score is three times the ramming cash.
        Assert.Equal(("Race complete !", (impact * 3).ToString()), (Text("TitleText"), Text("RaceScoreText")));

        // Reloading the battle checks the opposite case: losing the player's own car fails the
        // race.
        Race(2);
        Car(Player).ApplyDamage(100);
        Scenes.Frame();
        Assert.Equal("Race failed !", Text("TitleText"));
    }

    [Fact]
    public void ResultWindowLeadsOnRestartsOrExits()
    {
        Race(3);
        Car(Player).ApplyDamage(100);
        Scenes.Frame();
        Assert.Equal(("Race failed !", false, false), (Text("TitleText"), Scenes.Find<Button>("BNext").interactable, Scenes.Find<Button>("BSubmit").interactable));
        // Restart reloads the same track with the result hidden. After a win, Next loads the
        // following track and saves it as currentTrack.
        Click("BRestart");
        Assert.Equal("World3", Scenes.Level);
        Assert.False(Shown("TitleText"));
        Scenes.Wait(3.5f);
        foreach (GameObject car in AiCars) { Car(car).ApplyDamage(100); }
        Scenes.Frame();
        Click("BNext");
        Assert.Equal(("World4", 4), (Scenes.Level, PlayerPrefs.GetInt("currentTrack")));
        Scenes.Wait(3.5f);
        Car(Player).ApplyDamage(100);
        Scenes.Frame();
        Click("BRaceExit");
        Assert.Equal("MainMenu", Scenes.Level);
    }

    [Fact]
    public void SubmitSendsOnlyARealName()
    {
        int port = StartServer();
        Race(1);
        PlayerPrefs.SetInt("score", 1200);
        foreach (GameObject car in AiCars) { Car(car).ApplyDamage(100); }
        Scenes.Frame();
        // The name field reopens with its prompt each time. The prompt, an empty name and a blank
        // name are not sent, so the server's read reply holds only the one real name with score
        // 1200.
        foreach (string name in new[] { "Enter Your Name ...", "", " ", "Alice" })
        {
            Click("BSubmit");
            Assert.Equal("Enter Your Name ...", Scenes.Find<InputField>("SubmitNameText").text);
            Scenes.Find<InputField>("SubmitNameText").text = name;
            Click("BSubmitOk");
            Assert.False(Shown("SubmitNameText"));
        }
        Assert.Equal("Alice ... 1200", Post(port, "myState=read&sendGame=Heat+sand+race"));
    }

    [Fact]
    public void PanelButtonsAllClickAndDoTheirPart()
    {
        PlayerPrefs.SetInt("musicState", 1);
        Race(1);
        AudioSource click = Control.GetComponent<AudioSource>();
        foreach (string button in new[] { "BPause", "BSound", "BMusic", "BRespawn", "BCam", "BFullScreen", "BMoreGames", "BExit" })
        {
            click.Stop();
            // Scenes.Click is called without the frame the Click helper adds, so BExit's scene
            // change appears only after the frame further down.
            Scenes.Click(button);
            Assert.True(click.isPlaying && click.clip.name == "Click", button);
        }
        // After the round, time is stopped, music is off and saved as 0, fullscreen is on, and the
        // more-games button has logged an OpenURL.
        Assert.Equal((0f, false, 0), (Time.timeScale, AudioListener.pause, PlayerPrefs.GetInt("musicState")));
        Assert.False(GameObject.Find("MusicGround").GetComponent<AudioSource>().isPlaying);
        Assert.True(Screen.fullScreen);
        Assert.Contains("OpenURL: http://www.gamehome.example", Host.Logged);
        // Clicking pause and music again brings time back to 1 and music back on before the exit
        // takes effect.
        Scenes.Click("BPause");
        Scenes.Click("BMusic");
        Assert.Equal((1f, false, 1), (Time.timeScale, AudioListener.pause, PlayerPrefs.GetInt("musicState")));
        Assert.True(GameObject.Find("MusicGround").GetComponent<AudioSource>().isPlaying);
        Scenes.Frame();
        Assert.Equal("MainMenu", Scenes.Level);
    }
}
