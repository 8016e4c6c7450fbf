/*
 * Tests the title menu by loading the Title scene through Play and driving it with text commands
 * sent to Program.Command. Each test checks either the command's returned string or the state of
 * the menu objects.
 */
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class TitleTests
{
    /// <summary>
    /// Returns the command's output text, which the last two tests compare against a prefix or an
    /// exact value.
    /// </summary>
    static string Run(string command) => Program.Command(command);

    [Fact]
    public async Task Title_start_clears_the_tutorial_key_and_shows_the_leaderboard()
    {
        // Submits a score over HTTP before the scene loads, so the leaderboard is expected to end
        // up containing the line "Zed 99".
        await new HttpClient().GetStringAsync($"http://127.0.0.1:{Play.Port}/?name=Zed&score=99");
        Play.Scene("Title");
        Run("1");
        Assert.False(PlayerPrefs.HasKey("tuto"));
        Assert.Contains("Zed 99\n", Object.FindObjectOfType<TitleMenu>().Score.GetComponentInChildren<Text>().text);
    }

    [Fact]
    public void Scores_shows_and_HideScores_hides_the_panel()
    {
        Play.Scene("Title");
        TitleMenu menu = Object.FindObjectOfType<TitleMenu>();
        Run("click Scores");
        // Scores must turn on all three objects together, and HideScores must turn all three off.
        Assert.True(menu.Score.activeSelf && menu.Panel.activeSelf && menu.ScoreButton.activeSelf);
        Run("click HideScores");
        Assert.False(menu.Score.activeSelf || menu.Panel.activeSelf || menu.ScoreButton.activeSelf);
    }

    [Fact]
    public void PlayGame_loads_the_game()
    {
        Play.Scene("Title");
        Assert.StartsWith("[Game]", Run("click PlayGame"));
        Assert.NotNull(Play.Player);
    }

    [Fact]
    public void Exit_quits()
    {
        Play.Scene("Title");
        Assert.Equal("[quit]", Run("click Exit"));
    }
}
