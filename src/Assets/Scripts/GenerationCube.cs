/*
 * Spawns cubes. A timer drops a randomly coloured cube every intervalGeneration seconds. Static
 * helpers let other scripts spawn extra cubes and occasionally swap a resting cube for a yellow
 * one. getY lifts the spawn height above falling cubes in the chosen column.
 */
using UnityEngine;

public class GenerationCube : MonoBehaviour
{
	/// <summary>
	/// интервал времени.
	/// </summary>
	float timer = GlobalConst.intervalGeneration;

	// Use this for initialization
	void Start ()
	{	
	}
	
	// Update is called once per frame
	void Update ()
	{
		timer -= Time.deltaTime;
		if(timer <= 0)
		{
			timer = GlobalConst.intervalGeneration;
			generationCube();
		}

	}

	/// <summary>
	/// генерация твердого куба.
	/// </summary>
	public static void generationYellowCube()
	{
		// Fires only when the integer part of the score is a positive multiple of 20. Integer
		// Random.Range excludes its maximum, so the cell is x 0..3, y 0..8.
		if (GlobalConst.score > 0 && (int)GlobalConst.score % 20 == 0) 
		{
			GameObject[] cubes = GameObject.FindGameObjectsWithTag("Cube");
			int x = Random.Range(0, 4);
			int y = Random.Range(0, 9);
			for(int i = 0; i < cubes.Length; i ++)
			{
				if(cubes[i].GetComponent<Rigidbody2D>().isKinematic)
				{
					if(cubes[i].transform.position.y == y)
					{
						if(cubes[i].transform.position.x == x)
						{
							Destroy(cubes[i]);
							Instantiate(Resources.Load("Prefab/CubeYellow"), new Vector2(x,y), new Quaternion());
							return;
						}
					}
				}
			}

			// When no resting cube occupies the chosen cell, the method calls itself again with a
			// new random cell.
			generationYellowCube();
		}
	}

	/// <summary>
	/// генерация куба.
	/// </summary>
	public static void generationCube()
	{
		generationCube (getColorCube());
	}

	/// <summary>
	/// генерация куба.
	/// </summary>
	/// <param name="color">Color.</param>
	public static void generationCube(string color)
	{
			
		GameObject cube = (GameObject)Resources.Load("Prefab/"+color);
		
		// Picks one of the five columns 0..4 that Cube accepts.
		int x = Random.Range(0, 5);
		
		float y = 12;
		
		GameObject[] cubes = GameObject.FindGameObjectsWithTag("Cube");
		
		Instantiate(cube, new Vector2(x, getY(cubes, y, x)), new Quaternion());
		
	}
	
	/// <summary>
	/// получить Y.
	/// </summary>
	private static float getY (GameObject[] cubes, float y, int x)
	{
		for(int i = 0; i < cubes.Length; i ++)
		{
			if(!cubes[i].GetComponent<Rigidbody2D>().isKinematic)
			{
				if(cubes[i].transform.position.x == x)
				{
					// Each falling cube in the column above y - 1.1 raises the spawn by 1.5.
					// Example: from y 12, a cube at 11.5 exceeds 10.9, so 13.5 is checked against
					// 12.4.
					if(cubes[i].transform.position.y > y-1.1f)
					{
						return getY(cubes, y+1.5f, x);
					}
				}
			}
		}
		
		return y;
	}

	/// <summary>
	/// доп методы.
	/// </summary>
	private static string getColorCube ()
	{
		int colorIndex = Random.Range(0,3);
		switch(colorIndex)
		{
		case 0:
			return "CubeRed";
		case 1:
			return "CubeGreen";
		case 2:
			return "CubeBlue";
		}
		return "CubeGreen";
	}
}
