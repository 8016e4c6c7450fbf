/*
 * Checks the Game scene's rules through the Play helpers and Program.Command strings: tiles,
 * waves, bonuses, the player's walk, dash, slash, damage and falls, the HUD, tutorial, camera
 * shake and sound manager. Each test begins with Play.Scene, which resets the engine and seeds the
 * random layout with 7, so the same commands give the same layout. The player starts at (8.5,
 * 2.8), and Play.Tile matches tiles by exact whole-number positions.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class GameTests
{
    static string Run(string command) => Program.Command(command);
    static Vector3 Position => Play.Player.transform.position;

    [Fact]
    public void Board_lays_the_spawn_tiles_and_keeps_the_centre_whole()
    {
        Play.Scene("Game");
        // The four tiles around the start (8.5, 2.8) are spawn tiles, and the 6 by 6 block from
        // (6, 1) to (11, 6) has no hole.
        foreach (var (x, y) in new[] { (8, 2), (8, 3), (9, 2), (9, 3) })
            Assert.StartsWith("PlayerSpawn", Play.Tile(x, y).name);
        for (int x = 6; x <= 11; x++)
            for (int y = 1; y <= 6; y++)
                Assert.NotNull(Play.Tile(x, y));
        // 17 * 9 = 153 is a full board, so up to 13 tiles may be missing.
        Assert.InRange(GameObject.FindGameObjectsWithTag("Ground").Length, 140, 17 * 9);
    }

    [Fact]
    public void Waves_show_a_warning_then_send_a_bombinos()
    {
        Play.Scene("Game");
        // After 540 frames the first enemy is counted and its warning stands, but the Bombinos
        // comes only within the next 60 frames, as the warning goes.
        Run("540");
        Assert.Equal(1, Play.Board.cptEnemy);
        Assert.NotNull(GameObject.Find("Warning(Clone)"));
        Assert.Equal(0, Play.Count("Enemy", "Bombinos"));
        Run("60");
        Assert.Null(GameObject.Find("Warning(Clone)"));
        Assert.Equal(1, Play.Count("Enemy", "Bombinos"));
    }

    [Theory]
    [InlineData(2, "Minouche")]
    [InlineData(6, "Barilabomb")]
    public void Waves_send_the_stage_kind_by_count(int spawned, string kind)
    {
        Play.Scene("Game");
        // Setting the count skips ahead: after 2 spawned the next is a Minouche, after 6 a
        // Barilabomb.
        Play.Board.cptEnemy = spawned;
        Run("660");
        Assert.Equal(1, Play.Count("Enemy", kind));
    }

    [Fact]
    public void Bonuses_come_up_to_three_before_eight_enemies()
    {
        Play.Scene("Game");
        // Play's markers stop new enemies, so the count stays below eight and the cap at three.
        Play.HoldEnemies();
        Run("3600");
        Assert.Equal(3, Play.Count("Bonus", ""));
    }

    [Fact]
    public void Bonuses_come_up_to_five_after_eight_enemies_and_hearts_only_when_hurt()
    {
        Play.Scene("Game");
        Play.HoldEnemies();
        // A count of 8 lifts the cap to five, and at full life no heart is among them.
        Play.Board.cptEnemy = 8;
        Run("3600");
        Assert.Equal(5, Play.Count("Bonus", ""));
        Assert.Equal(0, Play.Count("Bonus", "Heart"));
        // After half a life is lost and the bonuses are cleared, at least one heart comes.
        Play.Player.UpdateLife(-0.5f, false);
        foreach (GameObject bonus in GameObject.FindGameObjectsWithTag("Bonus"))
            Object.Destroy(bonus);
        Run("3600");
        Assert.NotEqual(0, Play.Count("Bonus", "Heart"));
    }

    [Fact]
    public void Move_goes_the_held_way_and_turns_the_player()
    {
        Play.Scene("Game");
        // 20 frames right carry the player from 8.5 past 9.2, then 5 frames left turn him by
        // setting localScale.x to -1.
        Run("20 Horizontal=1");
        float x = Position.x;
        Assert.True(x > 9.2f && Play.Player.facingRight);
        Run("5 Horizontal=-1");
        Assert.True(Position.x < x && !Play.Player.facingRight && Play.Player.transform.localScale.x == -1);
    }

    [Fact]
    public void Dash_rushes_the_held_way_and_leaves_a_trail()
    {
        Play.Scene("Game");
        // One frame of Dash lifts the player more than 1 unit above 2.8 within two more frames,
        // and the trail piece keeps the default GameObject name.
        Run("1 Vertical=1 Dash");
        Run("2");
        Assert.True(Position.y > 3.8f);
        Assert.Equal("Ghost", GameObject.Find("New Game Object").GetComponent<SpriteRenderer>().sortingLayerName);
    }

    [Fact]
    public void A_dash_crosses_a_hole_where_a_walk_falls()
    {
        Play.Scene("Game");
        for (int y = -1; y < 8; y++)
            Object.Destroy(Play.Tile(10, y));
        Play.Player.transform.position = new Vector3(9.2f, 2.8f, 0);
        // With column x = 10 cleared, a dash from 9.2 passes 10.6 without a fall, while 20 frames
        // walking back left drop him into the hole.
        Run("1 Horizontal=1 Dash");
        Run("10");
        Assert.True(Position.x > 10.6f && !Play.Player.fall);
        Run("20 Horizontal=-1");
        Assert.True(Play.Player.fall);
    }

    [Fact]
    public void A_dash_into_a_dead_enemy_knocks_it_away()
    {
        Play.Scene("Game");
        Bombinos enemy = Play.Spawn<Bombinos>(Play.Board.enemyBombino, 9.4f, 2.8f);
        Barilabomb barilabomb = Play.Spawn<Barilabomb>(Play.Board.enemyBarilabomb, 10, 2.8f);
        Run("1");
        // 30 frames after the slash, a dash knocks the dead Bombinos from 9.4 past 10.5, while the
        // dead Barilabomb stays at 10.
        Run("1 Attack");
        Run("30");
        Run("1 Horizontal=1 Dash");
        Run("30");
        Assert.True(enemy.IsDead && enemy.transform.position.x > 10.5f);
        Run("1 Horizontal=1 Dash");
        Run("15");
        Assert.True(barilabomb.IsDead && barilabomb.transform.position.x == 10);
        // The 78 frames after the attack stay below the 100 after which the explosion test still
        // finds the player at 3.
        Assert.Equal(3, Play.Player.GetLife());
    }

    [Fact]
    public void Attack_puts_the_slash_on_the_facing_side_and_kills_the_enemy_there()
    {
        Play.Scene("Game");
        Bombinos enemy = Play.Spawn<Bombinos>(Play.Board.enemyBombino, 9.4f, 2.8f);
        Run("1");
        Run("1 Attack");
        // From 8.5 facing right the slash sits 0.9 ahead at 9.4; the enemy dies a frame later, and
        // timeScale is then 0.
        Assert.Equal(9.4f, Play.Player.AttackSlash.transform.position.x, 3);
        Assert.False(enemy.IsDead);
        Run("1");
        Assert.True(enemy.IsDead);
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void The_slash_ends_with_its_animation_and_can_come_again()
    {
        Play.Scene("Game");
        Slash slash = Play.Player.AttackSlash;
        Run("1 Attack");
        Run("10");
        // The slash is still up after 10 frames and off by 30, then comes back on the left at 8.5
        // - 0.9 = 7.6.
        Assert.True(slash.isActive());
        Run("20");
        Assert.False(slash.isActive() || slash.enabled);
        Run("1 Horizontal=-1 Attack");
        Run("1");
        Assert.True(slash.isActive());
        Assert.Equal(8.5f - 0.9f, slash.transform.position.x, 1);
    }

    [Fact]
    public void A_killed_enemy_explodes_hurting_the_player_and_the_tiles_under_it()
    {
        Play.Scene("Game");
        Play.Spawn<Bombinos>(Play.Board.enemyBombino, 9.4f, 2.8f);
        // Between 100 and 130 frames after the attack the explosion takes half a life, leaves tile
        // (9, 3) at life 2 and breaks (10, 3), set to life 1.
        Play.Tile(10, 3).GetComponent<GroundTile>().life = 1;
        Run("1");
        Run("1 Attack");
        Run("100");
        Assert.Equal(3, Play.Player.GetLife());
        Run("30");
        Assert.Equal(2.5f, Play.Player.GetLife());
        Assert.Equal(2, Play.Tile(9, 3).GetComponent<GroundTile>().life);
        Assert.Null(Play.Tile(10, 3));
        Run("60");
        Assert.Equal(0, Play.Count("Enemy", "Bombinos"));
    }

    [Fact]
    public void A_tile_refuses_enemies_near_the_player_and_breaks_into_a_hole_that_wood_fills()
    {
        Play.Scene("Game");
        Play.HoldEnemies();
        // A tile by the start refuses a Bombinos; (11, 5) takes one, breaks a frame after damage
        // equal to its life, and within 2400 frames holds wood.
        Assert.False(Play.Tile(9, 3).GetComponent<GroundTile>().AddBombino(Play.Board.enemyBombino));
        GroundTile tile = Play.Tile(11, 5).GetComponent<GroundTile>();
        Assert.True(tile.AddBombino(Play.Board.enemyBombino));
        tile.UpdateDamage(tile.life);
        Run("1");
        Assert.Null(Play.Tile(11, 5));
        Run("2400");
        Assert.StartsWith("Wood", Play.Tile(11, 5).name);
    }

    [Fact]
    public void Bombinos_wanders_while_barilabomb_stands_and_fires()
    {
        Play.Scene("Game");
        Bombinos bombinos = Play.Spawn<Bombinos>(Play.Board.enemyBombino, 7, 5);
        Barilabomb barilabomb = Play.Spawn<Barilabomb>(Play.Board.enemyBarilabomb, 11, 5);
        // After 140 frames the Bombinos has left (7, 5), while the Barilabomb still stands at (11,
        // 5) and has fired.
        Run("140");
        Assert.NotEqual(new Vector2(7, 5), (Vector2)bombinos.transform.position);
        Assert.Equal(new Vector2(11, 5), (Vector2)barilabomb.transform.position);
        Assert.NotNull(GameObject.Find("Cannonball(Clone)"));
    }

    [Fact]
    public void A_cannonball_flies_at_the_player_and_hits_him()
    {
        Play.Scene("Game");
        // From 11.5 on the player's row a cannonball hits within 240 frames for half a life and is
        // gone.
        Play.Spawn<Barilabomb>(Play.Board.enemyBarilabomb, 11.5f, 2.8f);
        Run("240");
        Assert.Equal(2.5f, Play.Player.GetLife());
        Assert.Null(GameObject.Find("Cannonball(Clone)"));
    }

    [Fact]
    public void Touching_a_live_enemy_hurts_pushes_and_leaves_a_short_invincibility()
    {
        Play.Scene("Game");
        // A live Bombinos 0.4 to the right costs half a life in two frames, pushes the player left
        // of 8.5 and tints him; a second one placed on him then costs nothing.
        Play.Spawn<Bombinos>(Play.Board.enemyBombino, 8.9f, 2.8f);
        Run("2");
        Assert.Equal(2.5f, Play.Player.GetLife());
        Assert.True(Position.x < 8.5f);
        Assert.True(Play.Player.GetComponent<SpriteRenderer>().color.g < 0.5f);
        Play.Spawn<Bombinos>(Play.Board.enemyBombino, Position.x, Position.y + 0.3f);
        Run("2");
        Assert.Equal(2.5f, Play.Player.GetLife());
    }

    [Fact]
    public void A_fall_costs_the_player_a_life_and_destroys_an_enemy()
    {
        Play.Scene("Game");
        Play.Spawn<Bombinos>(Play.Board.enemyBombino, 20, 3);
        Play.Spawn<Minouche>(Play.Board.enemyMinouche, 20, 3);
        // Walking down off the board costs a life and respawns at (8.5, 2.8), with both enemies at
        // (20, 3) gone; from 1 life a fall leaves 0.
        Run("100 Vertical=-1");
        Run("120");
        Assert.Equal(2, Play.Player.GetLife());
        Assert.Equal(new Vector2(8.5f, 2.8f), (Vector2)Position);
        Assert.Equal(0, Play.Count("Enemy", "Bombinos") + Play.Count("Enemy", "Minouche"));
        Play.Player.UpdateLife(-1, false);
        Run("100 Vertical=-1");
        Run("60");
        Assert.Equal(0, Play.Player.GetLife());
    }

    [Fact]
    public void A_coin_adds_golds_to_the_hud()
    {
        Play.Scene("Game");
        // A coin under the player gives 5 golds from 0 in one frame and is removed.
        Play.Tile(9, 3).GetComponent<GroundTile>().AddBonus(Play.Board.coin);
        Play.Player.transform.position = new Vector3(9, 3.2f, 0);
        Run("1");
        Assert.Equal(5, Play.Hud.golds);
        Assert.Equal(0, Play.Count("Bonus", ""));
    }

    [Fact]
    public void A_heart_gives_life_up_to_the_most_and_nothing_is_taken_while_falling()
    {
        Play.Scene("Game");
        // From 2.5 a heart gives back only the half up to 3; with fall set, the coin stays and
        // golds stay 0.
        Play.Player.UpdateLife(-0.5f, false);
        Play.Tile(9, 3).GetComponent<GroundTile>().AddBonus(Play.Board.heart);
        Play.Player.transform.position = new Vector3(9, 3.2f, 0);
        Run("1");
        Assert.Equal(3, Play.Player.GetLife());
        Play.Player.fall = true;
        Play.Tile(9, 3).GetComponent<GroundTile>().AddBonus(Play.Board.coin);
        Run("1");
        Assert.Equal(0, Play.Hud.golds);
        Assert.Equal(1, Play.Count("Bonus", "Coin"));
    }

    [Fact]
    public void Hud_shows_life_in_half_hearts_and_the_golds()
    {
        Play.Scene("Game");
        // 3 - 1.5 = 1.5 fills the hearts as 1, 0.5 and 0.
        Play.Player.UpdateLife(-1.5f, false);
        Play.Hud.golds = 7;
        Run("1");
        Assert.Equal(new[] { 1f, 0.5f, 0f }, Play.Hud.hearts.Select(h => h.fillAmount));
        Assert.Equal("7", Play.Hud.goldsText.text);
    }

    [Fact]
    public void The_tutorial_freezes_the_first_game_until_attack_and_pause_freezes_it_again()
    {
        Play.Scene("Game", tutoSeen: false);
        Image overlay = GameObject.Find("Tuto").GetComponent<Image>();
        // Unseen, the tutorial holds the player at 8.5 through 30 frames of walking; Attack closes
        // it and stores tuto = 1, and Pause brings back the overlay with timeScale 0.
        Run("30 Horizontal=1");
        Assert.True(overlay.enabled && GameManager.instance.paused);
        Assert.Equal(8.5f, Position.x);
        Run("1 Attack");
        Assert.False(overlay.enabled || GameManager.instance.paused);
        Assert.Equal(1, PlayerPrefs.GetInt("tuto"));
        Run("1 Pause");
        Assert.True(overlay.enabled && GameManager.instance.paused && Time.timeScale == 0);
    }

    [Fact]
    public void The_camera_shakes_then_comes_back()
    {
        Play.Scene("Game");
        Transform camera = Camera.main.transform;
        Vector3 start = camera.position;
        // The shake moves the camera on the next frame and puts it back exactly within 10 more.
        Camera.main.GetComponent<CameraManager>().CameraShake(0.1f, 0.7f);
        Run("1");
        Assert.NotEqual(start, camera.position);
        Run("10");
        Assert.Equal(start, camera.position);
    }

    [Fact]
    public void Sound_plays_round_robin_survives_scene_loads_and_stops()
    {
        Play.Scene("Game");
        SoundManager sound = SoundManager.instance;
        AudioClip a = new AudioClip(), b = new AudioClip(), c = new AudioClip(), d = new AudioClip();
        // Three effect sources take clips in turn: a, b and c fill them, then d takes a's source
        // back, giving d, b, c; b's pitch moves off 1 within 0.95 to 1.05.
        sound.RandomizeSfx(a);
        sound.RandomizeSfx(b);
        sound.PlaySingle(c);
        sound.RandomizeSfx(d);
        Assert.Equal(new[] { d, b, c }, sound.efxSources.Select(s => s.clip));
        Assert.InRange(sound.efxSources[1].pitch, 0.95f, 1.05f);
        Assert.NotEqual(1, sound.efxSources[1].pitch);
        // The load happens at the end of a frame, so frames must run; the same manager then
        // remains with no second copy, and after StopManager the instance is null a frame later.
        SceneManager.LoadScene("Game");
        Run("2");
        Assert.Same(sound, SoundManager.instance);
        Assert.Single(GameObject.FindGameObjectsWithTag("Untagged").Where(g => g.name == "SoundManager"));
        sound.StopManager();
        Assert.False(sound.musicSource.isPlaying);
        Run("1");
        Assert.True(SoundManager.instance == null);
    }
}
