/*
 * Runs the title screen: on start it clears the "tuto" preference so the tutorial overlay shows
 * again in the game, then fetches the score page and puts its text into Score's child Text;
 * buttons load the Game scene, show or hide the score widgets, or quit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TitleMenu : MonoBehaviour
{
    public GameObject Score;
    public GameObject Panel;
    public GameObject ScoreButton;

    // Use this for initialization
    IEnumerator Start()
    {
        PlayerPrefs.DeleteKey("tuto");
        WWW www = new WWW("http://highscores.example/ld42/index.php");
        // Start runs as a coroutine, so the label is set only after the request finishes.
        yield return www;
        Score.GetComponentInChildren<Text>().text = www.text;
    }
	
    public void PlayGame()
    {
        SceneManager.LoadScene("Game");
    }

    public void Scores()
    {
        Score.SetActive(true);
        Panel.SetActive(true);
        ScoreButton.SetActive(true);
        
    }

    public void HideScores()
    {
        Score.SetActive(false);
        Panel.SetActive(false);
        ScoreButton.SetActive(false);
    }

    public void Exit()
    {
        Application.Quit();
    }
}
