/*
 * Xunit tests of the game's effect and helper scripts, run on the harness inherited from Play.
 * Each test either loads World1 after choosing the player's car in PlayerPrefs, or builds bare
 * GameObjects with only the components it needs. It then advances time with Scenes.Frame or
 * Scenes.Wait and asserts on lives, speeds, sounds, removed objects and spawned copies. Removal is
 * checked through Object's bool conversion, which goes false for a destroyed object. Spawned
 * effects are found by the "(Clone)" name that Instantiate gives them.
 */
using System.Linq;
using UnityEngine;
using UnityStandardAssets.Utility;
using Xunit;

public class EffectTests : Play
{
    [Fact]
    public void ExplosionHurtsAndPushesCarsInItsRadiusLessWithDistance()
    {
        // Chosen before Scenes.Load so that the world is built with this car for the player.
        PlayerPrefs.SetString("currentCar", "Raider");
        Scenes.Load("World1");
        // Measured along x from the player, AI car 0 is at +7 and the bomb at +3. The bomb is
        // therefore 3 units from the player and 4 from that car, and the nearer player is expected
        // at 40–42 life while the farther car is expected at 60–62.
        AiCars[0].transform.position = Player.transform.position + new Vector3(7, 0, 0);
        // A second collider on the car must not make it hit twice.
        new GameObject("Bumper").AddComponent<BoxCollider>().transform.SetParent(AiCars[0].transform, false);
        var bomb = new GameObject("Bomb");
        bomb.transform.position = Player.transform.position + new Vector3(3, 0, 0);
        Explosion explosion = bomb.AddComponent<Explosion>();
        explosion.explosion = new GameObject("Effect");
        // At an upward speed of 4 the bomb must survive a frame, but at 6 it must go off on the
        // next frame, so the trigger lies between those two speeds.
        bomb.AddComponent<Rigidbody>().velocity = new Vector3(0, 4, 0);
        Scenes.Frame();
        Assert.True(bomb);
        bomb.GetComponent<Rigidbody>().velocity = new Vector3(0, 6, 0);
        Scenes.Frame();
        Assert.False(bomb);
        Assert.NotNull(GameObject.Find("Effect(Clone)"));
        Assert.InRange(Car(Player).life, 40, 42);
        Assert.InRange(Car(AiCars[0]).life, 60, 62);
        // AI car 2 stays where the world put it and is expected to keep 100 life.
        Assert.Equal(100, Car(AiCars[2]).life);
        // Each car is pushed away from the bomb: the player, on the bomb's -x side, gets a
        // negative x speed, and AI car 0, on its +x side, gets a positive one.
        Assert.True(Player.GetComponent<Rigidbody>().velocity.x < 0 && AiCars[0].GetComponent<Rigidbody>().velocity.x > 0);
    }

    [Fact]
    public void FlameBurnsForItsTimeAfterItsSpeedOrWhileActive()
    {
        var flame = new GameObject("Flame");
        Rigidbody body = flame.AddComponent<Rigidbody>();
        Flame f = flame.AddComponent<Flame>();
        f.light = flame.AddComponent<Light>();
        f.flameTime = 1;
        var fire = new GameObject("Fire");
        fire.transform.SetParent(flame.transform, false);
        ParticleSystem particles = fire.AddComponent<ParticleSystem>();
        AudioSource sound = fire.AddComponent<AudioSource>();
        // Burning means all three are on at once, while the checks for being out require all three
        // to be off.
        System.Func<bool> burning = () => particles.enableEmission && sound.isPlaying && f.light.enabled;
        Scenes.Frame();
        Assert.False(particles.enableEmission || sound.isPlaying || f.light.enabled);
        // One frame at speed 6 is expected to light the flame. The speed is then zeroed, so only
        // flameTime keeps it burning.
        body.velocity = new Vector3(6, 0, 0);
        Scenes.Frame();
        body.velocity = Vector3.zero;
        // With flameTime 1, the flame must still burn 0.9 s later and be out after 1.1 s.
        Scenes.Wait(0.9f);
        Assert.True(burning());
        Scenes.Wait(0.2f);
        Assert.False(particles.enableEmission || sound.isPlaying || f.light.enabled);
        // Once active is set, the flame must keep burning well past flameTime, here 2 s against 1.
        f.active = true;
        Scenes.Wait(2);
        Assert.True(burning());
    }

