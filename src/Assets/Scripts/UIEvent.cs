using UnityEngine;
using UnityEngine.UI;

public class UIEvent : MonoBehaviour 
{
	int page = 1; // счетчик для повтора туториала.

	public void Update ()
	{
		// GetKey stays true while Escape is held. In the menu it quits; in the game scene it
		// returns to the menu.
		if (Input.GetKey (KeyCode.Escape) && Application.loadedLevelName == "Menu")
		{
			Application.Quit ();
		}
		if (Input.GetKey (KeyCode.Escape) && Application.loadedLevelName == "GameScene")
		{
			Application.LoadLevel ("Menu");
		}
	}

	/// <summary>
	/// запуск игры.
	/// </summary>
	public void start ()
	{
		Application.LoadLevel ("GameScene");
	}

	/// <summary>
	/// запуск туториала.
	/// </summary>
	public void turorial ()
	{
		Application.LoadLevel ("Tutorial");
	}

	/// <summary>
	/// выход из игры.
	/// </summary>
	public void exitGame()
	{
		// Clears the ad timestamp, so the next launch shows no ad.
		MyAd.Quit ();
		Application.Quit ();
	}

	/// <summary>
	/// выход в меню.
	/// </summary>
	public void exitLevel ()
	{
		Application.LoadLevel ("Menu");
	}

	/// <summary>
	/// перезапуск игры.
	/// </summary>
	public void repeat ()
	{
		// Reloads the current scene, and MainGame.Start then resets the statics.
		Application.LoadLevel (Application.loadedLevel);
	}

	/// <summary>
	/// следующая страница туториала.
	/// </summary>
	public void next ()
	{
		// The tutorial has two pages. The first tap reveals img2, and the second returns to the
		// menu.
		if (page == 1) 
		{
			GameObject.Find("img2").GetComponent<Image>().enabled = true;
			page = 2;
		} 
		else 
		{
			Application.LoadLevel ("Menu");
		}
	}
}
