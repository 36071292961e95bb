/*
 * Builds each scene in code and registers all five by name, the main scene first. Each builder
 * creates its objects with Make or new GameObject, then sets the component fields, button
 * listeners and animation events directly. Make places a RectTransform-based object at a position
 * and size under its parent. Canvas, Label and AddButton wrap Make with fixed sizes and
 * components. Sound, Snow and Scoring attach audio, snow particles and a score label that other
 * builders share.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using EvviRen;
using EvviRen.GigPoster;
using Puzzle;
using RT = EvviRen.RockTag;

/// <summary>
/// The build's scenes, each laid out as the editor holds it: objects, components, field values,
/// button listeners and animation events, with blank placeholder art. Each scene's canvas is a
/// 1920 x 1080 root at (0, 0) with pivot (0, 0), so child positions are screen pixels.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        // SceneNavController loads scenes by GameScene.ToString(), so the names _MainScene,
        // GigPoster, RockTag and CraterDash must stay spelled as those enum values.
        SceneManager.AddToBuild("_MainScene", MainScene);
        SceneManager.AddToBuild("levelloader", LevelLoaderScene);
        SceneManager.AddToBuild("GigPoster", GigPoster);
        SceneManager.AddToBuild("RockTag", RockTag);
        SceneManager.AddToBuild("CraterDash", CraterDash);
    }

    static void MainScene()
    {
        var canvas = Canvas("Canvas");

        // The logo and home button, kept across scenes by TransitionMaster itself.
        var tmObject = Canvas("TransitionMaster", typeof(Animator), typeof(TransitionMaster));
        var tm = tmObject.GetComponent<TransitionMaster>();
        // The logo sits at (960, 1000), centred near the top of the 1920 x 1080 screen.
        tm.logo = Make("Logo", tmObject.transform, 960, 1000, 400, 120, typeof(Image)).GetComponent<Image>();
        var home = AddButton("HomeButton", tmObject.transform, 100, 980);
        // The home button calls ClickedHomeButton, the same method TimeoutManager calls when its
        // countdown runs out.
        home.onClick.AddListener(tm.ClickedHomeButton);
        tm.homeButton = home.GetComponent<RectTransform>();
        // Each Sound call adds another AudioSource to the same object, so this object carries two.
        tm.sfx_returnhome = Sound(tmObject, "returnhome");
        tm.sfx_gameselected = Sound(tmObject, "gameselected");

        new GameObject("TouchInputManager", typeof(TouchInputManager));
        new GameObject("AnalyticsManager", typeof(AnalyticsManager));
        Snow(new GameObject("Snowburst"), canvas);
        var snc = new GameObject("SceneNav").AddComponent<SceneNavController>();

        // The menu is centred on screen, and its three game buttons are placed at x offsets -500,
        // 0 and 500 from it.
        var menu = Make("Menu", canvas.transform, 960, 540, 1500, 400, typeof(ButtonManager));
        menu.GetComponent<ButtonManager>().attentionInterval = 3;
        var games = new[] { GameScene.GigPoster, GameScene.RockTag, GameScene.CraterDash };
        for (int i = 0; i < games.Length; i++)
        {
            var button = AddButton(games[i].ToString(), menu.transform, (i - 1) * 500, 0, typeof(Animator), typeof(MenuButton));
            var mb = button.GetComponent<MenuButton>();
            // GotToScene holds the GameScene value whose name matches a registered scene.
            mb.GotToScene = games[i];
            mb.snc = snc;
            // Registers an animation event, GoToGame, 0.5 s into the button's "hit" clip. The
            // click itself only calls ButtonHit.
            button.GetComponent<Animator>().AddEvent("hit", "GoToGame", 0.5f);
            button.onClick.AddListener(mb.ButtonHit);
        }
    }

    static void LevelLoaderScene()
    {
        var canvas = Canvas("Canvas");
        var bar = Make("LoadingBar", canvas.transform, 960, 540, 1200, 40, typeof(Image), typeof(LevelLoader));
        // The LevelLoader fills the Image on its own object.
        bar.GetComponent<LevelLoader>().loadingBar = bar.GetComponent<Image>();
    }

    static void GigPoster()
    {
        var canvas = Canvas("Canvas");
        // Scoring puts the score label at (200, 1000) and returns the ScoreManager that the puzzle
        // and the level logic share.
        var sm = Scoring(canvas);
        new GameObject("TouchInputManager", typeof(TouchInputManager));
        new GameObject("TimeoutManager", typeof(TimeoutManager));
        var fireworks = new GameObject("Fireworks");
        var snow = Snow(fireworks, canvas);
        var fc = fireworks.AddComponent<FireworksController>();
        fc.snowburstController = snow;
        // The fireworks use the snow particles and take the whole canvas rect as the area their
        // bursts are placed in.
        fc.area = canvas.GetComponent<RectTransform>();

        // The puzzle: the board where the picture goes, the drag area kept to the canvas.
        var board = Make("Board", canvas.transform, 660, 300, 600, 600).GetComponent<RectTransform>();
        // With the pivot at zero, the board's lower-left corner sits at (660, 300), so it spans
        // 660..1260 by 300..900. JigsawPuzzleEngine's slot positions, (c + 0.5) * width, count
        // from that corner.
        board.pivot = Vector2.zero;
        // A full-screen collider whose bounds MimicBoundsFromRect takes from the canvas rect; the
        // engine gives it to every piece's Draggable2D as drag bounds.
        var dragArea = Make("DragArea", canvas.transform, 960, 540, 1920, 1080, typeof(BoxCollider2D), typeof(MimicBoundsFromRect));
        var mimic = dragArea.GetComponent<MimicBoundsFromRect>();
        mimic.collider = dragArea.GetComponent<BoxCollider2D>();
        mimic.rect = canvas.GetComponent<RectTransform>();
        var engine = new GameObject("PuzzleEngine").AddComponent<JigsawPuzzleEngine>();
        engine.board = board;
        engine.dragArea = mimic.collider;
        // The template that JigsawPuzzleEngine instantiates once per piece.
        engine.piecePrefab = PiecePrefab();
        // Empty until a puzzle is built and the engine writes "0/N".
        engine.piecesPlacedCounter = Label("Counter", canvas, 1720, 1000, "");

        var ppgc = new GameObject("PuzzleController").AddComponent<PicturePuzzleGameplayController>();
        ppgc.puzzleEngine = engine;
        ppgc.scoreManager = sm;
        // Level takes width, height, columns, rows, so every level cuts into 200 x 200 pieces:
        // 400/2 and 400/2, 600/3 and 400/2, 600/3 and 600/3.
        ppgc.levelData = new[] { Level(400, 400, 2, 2), Level(600, 400, 3, 2), Level(600, 600, 3, 3) };
        var banner = Make("GameOverBanner", canvas.transform, 0, 1080, 1920, 400, typeof(Image)).GetComponent<Image>();
        // With the pivot at zero and y at 1080, the banner's bottom edge lines up with the top of
        // the screen, so it starts just above the visible area.
        banner.rectTransform.pivot = Vector2.zero;
        ppgc.GameOverBanner = banner;
        var end = Make("EndScore", canvas.transform, 960, 700, 600, 300, typeof(Animator));
        ppgc.endScoreAnim = end.GetComponent<Animator>();
        ppgc.endScore = Label("EndScoreText", end, 0, 0, "");
        var stars = Make("Stars", end.transform, 0, -150, 700, 100, typeof(StarSelector));
        // Seven stars at x offsets (i - 3) * 100, from -300 to 300 around the end score.
        stars.GetComponent<StarSelector>().stars = Enumerable.Range(0, 7)
            .Select(i => Make("Star" + (i + 1), stars.transform, (i - 3) * 100, 0, 80, 80, typeof(Image))).ToArray();
        ppgc.starSelector = stars.GetComponent<StarSelector>();
        // Hidden until the game-over display turns it on.
        end.SetActive(false);

        // The trip: three locked planets and the rocket flying between them.
        var pc = new GameObject("PlanetController").AddComponent<PlanetController>();
        var names = new[] { "Venus", "Mars", "Galacta" };
        pc.levels = new PlanetLevels[names.Length];
        for (int i = 0; i < names.Length; i++)
        {
            // Planets sit at x = 500, 950 and 1400, 150 units up.
            var planetObject = Make(names[i], canvas.transform, 500 + i * 450, 150, 150, 150, typeof(Image), typeof(Animator), typeof(Planet));
            var planet = planetObject.GetComponent<Planet>();
            planet.lockImage = Make("Lock", planetObject.transform, 0, 0, 60, 60, typeof(Image)).GetComponent<Image>();
            planet.planetAnimator = planetObject.GetComponent<Animator>();
            planet.explosionanimator = Make("Explosion", planetObject.transform, 0, 0, 150, 150, typeof(Animator)).GetComponent<Animator>();
            planet.Locked = true;
            // (LEVEL)i pairs the enum's first three values with Venus, Mars and Galacta in that
            // order.
            pc.levels[i] = new PlanetLevels { level = (LEVEL)i, planet = planetObject };
        }
        // The rocket starts at (150, 150), left of the first planet.
        var rocketObject = Make("Rocket", canvas.transform, 150, 150, 120, 120, typeof(Image), typeof(Animator), typeof(Rocket));
        var rocket = rocketObject.GetComponent<Rocket>();
        rocket.rocketAnimator = rocketObject.GetComponent<Animator>();
        // Each of the three flight clips calls PlanetReached 2 s in.
        foreach (var trip in new[] { "venus", "mars", "galacta" }) rocket.rocketAnimator.AddEvent(trip, "PlanetReached", 2);

        var lc = new GameObject("LevelController").AddComponent<LevelController>();
        lc.puzzleController = ppgc;
        lc.scoreManager = sm;
        lc.planetController = pc;
        lc.rocket = rocket;
        new GameObject("SceneNav", typeof(SceneNavController));
    }

    static void RockTag()
    {
        var canvas = Canvas("Canvas");
        var sm = Scoring(canvas);
        var analytics = new GameObject("GameplayAnalytics").AddComponent<GameplayAnalytics>();
        analytics.gameName = "RockTag";
        var snc = new GameObject("SceneNav").AddComponent<SceneNavController>();

        // GameItems and EndItems are full-screen containers, each carrying the state controller
        // that switches it.
        var gameItems = Make("GameItems", canvas.transform, 0, 0, 1920, 1080, typeof(RT.GameStateController));
        var endItems = Make("EndItems", canvas.transform, 0, 0, 1920, 1080, typeof(RT.EndStateController));
        var cc = new GameObject("CharController").AddComponent<RT.CharController>();
        // Four characters, popping up after delays chosen between minDelay and maxDelay.
        cc.chars = new CharAnimationController[4];
        cc.minDelay = 500;
        cc.maxDelay = 2000;
        cc.scoreManager = sm;
        // Both skins are shared by all four characters.
        var skins = new[] { Skin("rocker", 200, 300), Skin("drummer", 250, 280) };
        for (int i = 0; i < cc.chars.Length; i++)
        {
            // Characters are placed at x = 360, 760, 1160 and 1560, at y 450.
            var button = AddButton("Char" + (i + 1), gameItems.transform, 360 + i * 400, 450, typeof(Animator), typeof(CharAnimationController));
            var ch = cc.chars[i] = button.GetComponent<CharAnimationController>();
            ch.charAnimator = button.GetComponent<Animator>();
            ch.charSkins = skins;
            // Both the popOut and hit clips call reset 2.5 s in.
            ch.charAnimator.AddEvent("popOut", "reset", 2.5f);
            ch.charAnimator.AddEvent("hit", "reset", 2.5f);
            button.onClick.AddListener(ch.CharHit);
            // All characters start inactive, so Click and Show do not see them until something
            // activates them.
            button.gameObject.SetActive(false);
        }

        var gameState = gameItems.GetComponent<RT.GameStateController>();
        gameState.controller = cc;
        // Each state controller gets its own container as onitems and the other one as offitems.
        gameState.onitems = gameItems;
        gameState.offitems = endItems;
        var endState = endItems.GetComponent<RT.EndStateController>();
        endState.onitems = endItems;
        endState.offitems = gameItems;
        endState.scoreManager = sm;
        var endScore = Make("EndScore", endItems.transform, 960, 540, 400, 200, typeof(Text), typeof(Animator));
        endState.endScore = endScore.GetComponent<Text>();
        endState.endScoreAnimator = endScore.GetComponent<Animator>();
        endScore.SetActive(false);

        // Listeners run in the order they were added: game off, end state on, then playtime
        // logged. The button starts hidden inside GameItems.
        var done = AddButton("Done", gameItems.transform, 1720, 100);
        done.onClick.AddListener(gameState.Off);
        done.onClick.AddListener(endState.On);
        done.onClick.AddListener(analytics.LogPlaytime);
        done.gameObject.SetActive(false);

        var idleObject = Make("Idle", canvas.transform, 0, 0, 1920, 1080, typeof(Animator), typeof(IdleStateController));
        var idle = idleObject.GetComponent<IdleStateController>();
        idle.idleAnimator = idleObject.GetComponent<Animator>();
        // Start runs idle off, game state on, then game start logged, in that order.
        var start = AddButton("Start", idleObject.transform, 960, 540);
        start.onClick.AddListener(idle.Off);
        start.onClick.AddListener(gameState.On);
        start.onClick.AddListener(analytics.LogGameStart);

        var home = AddButton("Home", canvas.transform, 1820, 980, typeof(Animator), typeof(HomeButtonController));
        var hbc = home.GetComponent<HomeButtonController>();
        hbc.homeButtonAnimator = home.GetComponent<Animator>();
        // The press clip calls homeButtonAnimationDone 0.5 s in. snc is the scene's
        // SceneNavController, whose homeButtonAnimationDone loads _MainScene.
        hbc.homeButtonAnimator.AddEvent("press", "homeButtonAnimationDone", 0.5f);
        hbc.snc = snc;
        home.onClick.AddListener(hbc.ButtonHit);
    }

    static void CraterDash()
    {
        var canvas = Canvas("Canvas");
        var ls = new GameObject("LevelSelector").AddComponent<MoreMountains.InfiniteRunnerEngine.LevelSelector>();
        ls.LevelName = "CraterDash";
        var calls = new (string, UnityAction)[]
        {
            ("Play", ls.GoToLevel), ("Restart", ls.RestartLevel), ("Resume", ls.Resume),
            ("ResetScore", ls.ResetScore), ("MainMenu", ls.GotToMainMenu),
        };
        // Five centred buttons at y = 800, 650, 500, 350 and 200, each wired to the LevelSelector
        // method paired with its name.
        for (int i = 0; i < calls.Length; i++)
            AddButton(calls[i].Item1, canvas.transform, 960, 800 - i * 150).onClick.AddListener(calls[i].Item2);
    }

    /// <summary>A jigsaw piece as the prefab holds it: white tab masks, tint, shadow, drag and hit box.</summary>
    static GameObject PiecePrefab()
    {
        var prefab = Player.Prefab("Piece");
        prefab.AddComponent<RectTransform>();
        var piece = prefab.AddComponent<JigsawPuzzlePiece>();
        piece.img = prefab.AddComponent<Image>();
        piece.dropshadow = prefab.AddComponent<Shadow>();
        // PieceController, Draggable2D and JigsawPuzzlePiece must all be on the prefab, because
        // JigsawPuzzleEngine fetches them from every copy.
        prefab.AddComponent<PieceController>().distanceDelta = 50;
        piece.drag2D = prefab.AddComponent<Draggable2D>();
        piece.drag2D.maxVelocity = 3;
        piece.drag2D.dragFriction = 4;
        prefab.AddComponent<BoxCollider2D>();
        // The tint is a child sized 0 x 0.
        piece.img_tint = Make("Tint", prefab.transform, 0, 0, 0, 0, typeof(Image)).GetComponent<Image>();
        // Four blank 64 x 64 textures.
        piece.masks = Enumerable.Range(0, 4).Select(i => new Texture2D(64, 64)).ToArray();
        return prefab;
    }

    /// <summary>
    /// Columns go to x and rows to y, so Level(600, 400, 3, 2) is three columns by two rows.
    /// </summary>
    static JigsawPuzzleLevel Level(int width, int height, int columns, int rows) =>
        new JigsawPuzzleLevel { texture = new Texture2D(width, height), x = columns, y = rows };

    static CharDescriptor Skin(string name, int width, int height) =>
        new CharDescriptor { overrideController = new AnimatorOverrideController { name = name }, width = width, height = height };

    static ScoreManager Scoring(GameObject canvas)
    {
        var score = Label("Score", canvas, 200, 1000, "0");
        var sm = new GameObject("ScoreManager").AddComponent<ScoreManager>();
        // Every score change writes the new string into the label, which starts at "0".
        sm.OnScoreChanged.AddListener(s => score.text = s);
        return sm;
    }

    static SnowburstController Snow(GameObject host, GameObject canvas)
    {
        var prefab = Player.Prefab("Snowflake");
        // Each flake is 20 x 20 and fades from white to clear over its life.
        prefab.AddComponent<RectTransform>().sizeDelta = new Vector2(20, 20);
        prefab.AddComponent<Image>();
        var flake = prefab.AddComponent<Snowburst>();
        flake.startColour = Color.white;
        flake.finishColour = Color.clear;
        var snow = host.AddComponent<SnowburstController>();
        snow.particlePrefabs = new[] { prefab };
        snow.container = canvas.GetComponent<RectTransform>();
        // The spawn sound is added to the host object, next to the controller.
        snow.spawnAudio = Sound(host, "snow");
        return snow;
    }

    static AudioSource Sound(GameObject host, string clip)
    {
        var source = host.AddComponent<AudioSource>();
        // The clip only has a name, no audio data.
        source.clip = new AudioClip { name = clip };
        return source;
    }

    static GameObject Canvas(string name, params Type[] components)
    {
        // A null parent makes the canvas a root object.
        var canvas = Make(name, null, 0, 0, 1920, 1080, components);
        // A zero pivot with a position of (0, 0) puts the canvas's lower-left corner at the
        // origin.
        canvas.GetComponent<RectTransform>().pivot = Vector2.zero;
        return canvas;
    }

    static Text Label(string name, GameObject parent, float x, float y, string text)
    {
        var label = Make(name, parent.transform, x, y, 300, 80, typeof(Text)).GetComponent<Text>();
        label.text = text;
        return label;
    }

    static Button AddButton(string name, Transform parent, float x, float y, params Type[] components) =>
        Make(name, parent, x, y, 200, 100, new[] { typeof(Image), typeof(Button) }.Concat(components).ToArray()).GetComponent<Button>();

    /// <summary>A UI object: RectTransform at (x, y) in its parent, of size w x h, with the given components.</summary>
    static GameObject Make(string name, Transform parent, float x, float y, float w, float h, params Type[] components)
    {
        // RectTransform is put first in the list, so GetComponent<RectTransform> below always
        // finds it.
        var go = new GameObject(name, components.Prepend(typeof(RectTransform)).ToArray());
        var rt = go.GetComponent<RectTransform>();
        // worldPositionStays false keeps the local values, so the anchored position and size set
        // next are relative to the parent.
        if (parent != null) rt.SetParent(parent, false);
        rt.anchoredPosition = new Vector2(x, y);
        rt.sizeDelta = new Vector2(w, h);
        return go;
    }
}
