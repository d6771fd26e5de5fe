using UnityEngine;

public class GlobalConst
{

	/// <summary>
	/// текущий цвет куба.
	/// </summary>
	public static string nowColorCube = string.Empty;

	/// <summary>
	/// очки.
	/// </summary>
	public static float score = 0;
	
	/// <summary>
	/// счетчик не совершенных ошибок.
	/// </summary>
	public static int withoutError = 0;
	
	/// <summary>
	/// интервал для генерации.
	/// </summary>
	public static float intervalGeneration = 1.0f;
	
	/// <summary>
	/// интервал между изменениями.
	/// </summary>
	public static float intervalChanges = 5;

	/// <summary>
	/// до следующего уровня.
	/// </summary>
	private static float intervalNewLevel = 20; 

	/// <summary>
	/// прошлый счет.
	/// </summary>
	private static float oldScore = 0;

	/// <summary>
	/// текущий уровень.
	/// </summary>
	public static int level = 1;

	/// <summary>
	/// перезапуск игры.
	/// </summary>
	public static void restart()
	{
		// Statics outlive scene loads, so every field is set back to its starting value.
		nowColorCube = string.Empty;
		score = 0;
		withoutError = 0;
		intervalGeneration = 1;
		intervalChanges = 5;
		intervalNewLevel = 20;
		oldScore = 0;
		level = 1;
	}

	/// <summary>
	/// обновление интервала между генерициями.
	/// </summary>
	public static void updateIntervalGeneration()
	{
		// Levels up only after the score has grown by more than intervalNewLevel since the last
		// level-up. The first level-up comes at a score above 20.
		if(score > 0 && score-oldScore > intervalNewLevel)
		{
			oldScore = score;
			// Both change by 7% per level. The interval goes 1.0 → 0.93 and the threshold goes 20
			// → 21.4.
			intervalGeneration -= intervalGeneration*7/100;
			intervalNewLevel += intervalNewLevel*7/100;
			updateIntervalChanges();
			Debug.Log(score+" "+intervalChanges+" "+intervalGeneration+" "+intervalNewLevel);
			level ++;
		}
	}

	/// <summary>
	/// обновление интервала между изменениями.
	/// </summary>
	private static void updateIntervalChanges()
	{
		// Shrinks by 10% per level until it drops below 3: 5 → 4.5 → 4.05 → 3.645 → 3.28 → 2.95,
		// then it stays.
		if (intervalChanges < 3)
			return;
		intervalChanges -= intervalChanges*10/100; 
	}

}
