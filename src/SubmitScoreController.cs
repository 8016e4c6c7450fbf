/*
 * Sends the game-over score with a player name to a web endpoint and shows the reply.
 * ButtonClicked steps through a three-value state: 0 sends and turns the button into Cancel, 1
 * cancels and hides the panel, and 2 hides it after the reply.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class SubmitScoreController : MonoBehaviour
{
	public Text messageBoxText;
	public GameObject inputField;
	public Button messageBoxButton;
	public int score;

	public int state; // 0 = can, 1= submitting, 2 = done

	string playerName = "AAA";

	public string PlayerName
	{
		get { return playerName; }
		set { playerName = value; }
	}

	// Use this for initialization
	void Start()
	{
		// Player writes this score before loading the GameOver scene.
		score = PlayerPrefs.GetInt("score");
	}

	// Update is called once per frame
	void Update()
	{
	}

	public void ButtonClicked()
	{
		switch (state)
		{
			case 0: SendScore();
				break;
			case 1: CancelScoreSend();
				break;
			case 2: this.gameObject.SetActive(false);
				break;
		}
	}

	public void SendScore()
	{
		inputField.gameObject.SetActive(false);
		messageBoxText.text = "Submitting...";
		messageBoxButton.GetComponentInChildren<Text>().text = "Cancel";
		StartCoroutine(NetSend());
		state = 1;
	}

	public void CancelScoreSend()
	{
		StopCoroutine(NetSend());
		state = 0;
		messageBoxText.text = "Enter your name :";
		messageBoxButton.GetComponentInChildren<Text>().text = "Submit";
		inputField.gameObject.SetActive(true);
		this.gameObject.SetActive(false);
	}


    IEnumerator NetSend()
	{
		// The name is escaped so it fits in the query string.
		string url = "http://scores.example/ld42/index.php?name=" + WWW.EscapeURL(playerName) + "&score=" +score;
		Debug.Log(url);
		WWW www = new WWW(url);

		yield return www;

		// The server's reply text is shown as the message.
		messageBoxText.text = www.text;

		StopAllCoroutines();
		messageBoxButton.GetComponentInChildren<Text>().text = "OK !";
		state = 2;
	}
}
