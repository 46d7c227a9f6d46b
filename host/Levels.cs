// The game's two levels, built in code in place of Unity's scenes, which are not in the repository: the objects
// the scripts look up and the jobs need, no more. Art is a blank placeholder sprite.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Levels
{
    static readonly Sprite art = new Sprite("blank");

    /// <summary>The loaded level's buttons: the command that taps each, and what the tap calls.</summary>
    public static List<(string command, GameObject button, Action click)> buttons = new List<(string, GameObject, Action)>();
    /// <summary>What the screen shows: the UI, and in GamePlay the strip, the player and the chasing enemy.</summary>
    public static GameObject ui, strip, player, enemy;

    public static void BuildHome()
    {
        buttons.Clear();
        ui = new GameObject("UI");
        strip = null;
        Home home = new GameObject("Home").AddComponent<Home>();
        GameObject menu = Make("Menu", ui, 0, 0, false);
        Button("play", menu, home.BtnPlay);
        GameObject banner = Make("Banner", ui);
        Button("close", banner, home.BtnCloseBanner);
        home.uiRoot = new[] { menu, banner };
    }

    public static void BuildGamePlay()
    {
        buttons.Clear();
        ui = new GameObject("UI");
        MainGUI gui = new GameObject("Scripts").AddComponent<MainGUI>();
        gui.sounds = new[] { "splash", "music", "bite", "jump", "flap" }.Select(n => new GameObject(n).AddComponent<AudioSource>()).ToList();
        player = new GameObject("Player");
        Controller controller = player.AddComponent<Controller>();
        gui.btnInGame = new List<GameObject>
        {
            Button("one", ui, controller.BtnOneStep), Button("two", ui, controller.BtnTwoStep),
            Button("sound", ui, gui.BtnOnSound, "SoundOn"), Button("sound", ui, gui.BtnOffSound, "SoundOff"),
            Button("pause", ui, gui.BtnPause), Make("Life", ui, 0, 0, false)
        };
        controller.lblScore = Label("ScoreLabel", ui, "0");
        gui.pauseScreen = Make("PauseScreen", ui, 0, 0, false);
        Button("resume", gui.pauseScreen, gui.BtnResume);
        Button("restart", gui.pauseScreen, controller.BtnPlay);
        GameObject over = gui.gameOverScreen = controller.gameOverScreen = Make("GameOverScreen", ui);
        gui.lblGameOver = new List<UILabel> { Label("YourScore", over, ""), Label("Best", over, "") };
        gui.madle = Make("Medal", over).AddComponent<UISprite>();
        gui.madle.spriteName = "bronzemedal";
        Button("share", over, gui.FBShare);
        Button("board", over, gui.BtnShowLeaderBoard);
        Button("again", over, gui.BtnPlay);
        GameObject board = gui.LeaderBoardScreen = Make("LeaderBoardScreen", ui, 0, 0, false);
        Button("back", board, gui.BtnBackLeader);
        gui.loadingSprite = Make("Loading", board, 0, 0, false);
        GameObject scroll = Make("ScrollView", board);
        scroll.AddComponent<UIScrollView>();
        gui.gridLeaderBoard = Make("Grid", scroll);
        gui.gridLeaderBoard.AddComponent<UIGrid>();
        gui.prfbLeaderBoard = GameObject.Prefab("Row");
        Label("Name", gui.prfbLeaderBoard, "");
        Label("Score", gui.prfbLeaderBoard, "");

        player.transform.localPosition = new Vector3(0, 30);
        player.AddComponent<Player>();
        player.AddComponent<UI2DSprite>();
        Animated(player);
        Box(player, 60, 60);
        // A hop at velocity 7 lands in about 0.3 s.
        player.AddComponent<Rigidbody2D>().gravityScale = 4.75f;

        strip = Make("Strip", null);
        enemy = Make("MainEnemy", strip, -120, 0, false);
        MainEnemy chaser = enemy.AddComponent<MainEnemy>();
        Box(enemy, 60, 60, true);
        enemy.AddComponent<Rigidbody2D>().isKinematic = true;
        TweenPosition tween = enemy.AddComponent<TweenPosition>();
        tween.enabled = false;
        tween.onFinished = chaser.StopAnim;
        GameObject sprite = Make("EnemySprite", enemy, 0, 30);
        sprite.AddComponent<EnemyAttack>();
        sprite.AddComponent<UI2DSprite>();
        Animated(sprite);
        Box(sprite, 60, 60);
        // Its hop at velocity 3.5 lands in about 0.42 s, once its 0.4 s tween has ended.
        sprite.AddComponent<Rigidbody2D>().gravityScale = 1.7f;
        chaser.mainEnemy = new List<GameObject> { enemy, sprite };
        chaser.defaultSprite = art;

        controller.player = player;
        controller.parent = strip;
        controller.mainEnemy = enemy;
        controller.defaultSprite = art;
        controller.startStone = new List<GameObject> { Cell(Make("StartStone", strip, -120, -50)), Cell(Make("StartStone", strip, 0, -50)) };
        controller.sounds = new List<AudioSource> { gui.sounds[3], gui.sounds[4] };
        controller.wakeupAnim = new[] { art, art, art, art };
        controller.BG = new List<GameObject> { Make("BG", null), Make("BG", null, 800, 0) };
        controller.supportType = Pieces();

        // Below the enemy's path, at the left edge.
        GameObject destroyer = Make("Destroyer", null, -960, -50);
        destroyer.AddComponent<Destroyer>();
        Box(destroyer, 120, 60);
        destroyer.AddComponent<Rigidbody2D>().isKinematic = true;
        Box(Make("Base", null, -1080, -50), 120, 60);
    }

    /// <summary>
    /// The twelve supportType prefabs in the order InstantiatStuff takes them: a piece it moves pos 240 after is
    /// two cells wide, and where it queues one x only, the second cell is a gap.
    /// </summary>
    static List<GameObject> Pieces()
    {
        GameObject stone = Piece("Stone"), gap = Piece("Gap", "Gap"), wood = GameObject.Prefab("Wood");
        // Found by its name, so it is not the piece's root.
        Cell(Make("BrokenWood", wood));
        return new List<GameObject>
        {
            stone, Piece("Enemy1"), Piece("Stones", "Stone", "MainEnemyTrue"), Piece("EBW1", "BrokenWood"),
            gap, Piece("ESpace1", "Gap"), Piece("Enemy2"), Piece("EBW2", "BrokenWood"),
            Piece("ESpace2", "Gap"), wood, Piece("Stones", "Stone", "MainEnemyFalse"), gap
        };
    }

    /// <summary>
    /// A piece whose root is its first cell; its second cell, 120 on, is a stone, broken wood or a gap. A zone sits
    /// between the two on the enemy's path.
    /// </summary>
    static GameObject Piece(string name, string second = null, string zone = null)
    {
        GameObject piece = Cell(GameObject.Prefab(name));
        if (second == "Gap")
        {
            Animated(Tagged(Make("Wawe", piece, 120, -0.5f), "Wawe", 120, 100));
            Animated(Tagged(Make("Empty", piece, 120, -1), "Empty", 120, 100));
        }
        else if (second != null) Cell(Make(second, piece, 120, 0));
        if (zone != null) Tagged(Make(zone, piece, 60, 50), zone, 20, 60);
        return piece;
    }

    /// <summary>
    /// A standable step, 120 wide, its top at the strip's surface; broken wood and sleeping animals (names that
    /// begin with E) are animated.
    /// </summary>
    static GameObject Cell(GameObject go)
    {
        go.tag = "Score";
        Box(go, 120, 100);
        if (go.name == "BrokenWood" || go.name.StartsWith("E")) Animated(go);
        return go;
    }

    static GameObject Tagged(GameObject go, string tag, float width, float height)
    {
        go.tag = tag;
        Box(go, width, height, true);
        return go;
    }

    static GameObject Make(string name, GameObject parent, float x = 0, float y = 0, bool active = true)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.parent = parent.transform;
        go.transform.localPosition = new Vector3(x, y);
        go.SetActive(active);
        return go;
    }

    static GameObject Button(string command, GameObject parent, Action click, string name = null)
    {
        GameObject button = Make(name ?? command, parent);
        buttons.Add((command, button, click));
        return button;
    }

    static UILabel Label(string name, GameObject parent, string text)
    {
        UILabel label = Make(name, parent).AddComponent<UILabel>();
        label.text = text;
        return label;
    }

    static void Animated(GameObject go)
    {
        UI2DSpriteAnimation animation = go.AddComponent<UI2DSpriteAnimation>();
        animation.frames = new[] { art, art };
        animation.enabled = false;
    }

    static void Box(GameObject go, float width, float height, bool trigger = false)
    {
        BoxCollider2D box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        box.isTrigger = trigger;
    }
}
