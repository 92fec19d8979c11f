/*
 * Builds the track selection window and unlocks as many track buttons as the saved "track" count
 * allows. A label flips between race and battle mode as the player pages through. Choosing a track
 * saves its number under "currentTrack", removes this component and its window, and moves on to
 * car selection through MainMenuControl.SelCar.
 */
using UnityEngine;
using EasyRoads3D;
using UnityEngine.UI;

public class WinSelTrack : MonoBehaviour
{

	public Button bNext;
	public Button bBack;

	private Button []thumbArray;
	private GameObject win;
	private GameObject linePic;
	/// <summary>
	/// Number of unlocked tracks read from PlayerPrefs, clamped to 1..6 in setThumbState.
	/// </summary>
	private int availableTracks;
	private int bCount;
	private Text deskText;

	void Awake ()
	{
		win = Instantiate (Resources.Load ("Gui/WinSelTrack"), new Vector3 (0, 0, 0), Quaternion.identity)as GameObject;
		win.transform.SetParent (gameObject.GetComponent<MainMenuControl> ().Content, false);
		availableTracks = PlayerPrefs.GetInt("track");
		linePic = win.transform.Find ("PlaceMap/LinePic").gameObject;
		bNext = win.transform.Find ("bNext").GetComponent<Button> ();
		bBack = win.transform.Find ("bBack").GetComponent<Button> ();
		deskText = win.transform.Find ("Desk").GetComponent<Text> ();
		// Matches the starting page, bCount 0, which is even.
		deskText.text = "Race mode";
		bNext.onClick.AddListener (bNextCl);
		bBack.onClick.AddListener (bBackCl);
		setThumbState ();
	}
	
	void SoundClick(){
		gameObject.GetComponent<MainMenuControl> ().gameApi.PlaySound ("Music/Click");
	}

	private void bNextCl(){
		bCount++;
		if (bCount > 5) 
		{
			bCount=0;
		}
		// Even pages are race tracks and odd pages battle tracks, e.g. bCount 3 shows "Battle
		// mode".
		if (CheckEven (bCount) == true) 
		{
			deskText.text = "Race mode";
		} 
		else 
		{
			deskText.text = "Battle mode";
		}
		
		linePic.transform.localPosition = new Vector3 (bCount*256*-1, 0, 0);
	}
	
	private void bBackCl(){
		bCount--;
		
		if (bCount < 0) 
		{
			bCount=5;
		}
		
		if (CheckEven (bCount) == true) 
		{
			deskText.text = "Race mode";
		} 
		else 
		{
			deskText.text = "Battle mode";
		}
				
		linePic.transform.localPosition = new Vector3 (bCount*256*-1, 0, 0);
	}

	private bool CheckEven(int data){
		bool value = false;
		if (data % 2 == 0) 
		{
			value = true;
		} 
		else 
		{
			value = false;
		}
		
		return value; 
	}

	private void setThumbState()
	{
		// Clamping keeps at least the first track playable and never unlocks more than six.
		if (availableTracks < 1) {
			availableTracks = 1;
		}
		if (availableTracks > 6) {
			availableTracks = 6;
		}
		
		
		int trackNumber = 1;
		foreach (Transform line in linePic.transform) {
			// Tracks are numbered from 1 in child order of the "bPl" buttons, so with
			// availableTracks 2 the first two are unlocked and the rest locked.
			if (line.name.Substring (0, 3) == "bPl") {
                if (trackNumber <= availableTracks)
                {
                    // The copy is required because the lambda would otherwise capture trackNumber
                    // itself, and every button would save its final value.
                    int curTrack = trackNumber;
				    line.GetComponent<Button>().interactable=true;
				    line.GetComponent<Button>().onClick.AddListener(() =>  
				    {
					    SetCurentTrack(curTrack);
					    SoundClick();
					    Destroy(this);
					    gameObject.GetComponent<MainMenuControl> ().SelCar();
				    });

                }
                else
                {
                    line.GetComponent<Button>().interactable = false;
                    GameObject p = Instantiate(Resources.Load("Gui/LockPic"), new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
                    p.transform.SetParent(line, false);
                }
				trackNumber++;
			}
		}

	}

	private void SetCurentTrack(int track)
	{
		// WinSelCar reads this to choose which "World" level to load.
		PlayerPrefs.SetInt("currentTrack",track);
	}

	void OnDestroy(){
		Destroy (win);
	}

    
}
