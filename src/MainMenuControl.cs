/*
 * Drives the main menu. On start it sets the score to 0, the current track to 1 and the car to
 * Raider. Button handlers swap the visible window by clearing the Content children and adding a
 * window component to this object.
 */
using UnityEngine;


public class MainMenuControl : MonoBehaviour {

	public Transform Content;
	internal GameAPI gameApi;
	internal string gameName="Heat sand race";
	
	void Start () {
		PlayerPrefs.SetInt("currentTrack",1);
		PlayerPrefs.SetInt("Raider",1);
		PlayerPrefs.SetString("currentCar", "Raider");
		PlayerPrefs.SetInt("score",0);
		// GetInt returns 0 for a missing key, so this block runs only on the first launch and sets
		// track and musicState once.
		if (PlayerPrefs.GetInt("track")==0){
			PlayerPrefs.SetInt("track",1);
			PlayerPrefs.SetInt("musicState",1);
		}
		gameApi=gameObject.AddComponent<GameAPI>();
	}
	
	void OnGUI()
	{
		Event e = Event.current;
		if (e.isKey)
		{
			if ((e.character == 'f')|| (e.character == 'F')){
				Screen.fullScreen = !Screen.fullScreen;
			}
		}
	}	
	
	
	private void DestroyOldWin(){		
		foreach (Transform win in Content) {
			// The fullscreen button is kept, so it survives every window change.
			if (win.name!="bFullScreen"){
				Destroy(win.gameObject);
			}
		}		
	}		
	
	//------Buttons------
	public void PlayGame(){
		// Opens track selection and plays a click, whereas SelTrack and SelCar switch windows
		// without the sound.
		SelTrack();
		gameApi.PlaySound("Music/Click");
	}	
	
	public void SelTrack(){
		DestroyOldWin();
		gameObject.AddComponent<WinSelTrack>();
	}
	
	public void SelCar(){
		DestroyOldWin();
		gameObject.AddComponent<WinSelCar>();
	}	
	
	public void HelpGame(){
		DestroyOldWin();
		gameObject.AddComponent<WinHelp>();
		gameApi.PlaySound("Music/Click");
	}	
	
	public void AboutGame(){
		DestroyOldWin();
		gameObject.AddComponent<WinAbout>();
		gameApi.PlaySound("Music/Click");
	}	
	
	public void ScoreGame(){
		DestroyOldWin();
		gameObject.AddComponent<WinScore>();
		gameApi.PlaySound("Music/Click");
	}	
	
	public void MoreGames(){
		gameApi.PlaySound("Music/Click");
		gameApi.GoToHomeSite();
	}		
	
	public void goY8(){
		gameApi.PlaySound("Music/Click");
		gameApi.GoToSite("www.y8.com/games/crazy_demolition");
	}
	
	public void QuitGame(){
		gameApi.PlaySound("Music/Click");
		Application.Quit();
	}

	public void FullScreen(){
		gameApi.PlaySound("Music/Click");	
		Screen.fullScreen=!Screen.fullScreen;
	}
}
