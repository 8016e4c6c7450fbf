/*
 * Plays games to their end through Program.Command and checks the game-over panel: the score it
 * shows, the leaderboard submit with its reply and hide, the cancel while sending, and the score
 * list the title scene shows afterwards.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class GameOverTests
{
    static string Run(string command) => Program.Command(command);

    [Fact]
    public void Game_over_saves_spawned_enemies_plus_golds_then_loads_the_panel()
    {
        Play.Scene("Game");
        // The score of 7 expected below is these 3 spawned enemies plus 4 golds, and -3 takes a
        // fresh player's whole life of 3.
        Play.Board.cptEnemy = 3;
        Play.Hud.golds = 4;
        Play.Player.UpdateLife(-3, true);
        // Though right is held, the dead player stays at the start x of 8.5.
        Run("10 Horizontal=1");
        Assert.Equal(8.5f, Play.Player.transform.position.x);
        Assert.StartsWith("[Game]", Run("100"));
        Assert.Equal("[GameOver] score 7 | Enter your name : | button \"Submit\" | name field shown", Run("30"));
    }

    [Fact]
    public void A_fall_at_the_last_life_ends_the_game()
    {
        Play.Scene("Game");
        Play.Player.UpdateLife(-2, false);
        Run("100 Vertical=-1");
        Assert.StartsWith("[GameOver] score 0", Run("200"));
    }

    [Fact]
    public void Submit_sends_the_escaped_name_and_score_shows_the_reply_and_then_hides()
    {
        Play.Scene("Game");
        Play.Hud.golds = 12;
        Play.Player.UpdateLife(-3, true);
        // 130 frames covers the 100 plus 30 after which the first test finds the panel.
        Run("130");
        Run("type Ann & Bo");
        Assert.Matches("^\\[GameOver\\] score 12 \\| Ann & Bo: rank \\d+ of \\d+ \\| button \"OK !\" \\| name field hidden$", Run("click ButtonClicked"));
        Assert.Equal("[GameOver] panel hidden", Run("click ButtonClicked"));
        Play.Scene("Title");
        Run("1");
        Assert.Contains("Ann & Bo 12\n", Object.FindObjectOfType<TitleMenu>().Score.GetComponentInChildren<Text>().text);
    }

    [Fact]
    public void A_click_while_sending_cancels_restores_the_form_and_hides_the_panel()
    {
        Play.Scene("GameOver");
        SubmitScoreController submit = Object.FindObjectOfType<SubmitScoreController>();
        submit.ButtonClicked();
        // State 1 is sending, and a second click puts it back to 0.
        Assert.Equal(1, submit.state);
        Assert.Equal("Submitting...", submit.messageBoxText.text);
        submit.ButtonClicked();
        Assert.Equal(0, submit.state);
        Assert.Equal("Submit", submit.messageBoxButton.GetComponentInChildren<Text>().text);
        Assert.True(submit.inputField.activeSelf);
        Assert.False(submit.gameObject.activeSelf);
        Run("5");
        Assert.Equal("Enter your name :", submit.messageBoxText.text);
    }
}
