/*
 * Drives each falling cube. Every frame it removes cubes that are off the five columns, ends the
 * game when a resting cube sits above row 9, and lets a resting cube fall again once nothing rests
 * under it. Hitting a cube or border makes it kinematic and snaps it to a whole row. Clicks
 * destroy matching cubes for points, and a yellow cube also clears its resting neighbours. Score,
 * error-free streak and level live in GlobalConst.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Cube : MonoBehaviour 
{
	// Score-ы.
	Text scoreText;
	// Звук неверного выбора.
	AudioSource audioClickError;
	// Звук верного выбора.
	AudioSource audioClick;

	// Use this for initialization
	void Start ()
	{
		scoreText = GameObject.Find ("Score").GetComponent<Text>();
		audioClickError = GetComponent<AudioSource> ();
		audioClick = GameObject.Find ("SoundClick").GetComponent<AudioSource> ();
	}
	
	// Update is called once per frame
	void Update () 
	{
		bool nothingBelow = true;
		GameObject[] cubes = GameObject.FindGameObjectsWithTag("Cube");
		// Only the exact columns x = 0..4 are valid; any other x destroys the cube.
		if (gameObject.transform.position.x != 1 &&
		    gameObject.transform.position.x != 2 &&
		    gameObject.transform.position.x != 3 &&
		    gameObject.transform.position.x != 4 &&
		    gameObject.transform.position.x != 0)
		{
			DestroyObject(gameObject);
			return;
		}
		else if(gameObject.GetComponent<Rigidbody2D>().isKinematic &&
		        gameObject.transform.position.y > 9)
		{
			
			// A resting cube above row 9 means the stack is full: the game-over canvas is shown,
			// and timeScale 0 freezes time-driven updates.
			scoreText.text = string.Empty;
			GameObject.Find("GameOver").GetComponent<Canvas>().enabled = true;
			GameObject.Find("Result").GetComponent<Text>().text = "Score: "+GlobalConst.score+"\nLevel: "+GlobalConst.level;
			Time.timeScale = 0;
			return;
		}
		// Exact equality works because resting cubes have their y rounded in OnCollisionEnter2D,
		// so the cube below sits at exactly y - 1.
		for(int i = 0; i < cubes.Length; i++)
		{
			if(cubes[i].GetComponent<Rigidbody2D>().isKinematic &&
			   cubes[i].transform.position.x == gameObject.transform.position.x &&
			   cubes[i].transform.position.y == gameObject.transform.position.y-1)
			{
				nothingBelow = false;
				break;
			}
		}

		// At y = 0 the cube stays kinematic even with nothing below.
		if(nothingBelow && gameObject.transform.position.y > 0)
		{
			gameObject.GetComponent<Rigidbody2D>().isKinematic = false;
		}
	}

	/// <summary>
	/// срабатывает при столкновении с объектами.
	/// </summary>
	/// <param name="coll">Coll.</param>
	void OnCollisionEnter2D(Collision2D coll)
	{
		if (coll.gameObject.tag == "Cube" || coll.gameObject.tag == "Border") 
		{
			gameObject.GetComponent<Rigidbody2D>().isKinematic = true;
			// y is rounded through decimal to a whole row, for example 4.98 becomes 5, which keeps
			// the neighbour checks exact.
			gameObject.transform.position = new Vector3(gameObject.transform.position.x,(float)Math.Round((decimal)gameObject.transform.position.y,0),0);
		}
		else
		{
			gameObject.GetComponent<Rigidbody2D>().isKinematic = false;
		}
	}

	/// <summary>
	/// срабатывает при нажатии кнопки.
	/// </summary>
	void OnMouseDown ()
	{
		if (gameObject.name.Contains ("CubeYellow")) 
		{
			DestroyCube(gameObject);
			updateScore();

			// Unity delays Destroy until the end of the frame, so this cube's position can still
			// be read. Example: a click at (2,5) clears resting cubes with x 1..3 and y 4..6.
			GameObject[] cubes = GameObject.FindGameObjectsWithTag("Cube");
			for(int i = 0; i < cubes.Length; i++)
			{
				if(cubes[i].GetComponent<Rigidbody2D>().isKinematic &&
				   (cubes[i].transform.position.x == gameObject.transform.position.x-1 ||
				 cubes[i].transform.position.x == gameObject.transform.position.x ||
				 cubes[i].transform.position.x == gameObject.transform.position.x+1) &&
				   (cubes[i].transform.position.y == gameObject.transform.position.y-1 ||
				 cubes[i].transform.position.y == gameObject.transform.position.y ||
				 cubes[i].transform.position.y == gameObject.transform.position.y+1))
				{
					DestroyCube(cubes[i]);
					updateScore();
					GlobalConst.updateIntervalGeneration();
					scoreText.text = "Score: "+GlobalConst.score;
					scoreText.text += "\nLevel: "+GlobalConst.level;
				}
			}
		}
		else
		{
			if (gameObject.name.Contains (GlobalConst.nowColorCube)) 
			{
				DestroyCube(gameObject);
				updateScore();
				scoreText.text = "Score: "+GlobalConst.score;
				// The label uses the same streak threshold that updateScore uses for the 1.5-point
				// award.
				if(GlobalConst.withoutError > 10)
				{
					scoreText.text += " Bonus: x1.5";
				}
				GlobalConst.withoutError ++;
				GlobalConst.updateIntervalGeneration();
				scoreText.text += "\nLevel: "+GlobalConst.level;
			}
			else
			{
				// A wrong colour plays the error sound, spawns an extra cube and resets the
				// streak.
				audioClickError.Play();
				GenerationCube.generationCube();
				GlobalConst.withoutError = 0;
			}
		}
	}
	
	/// <summary>
	/// удаление куба.
	/// </summary>
	/// <param name="cube">Cube.</param>
	void DestroyCube (GameObject cube)
	{
		audioClick.Play ();
		Debug.Log ("wtf");
		Destroy (cube);
	}

	/// <summary>
	/// обновление очков.
	/// </summary>
	void updateScore ()
	{
		// The yellow-cube check runs before the score is incremented, so it sees the previous
		// total.
		GenerationCube.generationYellowCube ();
		if(GlobalConst.withoutError > 10)
		{
			GlobalConst.score += 1.5f;
		}
		else
		{
			GlobalConst.score ++;
		}
	}
}