    [Fact]
    public void JetFlameBlowsUpItsParentAfterItsTime()
    {
        var jet = new GameObject("Jet");
        jet.AddComponent<Rigidbody>().velocity = new Vector3(0, 0, 8);
        Explosion explosion = jet.AddComponent<Explosion>();
        explosion.thisMagnitude = 100;
        explosion.explosion = new GameObject("Blast");
        var nozzle = new GameObject("Nozzle");
        nozzle.transform.SetParent(jet.transform, false);
        // The JetFlame sits on the child Nozzle while the Explosion sits on the parent Jet, and
        // the flame running out is expected to blow up the parent.
        JetFlame flame = nozzle.AddComponent<JetFlame>();
        flame.flameTime = 1;
        flame.flame = nozzle.AddComponent<ParticleEmitter>();
        nozzle.AddComponent<AudioSource>();
        // With flameTime 1, the jet must still exist at 0.9 s with its emitter and sound on, and
        // by 1.2 s it must be gone with a Blast copy in the scene.
        Scenes.Wait(0.9f);
        Assert.True(jet && flame.flame.emit && nozzle.GetComponent<AudioSource>().isPlaying);
        Scenes.Wait(0.3f);
        Assert.False(jet);
        Assert.NotNull(GameObject.Find("Blast(Clone)"));
    }

    [Fact]
    public void TimersMarkersAndShipsMoveAndEndAsSet()
    {
        // All these scripts share one clock, checked at Scenes.Wait totals of 0.8, 1.2, 1.6 and
        // 2.1 s against a DestroyTimer of 1 s and a ScoreSpriteControl of 2 s.
        var timed = new GameObject("Timed");
        timed.AddComponent<DestroyTimer>().destroyAfter = 1;
        var sprite = new GameObject("Sprite");
        sprite.AddComponent<ScoreSpriteControl>().destroyTime = 2;
        var target = new GameObject("Target");
        target.transform.position = new Vector3(5, 0, 0);
        var camera = new GameObject("Camera") { tag = "MainCamera" };
        camera.AddComponent<Camera>();
        camera.transform.position = new Vector3(5, 1.5f, -10);
        MarkerControl marker = new GameObject("Marker").AddComponent<MarkerControl>();
        marker.markObj = target.transform;
        var ship = new GameObject("Ship");
        ship.transform.position = new Vector3(10, 0, 0);
        ship.AddComponent<ShipMove>();
        Scenes.Wait(0.8f);
        Assert.True(timed);
        // Starting at y 0, the sprite is expected 1.5–1.7 units up after 0.8 s.
        Assert.InRange(sprite.transform.position.y, 1.5f, 1.7f);
        Assert.Equal((5f, 0f), (marker.transform.position.x, marker.transform.position.z));
        Assert.InRange(marker.transform.position.y, 1, 2);
        // A dot product above 0.99 keeps the marker's forward within about 8 degrees of the line
        // to the camera.
        Assert.True(Vector3.Dot(marker.transform.forward, (camera.transform.position - marker.transform.position).normalized) > 0.99f);
        Scenes.Wait(0.4f);
        Assert.False(timed);
        Scenes.Wait(0.4f);
        // The ship starts 10 units from the origin, and after 1.6 s it must still be 10 away and
        // have moved 0.2–0.4 along z.
        Assert.InRange(ship.transform.position.magnitude, 9.99f, 10.01f);
        Assert.InRange(ship.transform.position.z, 0.2f, 0.4f);
        // The sprite must still exist at 1.6 s and be gone by 2.1 s, either side of its
        // destroyTime of 2.
        Assert.True(sprite);
        Scenes.Wait(0.5f);
        Assert.False(sprite);
    }

