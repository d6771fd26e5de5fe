/*
 * Plays the game through Player.Command as a person at the terminal would, then checks the outcome
 * in Player.Screen, the scene's objects, the Score text, GlobalConst's fields and the captured
 * console. Each test starts from its own empty prefs file, a GlobalConst.restart and Player.Start,
 * which rebuilds the prefabs and loads Menu. Tests that need a known board place cubes with Put
 * and then wait one frame, so the new cubes get Start before a click reaches them. The engine and
 * scripts keep static state, so each test depends on this constructor's reset and not on the order
 * tests run in.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// one test a job of the game, played through the player as a person would, then the rules they rest on.
/// The scripts keep static state, so these run one after another, in one class.
/// </summary>
public class JobTests : IDisposable
{
	/// <summary>
	/// Console output goes here after the constructor, so the sound lines printed by
	/// AudioSource.Play and the ad line printed by Advertisement.Show can be looked for with
	/// Contains.
	/// </summary>
	readonly StringWriter output = new StringWriter();

	public JobTests()
	{
		// A fresh temp file keeps lastTimeAds from passing between tests. GetTempFileName leaves
		// the file empty, so PlayerPrefs.Read gives an empty dictionary until the first SetInt.
		PlayerPrefs.path = Path.GetTempFileName();
		Console.SetOut(output);
		// GlobalConst.restart runs before Player.Start, so the Menu built there first runs with
		// the values restart sets.
		GlobalConst.restart();
		Player.Start();
	}

	public void Dispose()
	{
		File.Delete(PlayerPrefs.path);
	}

	/// <summary>
	/// Every command except wait runs exactly one frame. A wait of S seconds runs S / 0.02 frames,
	/// rounded: wait 1.1 runs 55 frames and wait 0.02 runs one.
	/// </summary>
	static void Run(params string[] commands)
	{
		foreach (string command in commands)
			Player.Command(command);
	}

	/// <summary>
	/// The copy's name gains "(Clone)", and its behaviours only get Start on the next frame.
	/// </summary>
	static GameObject Put(string colour, float x, float y)
	{
		return (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefab/" + colour), new Vector3(x, y, 0), new Quaternion());
	}

	/// <summary>
	/// Gives a colour that surely differs from the one to match: red, or green when red is the
	/// colour to match.
	/// </summary>
	static string Other => GlobalConst.nowColorCube == "CubeRed" ? "CubeGreen" : "CubeRed";

	static GameObject[] Cubes => GameObject.FindGameObjectsWithTag("Cube");

	static string Score => GameObject.Find("Score").GetComponent<Text>().text;

	[Fact]
	public void StartLoadsGameSceneWhereCubesAppear()
	{
		// The start button's frame queues GameScene, and the scene loads at the end of that frame.
		// The 55 frames of the wait then run in the new scene.
		Run("start", "wait 1.1");
		Assert.StartsWith("== GameScene\ncolour: Cube", Player.Screen());
		Assert.NotEmpty(Cubes);
	}

	[Fact]
	public void ColourToMatchLosesItsSegmentsAndChangesWithItsSound()
	{
		Run("start", "wait 0.02");
		string first = GlobalConst.nowColorCube;
		Assert.Contains("colour: " + first + ", segments left: 9", Player.Screen());
		Run("wait 1");
		Assert.Contains("colour: " + first + ", segments left: 7", Player.Screen());
		Assert.DoesNotContain("sound: MainGame", output.ToString());
		Run("wait 4.1");
		Assert.Contains("sound: MainGame", output.ToString());
		Assert.NotEqual(first, GlobalConst.nowColorCube);
		Assert.Contains("colour: " + GlobalConst.nowColorCube + ", segments left: 9", Player.Screen());
	}

	[Fact]
	public void CubesFallAndSettleOnAWholeRow()
	{
		Run("start", "wait 1.1");
		GameObject cube = Assert.Single(Cubes);
		Assert.False(cube.GetComponent<Rigidbody2D>().isKinematic);
		Run("wait 1.6");
		// An exact 0 holds because Physics sets a stopping body to the y of the body below plus 1,
		// and the floor sits at y -1.
		Assert.Equal(0, cube.transform.position.y);
		Assert.True(cube.GetComponent<Rigidbody2D>().isKinematic);
	}

	[Fact]
	public void RightClickRemovesTheCubeAndScoresWithABonusAfterTen()
	{
		Run("start", "wait 0.02");
		Put(GlobalConst.nowColorCube, 0, 0);
		Put(GlobalConst.nowColorCube, 1, 0);
		// The first wait starts the two placed cubes. The click is then handled in the frame after
		// it.
		Run("wait 0.02", "click 0 0");
		Assert.Contains("sound: SoundClick", output.ToString());
		Assert.Equal("Score: 1\nLevel: 1", Score);
		// Sets a long streak, so the next right click is expected to add 1.5 instead of 1, taking
		// the score from 1 to 2.5.
		GlobalConst.withoutError = 11;
		Run("click 1 0");
		Assert.Equal("Score: 2.5 Bonus: x1.5\nLevel: 1", Score);
		Assert.Empty(Cubes);
	}

	[Fact]
	public void WrongClickPlaysTheErrorDropsACubeAndEndsTheStreak()
	{
		Run("start", "wait 0.02");
		GlobalConst.withoutError = 5;
		Put(Other, 0, 0);
		Run("wait 0.02", "click 0 0");
		Assert.Contains("sound: " + Other + "(Clone)", output.ToString());
		Assert.Equal(2, Cubes.Length);
		Assert.Equal(0, GlobalConst.withoutError);
		Assert.Equal(0, GlobalConst.score);
	}

	[Fact]
	public void ScoringPastTheIntervalRaisesTheLevelAndTheSpeed()
	{
		Run("start", "wait 0.02");
		GlobalConst.score = 21;
		Put(GlobalConst.nowColorCube, 0, 0);
		Run("wait 0.02", "click 0 0");
		Assert.Equal("Score: 22\nLevel: 2", Score);
		Assert.Equal(0.93f, GlobalConst.intervalGeneration, 4);
		Assert.Equal(4.5f, GlobalConst.intervalChanges, 4);
	}

	[Fact]
	public void LevelNeedsMoreThanTheIntervalAndColourChangesStopShrinkingUnderThree()
	{
		GlobalConst.score = 20;
		GlobalConst.updateIntervalGeneration();
		Assert.Equal(1, GlobalConst.level);
		// A score of exactly 20 keeps level 1, and 20.5 reaches level 2, so the level only rises
		// once the score is past 20.
		GlobalConst.score = 20.5f;
		GlobalConst.updateIntervalGeneration();
		Assert.Equal(2, GlobalConst.level);
		GlobalConst.intervalChanges = 2.9f;
		GlobalConst.score = 42;
		GlobalConst.updateIntervalGeneration();
		Assert.Equal(3, GlobalConst.level);
		Assert.Equal(2.9f, GlobalConst.intervalChanges);
	}

	[Fact]
	public void ScoringAtTwentyMakesAYellowCubeThatClearsAroundIt()
	{
		Run("start", "wait 0.02");
		for (int x = 0; x < 4; x++)
			for (int y = 0; y < 9; y++)
				Put(Other, x, y);
		Put(GlobalConst.nowColorCube, 4, 0);
		GlobalConst.score = 20;
		Run("wait 0.02", "click 4 0", "wait 0.02");
		Vector3 p = Assert.Single(Cubes, c => c.name == "CubeYellow(Clone)").transform.position;
		// Counts the yellow cube itself and every cube within one cell of it, diagonals included.
		int around = Cubes.Count(c => Math.Abs(c.transform.position.x - p.x) <= 1 && Math.Abs(c.transform.position.y - p.y) <= 1);
		Run("click " + p.x + " " + p.y);
		Assert.Equal(36 - around, Cubes.Length);
		Assert.True(GlobalConst.score >= 21 + around);
	}

	[Fact]
	public void AColumnPastRowNineEndsTheGame()
	{
		Run("start", "wait 0.02");
		Put(GlobalConst.nowColorCube, 4, 0);
		// Stacks eleven cubes, rows 0 to 10, in column 0.
		for (int y = 0; y <= 10; y++)
			Put(Other, 0, y);
		Run("wait 0.02", "click 4 0", "wait 0.02");
		Assert.Equal("", Score);
		Assert.Contains("[GameOver]\nScore: 1\nLevel: 1\n", Player.Screen());
		Assert.Equal(0, Time.timeScale);
	}

	[Fact]
	public void RepeatReloadsTheSceneWithAFreshScore()
	{
		Run("start", "wait 0.02");
		Put(Other, 0, 0);
		GlobalConst.score = 5;
		// Sets timeScale to 0, the state after a game over, so the test can check that repeat
		// restores it to 1.
		Time.timeScale = 0;
		Run("repeat", "wait 0.02");
		Assert.Equal("GameScene", Application.loadedLevelName);
		Assert.Empty(Cubes);
		Assert.Equal(0, GlobalConst.score);
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void ExitLevelAndEscapeGoBackToTheMenu()
	{
		Run("start", "exitLevel");
		Assert.Equal("Menu", Application.loadedLevelName);
		Run("start", "esc");
		Assert.Equal("Menu", Application.loadedLevelName);
		Assert.False(Application.quit);
	}

	[Fact]
	public void TutorialShowsItsSecondPageThenTheMenu()
	{
		Run("turorial");
		Assert.Equal("== Tutorial\n[img1]\n", Player.Screen());
		Run("next");
		Assert.Equal("== Tutorial\n[img1]\n[img2]\n", Player.Screen());
		Run("next");
		Assert.Equal("Menu", Application.loadedLevelName);
	}

	[Fact]
	public void ExitGameResetsTheAdTimeAndQuitsAsEscapeInTheMenuDoes()
	{
		Run("exitGame");
		Assert.True(Application.quit);
		Assert.Equal(0, PlayerPrefs.GetInt("lastTimeAds", -1));
		// Player.Start sets quit back to false and reloads Menu, so the quit checked next can only
		// come from esc.
		Player.Start();
		Run("esc");
		Assert.True(Application.quit);
	}

	[Fact]
	public void AIClearsTheSettledCubesOfTheColourOnTheMenuBoard()
	{
		Run("wait 0.02");
		Put(GlobalConst.nowColorCube, 0, 0);
		Put(Other, 1, 0);
		Run("wait 1");
		Assert.Equal("Score: 1\nlevel: 1", Score);
		Assert.Equal(Other + "(Clone)", Assert.Single(Cubes, c => c.transform.position.y == 0).name);
	}

	[Fact]
	public void MenuShowsAnAdOnlyFiveMinutesAfterTheStoredTime()
	{
		// Counts seconds since the Unix epoch, the unit of lastTimeAds. 200 seconds back is under
		// five minutes and 400 seconds back is over five minutes.
		int now = (int)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
		Run("wait 0.02");
		Assert.InRange(PlayerPrefs.GetInt("lastTimeAds", -1), now, now + 5);
		PlayerPrefs.SetInt("lastTimeAds", now - 200);
		Player.Start();
		Run("wait 0.02");
		Assert.Equal(now - 200, PlayerPrefs.GetInt("lastTimeAds", -1));
		Assert.DoesNotContain("ad:", output.ToString());
		PlayerPrefs.SetInt("lastTimeAds", now - 400);
		Player.Start();
		Run("wait 0.02");
		Assert.Contains("ad: an ad is shown", output.ToString());
		Assert.InRange(PlayerPrefs.GetInt("lastTimeAds", -1), now, now + 5);
	}

	[Fact]
	public void TheColourIsNeverPickedTwiceInARow()
	{
		// The wait runs 251 frames. The very short colour interval set afterwards makes the colour
		// change every few frames, so 200 frames are expected to give more than 50 changes.
		Run("start", "wait 5.02");
		GlobalConst.intervalChanges = 0.04f;
		GameObject shown = null;
		string last = null;
		int changes = 0;
		for (int frame = 0; frame < 200; frame++)
		{
			Run("wait 0.02");
			GameObject now = GameObject.Find(GlobalConst.nowColorCube + "Static(Clone)");
			// The same Static object as the last frame means no change, so the frame is skipped.
			if (now == shown)
				continue;
			Assert.NotEqual(last, GlobalConst.nowColorCube);
			(shown, last) = (now, GlobalConst.nowColorCube);
			changes++;
		}
		Assert.True(changes > 50);
	}

	[Fact]
	public void CubesFallAgainLeaveNoColumnAndDropHigherOverABusyColumn()
	{
		Run("start", "wait 0.02");
		Put(GlobalConst.nowColorCube, 0, 0);
		GameObject top = Put(Other, 0, 1);
		// The floor spans x 0 to 4, and Physics needs two bodies to be less than 1 apart in x.
		// Nothing is under x 5, so this cube keeps falling, and the test expects it to be gone.
		GameObject off = Put(Other, 5, 3);
		Run("wait 0.02", "click 0 0", "wait 1");
		Assert.Equal(0, top.transform.position.y);
		Assert.True(top.GetComponent<Rigidbody2D>().isKinematic);
		Assert.DoesNotContain(off, Cubes);
		for (int x = 0; x < 5; x++)
			Put(Other, x, 12);
		// All five columns are filled at row 12 first, so the test expects the new cube to appear
		// higher, at 13.5.
		GenerationCube.generationCube("CubeRed");
		Assert.Contains(Cubes, c => c.transform.position.y == 13.5f);
	}
}
