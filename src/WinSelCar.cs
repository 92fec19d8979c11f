/*
 * Builds the car selection window from a prefab and scrolls its strip of car thumbnails. The
 * player can pick an owned car, which stores it and loads the track level, or buy a car with saved
 * cash. Ownership, cash, the current car and the chosen track all live in PlayerPrefs. The track
 * is read from the key that WinSelTrack writes. Destroying this component also removes its window.
 */
using UnityEngine;
using EasyRoads3D;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class WinSelCar : MonoBehaviour
{
	public Button bNext;
	public Button bBack;

	private GameObject linePic;
    private int bCount;
    private GameObject win;
	/// <summary>
	/// Overwritten in Awake from the "currentTrack" key; a missing key gives 0, so the level name
	/// becomes "World0".
	/// </summary>
	internal int currentLocation = 1;
		
	void Awake ()
	{
		win = Instantiate (Resources.Load ("Gui/WinSelCar"), new Vector3 (0, 0, 0), Quaternion.identity)as GameObject;
		win.transform.SetParent (gameObject.GetComponent<MainMenuControl> ().Content, false);
		linePic = win.transform.Find ("PlaceMap/LinePic").gameObject;
		bNext = win.transform.Find ("bNext").GetComponent<Button> ();
		bBack = win.transform.Find ("bBack").GetComponent<Button> ();
		bNext.onClick.AddListener (bNextCl);
		bBack.onClick.AddListener (bBackCl);
		currentLocation = PlayerPrefs.GetInt("currentTrack");
		// Runs last, after the window, strip and buttons are found, because setThumbState walks
		// linePic's children.
		setThumbState ();
	}
	
	void SoundClick(){
		gameObject.GetComponent<MainMenuControl> ().gameApi.PlaySound ("Music/Click");
	}

	/// <summary>
	/// Only children whose names start with "car" are handled; the remainder, e.g. "Red" from
	/// "carRed", is the PlayerPrefs key whose value 1 marks the car as owned.
	/// </summary>
	public void setThumbState(){
		foreach (Transform car in linePic.transform) {
			if(car.name.Substring(0,3)=="car")
			{	
				string carName = car.name.Substring(3,car.name.Length-3);
								
				Text price=car.transform.Find("Price").GetComponent<Text>();

				if(PlayerPrefs.GetInt(carName)==1)
				{
					car.GetComponent<Button>().interactable=true;
					Button buy=car.GetComponent<Button>().gameObject.transform.Find("bBuy").GetComponent<Button>();
					// An owned car needs neither buy button nor price tag; the thumbnail itself
					// becomes the select button.
					Destroy(buy.gameObject);
					Destroy(price.gameObject);
					car.GetComponent<Button>().onClick.AddListener(() =>  
					                                               {
						SetCurentCar(carName);
						SoundClick();
						// Destroying this component triggers OnDestroy, which removes the window
						// before the splash is added and the level loads.
						Destroy(this);
						AddSplash();
						Application.LoadLevel("World"+currentLocation);
					});

				}

				else
				{
					car.GetComponent<Button>().interactable=false;
					Button buy=car.GetComponent<Button>().gameObject.transform.Find("bBuy").GetComponent<Button>();
					string stringPrice=price.text;
                    // Drops the last character of the price text before parsing, so "500$" gives
                    // 500.
                    int cPrice=int.Parse(stringPrice.Substring(0,stringPrice.Length-1));
					int cash=PlayerPrefs.GetInt("cash");

					price.text =price.text+"";

					if(cash>=cPrice)
					{
						buy.interactable=true;
						// The lambda keeps the cash and price read during setup, so the new
						// balance is computed from those values.
						buy.onClick.AddListener(() =>  
						                        {
							PlayerPrefs.SetInt("cash",cash-cPrice);
							PlayerPrefs.SetInt(carName,1);
							SetCurentCar(carName);
							SoundClick();
							Destroy(this);
							gameObject.GetComponent<MainMenuControl> ().SelCar();
						});

					}
					else
					{
						// Unaffordable cars lose their buy button and get a lock overlay on the
						// thumbnail.
						Destroy(buy.gameObject);
						GameObject p = Instantiate (Resources.Load ("Gui/LockPic"), new Vector3 (0, 0, 0), Quaternion.identity)as GameObject;
						p.transform.SetParent (car, false);
					}
				}
			}
		}

		Text cashText = win.transform.Find ("Desk").GetComponent<Text> ();
		cashText.text = "Cash : "+PlayerPrefs.GetInt("cash").ToString()+"$";
	}

	private void AddSplash(){
		GameObject win = Instantiate (Resources.Load ("Gui/SplashLoading")) as GameObject;
        // Parented beside Content rather than inside it, so the splash is not a child of the
        // window being destroyed.
        win.transform.SetParent (gameObject.GetComponent<MainMenuControl>().Content.transform.parent, false);
	}

	private void bNextCl(){
		bCount++;
		if (bCount > 5) 
		{
			bCount=0;
		}
		// bCount wraps over 0..5, and each step slides the strip 256 units left, e.g. bCount 3
		// puts it at x = -768.
		linePic.transform.localPosition = new Vector3 (bCount*256*-1, 0, 0);
	}

	private void bBackCl(){
		bCount--;
        if (bCount < 0) 
		{
            bCount = 5;
		}
		linePic.transform.localPosition = new Vector3 (bCount*256*-1, 0, 0);
	}

	
	private void SetCurentCar(string car)
	{
		PlayerPrefs.SetString("currentCar",car);
	}

	void OnDestroy(){
		Destroy (win);
	}

}