    [Fact]
    public void CarInTheWaterPlaysItsWaterSound()
    {
        PlayerPrefs.SetString("currentCar", "Raider");
        Scenes.Load("World1");
        // A 6 by 2 by 6 trigger carrying SeaCollider. A frame with it at y -50 must leave the
        // player's water sound off, and a frame with it moved onto the player must start that
        // sound for the player but not for AI car 2.
        var sea = new GameObject("Sea");
        BoxCollider water = sea.AddComponent<BoxCollider>();
        water.isTrigger = true;
        water.size = new Vector3(6, 2, 6);
        sea.AddComponent<SeaCollider>();
        sea.transform.position = new Vector3(0, -50, 0);
        Scenes.Frame();
        Assert.False(Car(Player).carToWater.isPlaying);
        sea.transform.position = Player.transform.position;
        Scenes.Frame();
        Assert.True(Car(Player).carToWater.isPlaying);
        Assert.False(Car(AiCars[2]).carToWater.isPlaying);
    }

    [Fact]
    public void GameApiKeepsDataPlaysSoundsOpensSitesAndPausesForAds()
    {
        GameAPI api = new GameObject("Api").AddComponent<GameAPI>();
        Assert.False(api.GetMusicState());
        api.SetMusicState(true);
        Assert.True(api.GetMusicState());
        api.DataSet("a", 1.5f);
        api.DataSetStr("b", "x");
        Assert.Equal((1.5f, "x"), (api.DataGet("a"), api.DataGetStr("b")));
        // Clearing one key resets only that entry, while the empty-key call that follows is
        // expected to reset both keys and the music state.
        api.DataClear("a");
        Assert.Equal((0f, "x", true), (api.DataGet("a"), api.DataGetStr("b"), api.GetMusicState()));
        api.DataClear("");
        Assert.Equal((0f, "", false), (api.DataGet("a"), api.DataGetStr("b"), api.GetMusicState()));
        api.PlaySound("Music/Click");
        // The clip is expected to be named after the last part of the path given.
        Assert.Equal(("Click", true), (api.GetComponent<AudioSource>().clip.name, api.GetComponent<AudioSource>().isPlaying));
        api.GoToSite("partner.example/games");
        api.GoToHomeSite();
        Assert.Equal(new[] { "OpenURL: http://partner.example/games", "OpenURL: http://www.gamehome.example" }, Host.Logged);
        api.AdShow();
        // AdShow freezes both time and audio, and one frame later both are expected back to
        // normal.
        Assert.Equal((0f, true), (Time.timeScale, AudioListener.pause));
        Scenes.Frame();
        Assert.Equal((1f, false), (Time.timeScale, AudioListener.pause));
    }

    [Fact]
    public void LocationSetGivesEachTrackAndFallsBackToTheFirst()
    {
        PlayerPrefs.SetString("currentCar", "Jeep");
        WaypointCircuit path = new GameObject("PathP").AddComponent<WaypointCircuit>();
        // Track numbers 0 to 7 are built directly. Number 7 is expected to give the same laps,
        // music and minimap as numbers 0 and 1.
        LocationSet[] places = Enumerable.Range(0, 8).Select(n => new LocationSet(n)).ToArray();
        Assert.Equal(new[] { 5, 5, 1, 6, 1, 7, 1, 5 }, places.Select(p => p.laps));
        Assert.Equal("Race Race Derby Race Derby Race Derby Race", string.Join(" ", places.Select(p => p.music)));
        Assert.Equal("MiniMap1 MiniMap1 MiniMap2 MiniMap3 MiniMap4 MiniMap5 MiniMap6 MiniMap1", string.Join(" ", places.Select(p => p.miniMap)));
        Assert.Equal((-169.65f, 28.52f, 22.57f), (places[3].carSet.CarPosition.x, places[3].carSet.CarPosition.z, places[3].carSet.CarRotation.y));
        Assert.Equal((-120.5f, 326.2f), (places[7].carSet.CarPosition.x, places[7].carSet.CarRotation.y));
        // CarName comes from the currentCar setting made above.
        Assert.Equal(("Jeep", "Player"), (places[4].carSet.CarName, places[4].carSet.Tag));
        // The track's circuit is expected to be the very PathP object created above.
        Assert.Same(path, places[5].path);
    }
}
