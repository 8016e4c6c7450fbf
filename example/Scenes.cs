// What the engine's scene files would hold: the objects of the Title, Game and GameOver scenes,
// their components and field values, and the prefabs. Art is blank placeholders.
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    public static void Register()
    {
        Engine.RegisterScene("Title", Title);
        Engine.RegisterScene("Game", Game);
        Engine.RegisterScene("GameOver", GameOver);
    }

    static GameObject Make(string name, string tag = "Untagged", float size = 0, Transform parent = null, float x = 0, float y = 0)
    {
        var go = new GameObject(name) { tag = tag };
        go.transform.position = new Vector3(x, y, 0);
        if (size > 0)
            go.AddComponent<BoxCollider2D>().size = new Vector2(size, size);
        go.AddComponent<SpriteRenderer>();
        if (parent != null)
        {
            go.transform.position += parent.position;
            go.transform.SetParent(parent);
        }
        return go;
    }

    static Text Label(string name, Transform parent, string text = "")
    {
        Text label = Make(name, parent: parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    static void Title()
    {
        TitleMenu menu = Make("TitleMenu").AddComponent<TitleMenu>();
        menu.Score = Make("Score");
        Label("ScoreText", menu.Score.transform);
        menu.Panel = Make("Panel");
        menu.ScoreButton = Make("ScoreButton");
        menu.Score.SetActive(false);
        menu.Panel.SetActive(false);
        menu.ScoreButton.SetActive(false);
    }

    static void GameOver()
    {
        SubmitScoreController submit = Make("SubmitScore").AddComponent<SubmitScoreController>();
        submit.messageBoxText = Label("Message", submit.transform, "Enter your name :");
        submit.inputField = Make("InputField", parent: submit.transform);
        submit.messageBoxButton = Make("Button", parent: submit.transform).AddComponent<Button>();
        Label("ButtonText", submit.messageBoxButton.transform, "Submit");
    }

    // A walking bomb: tag Enemy, a body, a collider, its feet (fallCollision) and its explosion.
    static GameObject Enemy<T>(string name, GameObject explosion, GameObject cannonball = null) where T : Enemy, new()
    {
        GameObject go = Make(name, "Enemy", 0.6f);
        go.AddComponent<Rigidbody2D>();
        go.AddComponent<Animator>();
        dynamic enemy = go.AddComponent<T>();
        enemy.fallCollision = Make("FallCollision", parent: go.transform, y: -0.25f);
        enemy.fallCollision.AddComponent<BoxCollider2D>().size = new Vector2(0.2f, 0.1f);
        enemy.ExplosionWhenDie = explosion;
        enemy.whiteMaterial = new Material();
        if (cannonball != null)
            enemy.cannonball = cannonball;
        return Engine.Prefab(go);
    }

    static GameObject Tile(string name, int life, GameObject warning)
    {
        GroundTile tile = Make(name, "Ground", 1).AddComponent<GroundTile>();
        tile.life = life;
        tile.warning = warning;
        return Engine.Prefab(tile.gameObject);
    }

    static GameObject Bonus(string name, int golds, float life = 0)
    {
        Bonus bonus = Make(name, "Bonus", 0.5f).AddComponent<Bonus>();
        bonus.golds = golds;
        bonus.life = life;
        return Engine.Prefab(bonus.gameObject);
    }

    static void Game()
    {
        SoundManager sound = Make("SoundManager").AddComponent<SoundManager>();
        sound.efxSources = new[] { sound.gameObject.AddComponent<AudioSource>(), sound.gameObject.AddComponent<AudioSource>(), sound.gameObject.AddComponent<AudioSource>() };
        sound.musicSource = sound.gameObject.AddComponent<AudioSource>();
        sound.musicSource.Play();

        GameObject camera = Make("Main Camera", "MainCamera", x: 8, y: 3.5f);
        camera.AddComponent<Camera>();
        camera.AddComponent<CameraManager>();

        Hud hud = Make("Hud").AddComponent<Hud>();
        hud.hearts = new[] { Make("Heart1", parent: hud.transform).AddComponent<Image>(), Make("Heart2", parent: hud.transform).AddComponent<Image>(), Make("Heart3", parent: hud.transform).AddComponent<Image>() };
        hud.goldsText = Label("Golds", hud.transform, "0");

        GameObject player = Make("Player", "Player", 0.5f, x: 8.5f, y: 2.8f);
        player.AddComponent<Rigidbody2D>();
        player.AddComponent<Animator>();
        Player script = player.AddComponent<Player>();
        GameObject slash = Make("Slash", "Attack", 0.8f);
        slash.AddComponent<Animator>().states["Attack"] = ("Slash", 0.3f);
        Slash slashScript = slash.AddComponent<Slash>();
        script.AttackSlash = slashScript;
        script.fallCollision = Make("FallCollision", parent: player.transform, y: -0.35f);
        script.fallCollision.AddComponent<BoxCollider2D>().size = new Vector2(0.3f, 0.1f);
        script.invincibilityBlinkCurve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(0.1f, 0), new Keyframe(0.2f, 1), new Keyframe(0.3f, 0), new Keyframe(0.4f, 1));

        GameObject tuto = Make("Tuto");
        tuto.AddComponent<Image>().enabled = false;
        tuto.AddComponent<Tuto>();

        GameObject warning = Make("Warning");
        warning.AddComponent<Warning>();
        Engine.Prefab(warning);
        GameObject explosion = Engine.Prefab(Make("Explosion"));
        GameObject cannonball = Make("Cannonball", size: 0.3f);
        cannonball.AddComponent<Cannonball>();
        Engine.Prefab(cannonball);

        GameObject manager = Make("GameManager");
        BoardManager board = manager.AddComponent<BoardManager>();
        board.columns = 17;
        board.rows = 8;
        board.playerSpawn = Tile("PlayerSpawn", 3, warning);
        board.hayTiles = new[] { Tile("Hay", 1, warning) };
        board.grassTiles = new[] { Tile("Grass", 2, warning) };
        board.rockTiles = new[] { Tile("Rock", 3, warning) };
        board.wallTiles = new GameObject[0];
        board.hammerTile = Tile("Wood", 1, warning);
        board.enemyBombino = Enemy<Bombinos>("Bombinos", explosion);
        board.enemyMinouche = Enemy<Minouche>("Minouche", explosion);
        board.enemyBarilabomb = Enemy<Barilabomb>("Barilabomb", explosion, cannonball);
        board.smallCoin = Bonus("SmallCoin", 1);
        board.coin = Bonus("Coin", 5);
        board.diamond = Bonus("Diamond", 20);
        board.heart = Bonus("Heart", 0, 1);
        manager.AddComponent<GameManager>();
    }
}
