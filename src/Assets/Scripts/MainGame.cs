using System;
using UnityEngine;

public class MainGame : MonoBehaviour 
{
	/// <summary>
	/// интервал времени.
	/// </summary>
	float timer = 0;

	/// <summary>
	/// новый цвет.
	/// </summary>
	string newColor = string.Empty;

	/// <summary>
	/// номер куба времени.
	/// </summary>
	int segmentToRemove = 9;

	/// <summary>
	/// интервал времемни между удалениями время.
	/// </summary>
	float subTimer;

	/// <summary>
	/// (не)существующий куб времени.
	/// </summary>
	GameObject cube;

	/// <summary>
	/// длинный звук время.
	/// </summary>
	private const int LONG_SOUND = 0;

	/// <summary>
	/// Initializes the <see cref="MainGame"/> class.
	/// </summary>
	void Start()
	{
		// Statics survive the previous game, so they are reset before anything reads them.
		GlobalConst.restart ();
		Time.timeScale = 1;
		GlobalConst.updateIntervalGeneration ();
		newColor = getColorCube (false);
		subTimer = GlobalConst.intervalGeneration / 9;
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update()
	{
		timer -= Time.deltaTime;	
		subTimer -= Time.deltaTime;
		if(subTimer <= 0)
		{
			// The timer bar has nine segments named "1" to "9". One is removed every ninth of the
			// change interval, counting down from 9.
			subTimer = GlobalConst.intervalChanges/9;
			Destroy(GameObject.Find(segmentToRemove+""));
			segmentToRemove--;
		}
		// True only in the frame where timer is within half a frame's delta of zero. The next
		// colour is picked and the cue sound plays as the change lands.
		if (timer - Time.deltaTime/2 <= 0 && 0 <= timer + Time.deltaTime/2) 
		{
			newColor = getColorCube(true);
			GetComponent<AudioSource>().Play ();
		}
		if( timer <= 0)
		{
			// On expiry, the indicator is swapped for the static prefab of the new colour and the
			// bar counter restarts at 9.
			timer = GlobalConst.intervalChanges;
			DestroyObject(cube);
			GlobalConst.nowColorCube = newColor;
			cube = (GameObject)Resources.Load("Prefab/"+GlobalConst.nowColorCube+"Static");
			cube = (GameObject)Instantiate(cube);
			segmentToRemove = 9;
		}
	}

	/// <summary>
	/// Возвращает код цвета.
	/// </summary>
	private Color getColorCode()
	{
		switch(GlobalConst.nowColorCube)
		{
			
			case "CubeRed":
				return new Color(0.91015625f, 0.359375f, 0.265625f, 0.15625f);
			case "CubeGreen":
				return new Color(0.5390625f, 0.89453125f, 0.5703125f, 0.15625f);
			case "CubeBlue":
				return new Color(0.54296875f, 0.73046875f, 0.98828125f, 0.15625f);
		}
		return new Color(0.5390625f, 0.89453125f, 0.5703125f, 0.15625f);
	}

	private string getColorCube (bool unique)
	{
		string color = string.Empty;
		int colorIndex = UnityEngine.Random.Range(0,3);
		switch(colorIndex)
		{
		case 0:
			color = "CubeRed";
			break;
		case 1:
			color = "CubeGreen";
			break;
		case 2:
			color = "CubeBlue";
			break;
		default:
			color = "CubeGreen";
			break;
		}
		// Draws again until the colour differs from the current one, so consecutive targets never
		// repeat.
		if (color.Equals (GlobalConst.nowColorCube))
		{
			return getColorCube(true);
		}
		
		return color;
	}
}
