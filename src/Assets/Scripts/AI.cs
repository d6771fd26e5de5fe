/*
 * Every intervalGeneration seconds, finds all cubes tagged "Cube" and destroys each resting
 * (kinematic) one whose name contains GlobalConst.nowColorCube. Each removal adds a point,
 * refreshes the score text and lets GlobalConst raise the level.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class AI : MonoBehaviour 
{
	/// <summary>
	/// интервал времени.
	/// </summary>
	float timer = GlobalConst.intervalGeneration;

	// Score-ы.
	Text scoreText;

	// Use this for initialization
	void Start ()
	{
		scoreText = GameObject.Find ("Score").GetComponent<Text>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		timer -= Time.deltaTime;
		if(timer <= 0)
		{
			timer = GlobalConst.intervalGeneration;
			GameObject[] cubes =  GameObject.FindGameObjectsWithTag ("Cube");
			for (int i = 0; i < cubes.Length; i++)
			{
				if(cubes[i].GetComponent<Rigidbody2D>().isKinematic)
				{
					if(cubes[i].name.Contains(GlobalConst.nowColorCube))
					{
						Destroy(cubes[i]);
						GlobalConst.score++;
						scoreText.text = "Score: "+GlobalConst.score;
						// The score line is rewritten before the level check, so the level
						// appended next already includes any increase.
						GlobalConst.updateIntervalGeneration();
						scoreText.text += "\nlevel: "+GlobalConst.level;
					}
				}
			}
		}
	}
}
