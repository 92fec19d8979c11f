/*
 * Turns a track number into race settings: lap count, minimap name, music name, the player's car
 * spawn pose and the scene's waypoint circuit. The constructor clamps the number and passes it to
 * one lookup per setting.
 */
using UnityEngine;
using UnityStandardAssets.Utility;


public class LocationSet: UnityEngine.Object	{
	
	public string dynamic;
	
	public string miniMap;
	
	public string music;
	
	public int laps;
	
	public WaypointCircuit path;
	
	public CarSet carSet;
	
	public LocationSet(int place){
		int curPlace;
		// Only 1 to 6 are valid, and anything else, such as 0 or 7, falls back to track 1.
		if (place>0 & place<7){
			curPlace=place;
		}
		else{
			curPlace=1;
		}
		path=GetPath();
		
		laps=GetLapSet(curPlace);
		
		carSet=GetCarSet(curPlace);
		
		miniMap=GetMiniMap(curPlace);
		
		music=GetMusicSet(curPlace);
	}
	
	private string GetMiniMap(int curPlace){
		return "MiniMap"+curPlace;
	}
	
	private WaypointCircuit GetPath(){
		return GameObject.Find("PathP").GetComponent<WaypointCircuit>();
	}
	
	private string GetMusicSet(int curPlace){
		string music=string.Empty;
		// Odd tracks get Race music and even tracks get Derby.
		switch (curPlace){
		case 1:
			music="Race";
			break;
		case 2:
			music="Derby";
			break;
		case 3:
			music="Race";
			break;
		case 4:
			music="Derby";
			break;
		case 5:
			music="Race";
			break;
		case 6:
			music="Derby";
			break;
		default:
			music="Race";
			break;
		}		
		return music;		
	}
	
	private int GetLapSet(int curPlace){
		int laps=1;
		// Odd tracks have several laps (5, 6 and 7 for tracks 1, 3 and 5), while even tracks have
		// a single lap.
		switch (curPlace){
		case 1:
			laps=5;
			break;
		case 2:
			laps=1;
			break;
		case 3:
			laps=6;
			break;
		case 4:
			laps=1;
			break;
		case 5:
			laps=7;
			break;
		case 6:
			laps=1;
			break;
		default:
			laps=5;
			break;
		}		
		return laps;
	}
	
	private CarSet GetCarSet(int curPlace){
		CarSet carList=new CarSet();		
		carList.Tag="Player";
		// The car name comes from the saved choice, and PlayerPrefs returns an empty string if it
		// was never set.
		carList.CarName=PlayerPrefs.GetString("currentCar");
		// No default case is needed, since the constructor only passes 1 to 6 and every track
		// therefore gets an explicit pose.
		switch (curPlace){
		case 1:
			carList.CarPosition=new Vector3(-120.5f,0.41f, -1.1f);
			carList.CarRotation=new Vector3(0,326.2f,0);
			break;
		case 2:
			carList.CarPosition=new Vector3(9.76f, 1.39f, 13);
			carList.CarRotation=new Vector3(0,0,0);
			break;
		case 3:
			carList.CarPosition=new Vector3(-169.65f,0.614f, 28.52f);
			carList.CarRotation=new Vector3(0,22.57f,0);
			break;
		case 4:
			carList.CarPosition=new Vector3(-2.98f,0.03f,-19.59f);
			carList.CarRotation=new Vector3(0,0,0);
			break;
		case 5:
			carList.CarPosition=new Vector3(-125.72f,0.577f,28.68f);
			carList.CarRotation=new Vector3(0,18.3f,0);
			break;
		case 6:
			carList.CarPosition=new Vector3(5.76f, 1.94f, -6.52f);
			carList.CarRotation=new Vector3(0,0,0);
			break;	
		}			
		return carList;
	}
	
}

public class CarSet{
	public string Tag;	
	public string CarName;	
	public Vector3 CarPosition;
	public Vector3 CarRotation;	
}
