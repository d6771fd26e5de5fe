// Stand-in for the Unity player, not Unity's code: builds the game's scenes and prefabs (made in Unity's editor,
// which is not here), runs the frames and lets a person play from a terminal, one command a line.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Player
{
	/// <summary>
	/// the buttons of each scene, named by the UIEvent method they call.
	/// </summary>
	static readonly Dictionary<string, string[]> buttons = new Dictionary<string, string[]>
	{
		["Menu"] = new[] { "start", "turorial", "exitGame" },
		["GameScene"] = new[] { "exitLevel", "repeat" },
		["Tutorial"] = new[] { "next" },
	};

	static void Main()
	{
		Start();
		Console.Write(Screen());
		string line;
		while (!Application.quit && (line = Console.ReadLine()) != null)
		{
			Command(line);
			Console.Write(Screen());
		}
	}

	/// <summary>
	/// makes the prefabs and loads Menu, as the player does at launch.
	/// </summary>
	public static void Start()
	{
		Engine.scenes = new (string, Action)[] { ("Menu", Menu), ("GameScene", Board), ("Tutorial", Tutorial) };
		foreach (string colour in new[] { "CubeRed", "CubeGreen", "CubeBlue", "CubeYellow" })
		{
			Resources.prefabs["Prefab/" + colour] = new GameObject(colour, new Rigidbody2D(), new AudioSource(), new Cube()) { tag = "Cube" };
			GameObject shown = new GameObject(colour + "Static") { transform = { position = new Vector3(6, 10, 0) } };
			for (int i = 1; i <= 9; i++)
				shown.Adopt(new GameObject(i + ""));
			Resources.prefabs["Prefab/" + colour + "Static"] = shown;
		}
		// Static fields of the game's scripts keep their values across this call, unlike a fresh
		// launch of Unity's player; only timeScale and quit are reset.
		Time.timeScale = 1;
		Application.quit = false;
		Engine.Load("Menu");
	}

	static void Add(string name, params Component[] components)
	{
		Engine.Add(new GameObject(name, components));
	}

	/// <summary>
	/// GameScene: the board, its texts and sounds, and the floor under row 0.
	/// </summary>
	static void Board()
	{
		Add("UI", new UIEvent());
		Add("MainGame", new AudioSource(), new MainGame());
		Add("GenerationCube", new GenerationCube());
		Add("Score", new Text());
		Add("SoundClick", new AudioSource());
		Add("GameOver", new Canvas { enabled = false });
		Add("Result", new Text());
		for (int x = 0; x < 5; x++)
			Engine.Add(new GameObject("Floor", new Rigidbody2D { isKinematic = true }) { tag = "Border", transform = { position = new Vector3(x, -1, 0) } });
	}

	/// <summary>
	/// Menu: a demo board played by AI, and the ads.
	/// </summary>
	static void Menu()
	{
		Board();
		Add("AI", new AI());
		Add("MyAd", new MyAd());
	}

	static void Tutorial()
	{
		Add("UI", new UIEvent());
		Add("img1", new Image());
		Add("img2", new Image { enabled = false });
	}

	/// <summary>
	/// wait S, click X Y, esc, or a button of the scene.
	/// </summary>
	public static void Command(string line)
	{
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
			return;
		if (words[0] == "wait")
		{
			for (int i = (int)Math.Round(float.Parse(words[1]) / Engine.frame); i > 0 && !Application.quit; i--)
				Engine.Frame();
			return;
		}
		if (words[0] == "click")
			Engine.Click(float.Parse(words[1]), float.Parse(words[2]));
		else if (words[0] == "esc")
			Engine.Press(KeyCode.Escape);
		else if (buttons[Application.loadedLevelName].Contains(words[0]))
			Engine.Press("UI", words[0]);
		else
		{
			Console.WriteLine("commands: wait S, click X Y, esc, " + string.Join(", ", buttons[Application.loadedLevelName]));
			return;
		}
		Engine.Frame();
	}

	/// <summary>
	/// the scene's name, texts, what is shown, the colour to click and the board, rows 11 down to 0.
	/// </summary>
	public static string Screen()
	{
		StringBuilder screen = new StringBuilder("== " + Application.loadedLevelName + "\n");
		foreach (GameObject o in Engine.objects)
		{
			if (o.GetComponent<Text>()?.text.Length > 0)
				screen.AppendLine(o.GetComponent<Text>().text);
			if ((o.GetComponent<Canvas>() ?? (Behaviour)o.GetComponent<Image>())?.enabled == true)
				screen.AppendLine("[" + o.name + "]");
			if (o.name.EndsWith("Static(Clone)"))
				screen.AppendLine("colour: " + o.name.Replace("Static(Clone)", "") + ", segments left: " + o.children.Count(Engine.objects.Contains));
		}
		if (GameObject.Find("Floor") == null)
			return screen.ToString();
		GameObject[] cubes = GameObject.FindGameObjectsWithTag("Cube");
		for (int y = 11; y >= 0; y--)
		{
			screen.Append(y.ToString().PadLeft(2) + " ");
			for (int x = 0; x < 5; x++)
				screen.Append(cubes.FirstOrDefault(c => Math.Round(c.transform.position.x) == x && Math.Round(c.transform.position.y) == y)?.name[4] ?? '.');
			screen.AppendLine();
		}
		return screen.AppendLine("   01234").ToString();
	}
}
