// The host's part, what Unity's editor and player do: builds the "Title" and "Main" scenes and the
// assets in code from the game's own classes, sets the fields the inspector sets (private
// [SerializeField] ones by reflection) and wires the UI buttons. Art and sound are blank
// placeholders. See shared/SCENES.md.
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    static readonly AudioClip se = new AudioClip("se");
    static GameObject linePrefab;

    /// <summary>Registers both scenes and every asset with the engine stand-in (once).</summary>
    public static void Register()
    {
        if (linePrefab != null) return;
        Engine.Scene("Title", TitleScene);
        Engine.Scene("Main", MainScene);
        linePrefab = Engine.Prefab("Line");
        var line = linePrefab.AddComponent<Line>();
        line.material = new Material();
        line.se = se;
        linePrefab.AddComponent<Destroy>();
        for (int stage = 1; stage <= 5; stage++)
        {
            for (int n = 1; n <= 3; n++)
            {
                var ground = Block("Stage" + stage + "/Ground" + n, "Ground" + n, new Vector2(2 + 2 * n, 24), Item.ItemType.None);
                ground.AddComponent<CheckVisible>();
                ground.AddComponent<ChangePre>();
            }
            for (int n = 1; n <= 2; n++)
            {
                var item = Block("Items/GroundObj" + stage + "-" + n, "GroundObj" + stage + "-" + n, Vector2.one, Item.ItemType.GameOverItem);
                item.AddComponent<CheckVisible>();
                item.AddComponent<ChangePre>();
            }
            if (stage > 1) Engine.Asset("Images/BackGround" + stage, new Texture2D(1, 1));
            Engine.Asset("BGM/Stage" + stage, new AudioClip("Stage" + stage));
        }
        Block("Items/Obj5", "Obj5", Vector2.one, Item.ItemType.PowerItem);
        Block("Items/Obj7", "Obj7", Vector2.one, Item.ItemType.GameOverItem).AddComponent<Enemy>();
        Block("Items/boostItem", "boostItem", Vector2.one, Item.ItemType.BoostItem).GetComponent<BoxCollider2D>().isTrigger = true;
        Engine.Asset("Items/Fric", new PhysicsMaterial2D());
        Engine.Asset("BGM/Login-022417", new AudioClip("Login-022417"));
    }

    /// <summary>A prefab with a blank sprite named by its path, a box and, unless None, an Item of
    /// the given type.</summary>
    static GameObject Block(string path, string name, Vector2 size, Item.ItemType type)
    {
        var prefab = Engine.Prefab(name);
        var sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
        sprite.name = path;
        prefab.AddComponent<SpriteRenderer>().sprite = sprite;
        prefab.AddComponent<BoxCollider2D>().size = size;
        if (type != Item.ItemType.None) Set(prefab.AddComponent<Item>(), "itemType", type);
        prefab.AddComponent<Destroy>();
        Engine.Asset(path, prefab);
        return prefab;
    }

    /// <summary>Sets a field as the inspector does, private [SerializeField] ones included.</summary>
    static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);

    static GameObject Make(string name, GameObject parent = null)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform);
        return go;
    }

    static T With<T>(GameObject go) where T : Component => go.AddComponent<T>();

    static void Managers()
    {
        var bgm = Make("BGMManager");
        bgm.AddComponent<BGMManager>();
        bgm.AddComponent<AudioSource>();
        var seManager = Make("SEManager");
        seManager.AddComponent<SEManager>();
        for (int i = 0; i < 4; i++) seManager.AddComponent<AudioSource>();
    }

    static void TitleScene()
    {
        With<Camera>(Make("Main Camera"));
        Managers();
        With<TitleScore>(With<Text>(Make("HighScore")).gameObject);
        var start = With<GameStart>(Make("StartButton"));
        start.se = se;
        With<Button>(start.gameObject).onClick.AddListener(start.GoMain);
        var optionUI = Make("OptionUI");
        var option = With<Option>(Make("OptionButton"));
        option.optionUI = optionUI;
        option.se = se;
        With<Button>(option.gameObject).onClick.AddListener(option.ClickOption);
        foreach (var name in new[] { "BGMScrollbar", "SEScrollbar", "BackButton" })
        {
            var o = With<Option>(Make(name, optionUI));
            o.optionUI = optionUI;
            o.se = se;
            if (name == "BackButton") With<Button>(o.gameObject).onClick.AddListener(o.ClickBack);
            else
            {
                var bar = With<Scrollbar>(o.gameObject);
                bar.value = 0.5f;
                bar.onValueChanged.AddListener(name == "BGMScrollbar" ? o.BgmChangeVolume : o.SeChangeVolume);
            }
        }
        optionUI.SetActive(false);
        var texture = new Texture2D(1, 1);
        With<IconPreview>(Make("Icons")).icons = new[] { 0, 1, 2 }.Select(i => Sprite.Create(texture, new Rect(0, 0, 1, 1), Vector2.zero)).ToArray();
    }

    static void MainScene()
    {
        var hero = Make("Player");
        With<Rigidbody2D>(hero).gravityScale = 0;
        With<BoxCollider2D>(hero);
        With<Animator>(hero);
        With<ParticleSystem>(hero);
        var player = With<Player>(hero);
        Set(player, "contactGroundTouch", new ContactFilter2D { useNormalAngle = true, minNormalAngle = 45, maxNormalAngle = 135 });
        Set(player, "contactFrontTouch", new ContactFilter2D { useNormalAngle = true, minNormalAngle = 135, maxNormalAngle = 225 });
        var camera = Make("Main Camera", hero);
        camera.transform.localPosition = new Vector3(0, 0, -10);
        With<Camera>(camera).orthographicSize = 5.625f;
        With<CameraFixing>(camera);
        for (int i = 1; i <= 6; i++) Make("Look" + i, hero).SetActive(i == 1);

        var startGround = Make("StartGround");
        startGround.transform.position = new Vector3(-6, -3, 0);
        With<SpriteRenderer>(startGround);
        With<BoxCollider2D>(startGround).size = new Vector2(18, 5);

        var system = Make("SystemObject");
        var sys = With<SysControll>(system);
        With<CreateTime>(system);
        var gameOver = With<GameOver>(system);
        var stop = With<StopPlayer>(system);
        var distance = With<DistanceManager>(system);
        var lines = With<CreateLineManager>(system);

        Managers();
        var pen = Make("Pen");
        pen.transform.position = new Vector3(0, 20, 0);
        With<PenManager>(pen);
        With<Rigidbody2D>(pen).isKinematic = true;
        var penBox = With<BoxCollider2D>(pen);
        penBox.isTrigger = true;
        penBox.size = new Vector2(0.1f, 0.1f);
        var grounds = Make("GroundObjects");
        var items = Make("ItemObjects");
        var lineObjects = Make("LineObjects");

        With<Image>(Make("Gauge"));
        var score = Make("Score");
        With<Text>(score);
        var background = Make("StageBackGround");
        With<Image>(background);
        var fade = Make("Fade");
        With<Image>(fade).color = new Color(0, 0, 0, 0);
        var countDown = Make("CountDown");
        With<Text>(countDown);
        With<Animator>(countDown);
        countDown.SetActive(false);

        var canvas = Make("GameOverButtonsCanvas");
        With<Animator>(canvas);
        With<Image>(Make("BackGround", canvas));
        var gameOverScore = Make("GameOverScore", canvas);
        With<Text>(gameOverScore);
        var proceed = Make("Continue", canvas);
        With<Text>(proceed).text = "Continue : 1";
        var onContinue = With<ClickEvent>(proceed);
        onContinue.hero = hero;
        onContinue.se = se;
        With<Button>(proceed).onClick.AddListener(onContinue.GameOverContinue);
        var retry = With<ClickEvent>(Make("Retry", canvas));
        retry.se = se;
        With<Text>(retry.gameObject).text = "Retry";
        With<Button>(retry.gameObject).onClick.AddListener(retry.GoToMain);
        var toTitle = With<GoTitle>(Make("ToTitle", canvas));
        toTitle.se = se;
        With<Text>(toTitle.gameObject).text = "Title";
        With<Button>(toTitle.gameObject).onClick.AddListener(toTitle.GoToTitle);
        canvas.SetActive(false);

        var pauseUI = Make("PauseUI");
        var pause = With<Pause>(Make("PauseButton"));
        pause.pauseUI = pauseUI;
        pause.se = se;
        With<Button>(pause.gameObject).onClick.AddListener(pause.PauseClick);
        var resume = With<ClickEvent>(Make("Resume", pauseUI));
        resume.pauseUI = pauseUI;
        resume.se = se;
        With<Button>(resume.gameObject).onClick.AddListener(resume.Pause);
        var pauseTitle = With<ClickEvent>(Make("PauseTitle", pauseUI));
        pauseTitle.se = se;
        With<Button>(pauseTitle.gameObject).onClick.AddListener(pauseTitle.GoToTitle);
        pauseUI.SetActive(false);

        var bombs = Make("BombCanvas");
        for (int i = 1; i <= 3; i++) With<Image>(Make("Bomb" + i, bombs));

        sys.continueButton = proceed;
        sys.staticGroundObjectParent = grounds;
        sys.itemObjectParent = items;
        sys.createLineObjectParent = lineObjects;
        sys.bombCanvasParent = bombs;
        sys.countDownUI = countDown;
        sys.hero = hero;
        gameOver.hero = hero;
        gameOver.gameOverUI = canvas;
        gameOver.gameOverScore = gameOverScore;
        stop.countDownUI = countDown;
        distance.scoreText = score;
        distance.bgUI = background;
        distance.fadeUI = fade;
        distance.hero = hero;
        lines.createLineObj = linePrefab;
        lines.createLineObjParent = lineObjects;
    }
}
