// The host's part of a Unity scene: the objects, components and references that the scripts' fields and calls require.
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Scene
{
    /// <summary>
    /// One child object per key under the achievements board's content, each holding a child named
    /// toggle with a Toggle, e.g. streakOf3/toggle.
    /// </summary>
    static readonly string[] medalKeys = { "newHighScore", "streakOf3", "streakOf5", "streakOf10", "scoreOf30", "scoreOf50", "scoreOf100", "all_six", "WorldLeader" };

    public static GameObject Build()
    {
        var root = new GameObject("screen");
        // The root stays inactive while the tree is built, so no script added under it gets Awake
        // or OnEnable until every reference below is set.
        root.SetActive(false);
        // Never activated: Resources.Load finds templates by name among its children, and their
        // scripts never wake.
        var prefabs = new GameObject("Resources");
        prefabs.SetActive(false);
        var gui = root.AddComponent<GUIManager>();
        var facebook = root.AddComponent<FacebookManager>();
        // A single framespersecond component, handed to all six fruit blinkers.
        var fps = root.AddComponent<framespersecond>();

        // Objects built with false stay hidden, and asleep, until a script activates them; Click
        // and look skip them meanwhile.
        GameObject studioSplash = Child("studioSplash", root, false);
        Clickable(Child("skip", studioSplash), gui, "skipBraviviaSplash");
        // These casts hold because every GameObject is created with a RectTransform as its
        // transform.
        gui.braviviaSplash = (RectTransform)studioSplash.transform;
        GameObject splash = Child("splash", root, false);
        var splashScreen = splash.AddComponent<SplashScreen>();
        splashScreen.juiceSplash = (RectTransform)Child("juiceSplash", splash).transform;
        splashScreen.juiceSplash.localScale = new Vector3(0, 0, 1);
        Clickable(Child("skip", splash), gui, "skipFruitifySplash");
        gui.splashPanel = (RectTransform)splash.transform;

        GameObject menu = Child("mainMenu", root, false);
        Clickable(Child("play", menu), gui, "playButtonPressed");
        Clickable(Child("highscores", menu), gui, "showHighScorePanel");
        Clickable(Child("achievements", menu), gui, "showAchievements");
        gui.mainmenuPanel = (RectTransform)menu.transform;

        GameObject game = Child("game", root, false);
        var controller = game.AddComponent<GameController>();
        controller.fruitGrid = Child("grid", game);
        controller.fruitGrid.AddComponent<ButtonController>();
        controller.fruitGrid.AddComponent<GridLayoutGroup>();
        controller.fruitGrid.AddComponent<GridSizeController>();
        ((RectTransform)controller.fruitGrid.transform).rect = new Rect(0, 0, 500, 525);
        // Six fruit tiles, fruit0 to fruit5; tapping one calls onClick on its own BlinkController,
        // whose glowBackground is the Image on the tile's glow child, next to the Animator whose
        // plays Player prints.
        for (int x = 0; x < 6; x++)
        {
            GameObject fruit = Child("fruit" + x, controller.fruitGrid);
            fruit.AddComponent<AudioSource>();
            var blink = fruit.AddComponent<BlinkController>();
            GameObject glow = Child("glow", fruit);
            blink.glowBackground = glow.AddComponent<Image>();
            glow.AddComponent<Animator>();
            blink.fpsController = fps;
            Clickable(fruit, blink, "onClick");
        }
        GameObject hud = Child("hud", game);
        controller.hudController = hud.AddComponent<HUDController>();
        controller.hudController.scoreText = Label("score", hud);
        controller.hudController.streakText = Label("streak", hud);
        controller.hudController.leftText = Label("left", hud);
        controller.blurFilter = Child("blur", game, false).AddComponent<Image>();
        controller.pausePanel = Child("pause", game, false);
        Label("title", controller.pausePanel, "Paused");
        gui.gamePanel = (RectTransform)game.transform;

        controller.gameOverPanel = Child("gameOver", game, false);
        var gameOver = controller.gameOverPanel.AddComponent<GameOverController>();
        // The ranking manager sits on the game-over panel itself, and one AchievementCreator is
        // shared by the controller and that manager.
        gameOver.grm = controller.gameOverPanel.AddComponent<GlobalRankingManager>();
        gameOver.scoreText = Label("score", controller.gameOverPanel);
        gameOver.label = Label("label", controller.gameOverPanel);
        gameOver.expressionImg = Child("expression", controller.gameOverPanel).AddComponent<Image>();
        Sprites(gameOver);
        GameObject medals = Child("medals", controller.gameOverPanel, false);
        gameOver.achieveCreator = gameOver.grm.achievementCreator = medals.AddComponent<AchievementCreator>();
        gameOver.achieveCreator.achievmentLayout = medals.AddComponent<HorizontalLayoutGroup>();
        // Medal and label templates go under Resources, where they are looked up by name and never
        // shown.
        gameOver.achieveCreator.achievementMedal = Child("medal", prefabs);
        gameOver.achieveCreator.achievementMedal.AddComponent<Image>();
        gameOver.achieveCreator.achievementLabel = Label("achievementLabel", prefabs, "Medals").gameObject;
        Sprites(gameOver.achieveCreator);
        Ranking(gameOver.grm, controller.gameOverPanel, facebook);

        GameObject achievements = Child("achievementsBoard", root, false);
        var board = achievements.AddComponent<AchievementsManager>();
        board.contentContainer = Child("content", achievements);
        foreach (string key in medalKeys)
            Child("toggle", Child(key, board.contentContainer)).AddComponent<Toggle>();
        gui.achievementPanel = (RectTransform)achievements.transform;

        // Table templates: tableHeading's row holds #, Name and Score labels, and rankRow's row
        // holds empty labels and a disabled Image.
        Row("tableHeading", prefabs, "#", "Name", "Score");
        Row("rankRow", prefabs, "", "", "").AddComponent<Image>().enabled = false;
        // The high-score view is built once under Resources, and gui gets that same object as both
        // HighScoreView and HighScoreViewPrefab.
        GameObject highScores = Child("highScores", prefabs);
        var highScoreManager = highScores.AddComponent<HighScoreManager>();
        highScoreManager.expressionImg = Child("expression", highScores).AddComponent<Image>();
        Sprites(highScoreManager);
        Ranking(highScoreManager, highScores, facebook);
        gui.HighScoreView = gui.HighScoreViewPrefab = highScores;

        // Activating last wakes every script in the active part of the tree, each object's
        // components before its children's.
        root.SetActive(true);
        return root;
    }

    /// <summary>
    /// Parents the object before setting the flag; under an inactive parent the object stays
    /// asleep, flag or not.
    /// </summary>
    static GameObject Child(string name, GameObject parent, bool active = true)
    {
        var child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        child.SetActive(active);
        return child;
    }

    static Text Label(string name, GameObject parent, string text = "")
    {
        Text label = Child(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    /// <summary>
    /// Adds a Button holding the target and the name of the method for it to call.
    /// </summary>
    static void Clickable(GameObject button, Object target, string methodName)
    {
        Button click = button.AddComponent<Button>();
        click.target = target;
        click.methodName = methodName;
    }

    /// <summary>
    /// Gives every public Sprite field a new Sprite named after the field, so Look shows which
    /// field an image's sprite came from.
    /// </summary>
    static void Sprites(Component component)
    {
        foreach (FieldInfo field in component.GetType().GetFields().Where(field => field.FieldType == typeof(Sprite)))
            field.SetValue(component, new Sprite { name = field.Name });
    }

    /// <summary>
    /// Builds name/row with position, name and score labels, and returns the row, not the named
    /// holder above it.
    /// </summary>
    static GameObject Row(string name, GameObject parent, string position, string player, string score)
    {
        GameObject row = Child("row", Child(name, parent));
        Label("position", row, position);
        Label("name", row, player);
        Label("score", row, score);
        return row;
    }

    /// <summary>
    /// dynamic lets the same wiring serve GlobalRankingManager and HighScoreManager, which both
    /// carry these field names; a name missing on a type would only fail at run time.
    /// </summary>
    static void Ranking(dynamic manager, GameObject panel, FacebookManager facebook)
    {
        manager.fbManager = facebook;
        // Table, loading, offline and login panels all start hidden.
        manager.tableContent = Child("table", panel, false).AddComponent<VerticalLayoutGroup>();
        manager.loadingGraphic = Child("loading", panel, false);
        Label("text", manager.loadingGraphic);
        manager.noInternetConnectionPanel = Child("noConnection", panel, false);
        Child("icon", manager.noInternetConnectionPanel).AddComponent<Image>();
        Label("text", manager.noInternetConnectionPanel, "No Internet\nconnection");
        manager.fbLoginPanel = Child("loginPanel", panel, false);
        // The login button calls requestFBLogin on the manager being wired.
        Clickable(Child("login", manager.fbLoginPanel), (Object)manager, "requestFBLogin");
        manager.rankLabel = Label("rankLabel", panel, "Rank");
        manager.rankValue = Label("rank", panel);
        manager.highScoreValue = Label("highScore", panel);
    }
}
