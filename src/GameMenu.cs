/*
 * Builds the in-race HUD at startup: it instantiates the GameMenu prefab from Resources, looks up
 * its texts, dials, panels and buttons by name, and keeps them in public fields. The instance is
 * destroyed together with this component.
 */
using UnityEngine;
using UnityEngine.UI;


public class GameMenu : MonoBehaviour
{

	public GameObject menu,speedPointer,healthPointer,miniMap,trLight,splashTrack,mobileJoystick;
	public Text speedText,cashPointer,lapPointer,posPointer;
	public Button bExit,bPause,bRespawn,bCam,bMusic,bSound,bFullScreen,bMoreGames;

	private void Awake(){		
		
		// This has to run before the lookups below, because they search the new instance's
		// hierarchy.
		menu= Instantiate(Resources.Load("Gui/GameMenu"),new Vector3(0,0,0), Quaternion.identity) as GameObject;
		// GameObject.Find searches the whole scene, not just the menu. So these four texts resolve
		// to the first active object with each name, and a missing name makes GetComponent throw.
		speedText = GameObject.Find("SpeedText").GetComponent<Text>();
		cashPointer = GameObject.Find("ScoreText").GetComponent<Text>();
		lapPointer = GameObject.Find("LapText").GetComponent<Text>();
		posPointer = GameObject.Find("PosText").GetComponent<Text>();
		speedPointer = menu.transform.Find("SpeedDial").Find("SpeedPoint").gameObject;
		healthPointer = menu.transform.Find("HealthBarGround").Find("HealthBarMask").Find("HealthBar").gameObject;
		miniMap = menu.transform.Find("MiniMap").gameObject;
		trLight = menu.transform.Find("TrLight").gameObject;	
		splashTrack = menu.transform.Find("SplashTrack").gameObject;	
		bExit = menu.transform.Find("PanelButtons").Find("BExit").GetComponent<Button>(); 
		bPause = menu.transform.Find("PanelButtons").Find("BPause").GetComponent<Button>(); 
		bRespawn = menu.transform.Find("PanelButtons").Find("BRespawn").GetComponent<Button>();
		bCam = menu.transform.Find("PanelButtons").Find("BCam").GetComponent<Button>();
		bMusic = menu.transform.Find("PanelButtons").Find("BMusic").GetComponent<Button>();
		bSound = menu.transform.Find("PanelButtons").Find("BSound").GetComponent<Button>();
		bFullScreen = menu.transform.Find("PanelButtons").Find("BFullScreen").GetComponent<Button>(); 
		bMoreGames = menu.transform.Find("PanelButtons").Find("BMoreGames").GetComponent<Button>(); 
		mobileJoystick=menu.transform.Find("MobileJoystick").gameObject;
	}
	
	private void OnDestroy(){
		GameObject.Destroy(menu);
	}
}
