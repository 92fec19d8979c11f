/*
 * Creates the score submission panel under the in-game menu and exposes its score text, name field
 * and OK button; destroying the component removes the panel.
 */
using UnityEngine;
using EasyRoads3D;
using UnityEngine.UI;

public class WinSubmit : MonoBehaviour
{
	public Button bSubmitOk;
	public Text submitScore;
	public InputField submitName;
	
	private GameObject winSubmit;

	
	void Awake ()
	{
		winSubmit = Instantiate (Resources.Load ("Gui/WinSubmit"), new Vector3 (60f, -125, 0), Quaternion.identity)as GameObject;
		// Needs an object named "GameMenu(Clone)" to already exist when Awake runs.
		winSubmit.transform.SetParent (GameObject.Find ("GameMenu(Clone)").transform, false);
		submitScore = winSubmit.transform.Find ("SubmitScoreText").GetComponent<Text> ();
		submitName = winSubmit.transform.Find ("SubmitNameText").GetComponent<InputField> ();
		bSubmitOk = winSubmit.transform.Find ("BSubmitOk").GetComponent<Button> ();
		
	}

	void OnDestroy(){
		Destroy (winSubmit);
	}
}
