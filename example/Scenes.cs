/*
 * Builds each level in code rather than from scene files. Register stores the six builder methods
 * in Player.Levels at the indexes that Start later opens. Each builder creates its objects through
 * the small helpers at the end: Make for name, tag, parent and local place, Show for a named
 * sprite, Button for a sprite with a collider, plus Effect and Clip. Start needs Register to have
 * run first, since it always opens level 0 before any other.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game's six levels as its scenes hold them: the objects, their components, tags and the
/// scripts' public fields. Clips and sprites are named placeholders.
/// </summary>
public static class Scenes {

    public static void Register() {
        Player.Levels[0] = Menu;
        Player.Levels[1] = Game;
        Player.Levels[2] = GameOver;
        Player.Levels[3] = Profile;
        Player.Levels[4] = Ranking;
        Player.Levels[5] = FacebookLogin;
    }

    /// <summary>
    /// The player starts at level 0. Another level opens as the game would open it: after the
    /// menu, logged in for the profile and the ranking, and with a round's score object (score 0)
    /// for the game over.
    /// </summary>
    public static void Start(int level) {
        // The menu opens even when another level is asked for. Its Facebook, Music and AdMob
        // objects are built only there, and levels 3 and 4 need its B_Facebook to log in.
        Player.Load(0);
        if (level == 0) {
            return;
        }
        if (level == 3 || level == 4) {
            UnityEngine.Object.FindObjectOfType<B_Facebook>().DoLogin();
        }
        if (level == 2) {
            // Built while the menu is loaded, with the same name and tag as the Game level's score
            // template.
            new GameObject("ScoreObject") { tag = "ScoreObject" }.AddComponent<B_ScoreObject>();
        }
        // Ten frames let the work the menu started finish before the switch; the FB stub, for one,
        // delivers each callback no sooner than the frame after it was asked for.
        for (int i = 0; i < 10; i++) {
            Player.Frame();
        }
        Application.LoadLevel(level);
        Player.Frame();
    }

    /// <summary>
    /// Runs frames of 1/60 s for that long, or until the game quits.
    /// </summary>
    public static void Wait(float seconds) {
        // The time is rounded to whole frames: 0.5 s gives 30 frames, 0.01 s gives Math.Round(0.6)
        // = 1, and 0.005 s gives 0.3, rounded to 0, so no frame at all. A negative time also runs
        // none, and Player.Quit is checked before each frame.
        for (int i = 0; i < Math.Round(seconds * 60f) && !Player.Quit; i++) {
            Player.Frame();
        }
    }

    static void Menu() {
        Camera();
        Make("Facebook", "Facebook").AddComponent<B_Facebook>();
        GameObject music = Make("Music", "Music");
        B_Music b_music = music.AddComponent<B_Music>();
        b_music.soundOnSprite = new Sprite { name = "soundOn" };
        b_music.soundOffSprite = new Sprite { name = "soundOff" };
        music.AddComponent<AudioSource>().clip = Clip("music");
        Make("AdMob", "AdMob").AddComponent<B_AdMob>();

        GameObject menu = Show(Make("Menu"), "menu");
        Effect(menu).translateEffect = true;
        menu.AddComponent<AudioSource>();
        B_MenuBehaviour behaviour = menu.AddComponent<B_MenuBehaviour>();
        behaviour.btPlaySound = Clip("click");
        behaviour.btPlay = Button("btPlay", "play", true);
        Effect(behaviour.btPlay).scaleEffect = true;
        // Unlike the other menu buttons, btFacebook gets a box collider rather than a circle.
        behaviour.btFacebook = Button("btFacebook", "btFacebook", false);
        Effect(behaviour.btFacebook).scaleEffect = true;
        behaviour.bts = new[] { Button("btProfile", "btProfile", true), Button("btRank", "btRank", true), Button("btInvite", "btInvite", true), Button("btSound", "btSound", true) };
        // btSound is the same object as the fourth entry of bts, so the loop below gives it the
        // translate effect too.
        behaviour.btSound = behaviour.bts[3];
        foreach (GameObject bt in behaviour.bts) {
            Effect(bt).translateEffect = true;
        }
    }

    static void Game() {
        Camera();
        GameObject core = Make("GameCore");
        B_GameCore gameCore = core.AddComponent<B_GameCore>();
        gameCore.colorsToUse = new[] { new Color(0.9f, 0.2f, 0.2f, 1f), new Color(0.2f, 0.8f, 0.3f, 1f), new Color(0.2f, 0.4f, 0.9f, 1f), new Color(0.95f, 0.8f, 0.1f, 1f), new Color(0.6f, 0.3f, 0.8f, 1f) };

        GameObject ball = Show(Make("Ball", "ball"), "ball");
        ball.AddComponent<CircleCollider2D>();
        Effect(ball).colorEffect = true;
        ball.AddComponent<B_Ball>();
        gameCore.ball = Player.Prefab(ball);
        GameObject scoreObject = Make("ScoreObject", "ScoreObject");
        scoreObject.AddComponent<B_ScoreObject>();
        gameCore.scoreObject = Player.Prefab(scoreObject);
        GameObject mahoe = Show(Make("Mahoe"), "mahoe");
        E_SmoothEffect pulse = Effect(mahoe);
        pulse.scaleEffect = true;
        pulse.invert = true;
        pulse.invertMaxCount = 0;
        mahoe.AddComponent<B_Mahoe>();
        gameCore.mahoe = Player.Prefab(mahoe);

        // The bar's sprite is 0.02 units square, so B_BtColor's scale makes it span the screen.
        GameObject bar = Show(Make("Bar"), "bar");
        bar.AddComponent<BoxCollider2D>().size = new Vector2(0.02f, 0.02f);
        Effect(bar).translateEffect = true;
        bar.AddComponent<AudioSource>();
        B_BtColor bt = bar.AddComponent<B_BtColor>();
        bt.gameCore = gameCore;
        bt.getAudio = Clip("get");
        bt.looseAudio = Clip("loose");
        bt.score = Make("Score");
        bt.score.AddComponent<TextMesh>();
        Effect(bt.score).translateEffect = true;
        gameCore.bt = bt;

        // The bar's band at the bottom of the screen, as B_BtColor places the bar.
        float halfWidth = 5f * Screen.width / Screen.height, halfHeight = 5f * 0.13f;
        GameObject checkArea = Make("CheckArea", "checkArea", null, 0f, -(5f - halfHeight));
        checkArea.AddComponent<BoxCollider2D>().size = new Vector2(2f * halfWidth, 2f * halfHeight);
    }

    static void GameOver() {
        Camera();
        GameObject gameOver = Show(Make("GameOver"), "gameOver");
        Effect(gameOver).translateEffect = true;
        gameOver.AddComponent<AudioSource>();
        B_GameOver behaviour = gameOver.AddComponent<B_GameOver>();
        behaviour.menuClick = Clip("click");
        // Make parents the child before setting its place, so 0 and 2.5 here are offsets from the
        // GameOver object.
        behaviour.scoreMesh = Make("Score", "Untagged", gameOver, 0f, 2.5f).AddComponent<TextMesh>();
        behaviour.recordMesh = Make("Record", "Untagged", gameOver, 0f, 0.8f).AddComponent<TextMesh>();
        behaviour.newRecord = Show(Make("NewRecord", "Untagged", gameOver, 2f, 2.5f), "newRecord");
        behaviour.newRecord.SetActive(false);
        // Parented buttons sit 2.5 units below their parent, here in a row at x = -2.5, 0 and 2.5;
        // only btShare is kept by the script.
        Button("btHome", "btHome", true, gameOver, -2.5f);
        Button("btPlay", "btPlay", true, gameOver, 0f);
        behaviour.btShare = Button("btShare", "btShare", true, gameOver, 2.5f);
        behaviour.gameOverShadowsEffect = Shadows("GameOverShadows");
        behaviour.newShadowsEffect = Shadows("NewShadows");
        E_ParentSmoothEffect shareFade = behaviour.btShare.AddComponent<E_ParentSmoothEffect>();
        shareFade.colorEffect = true;
        // The share button's colour effect is pointed at the GameOver shadows object through
        // parentOverride, although btShare's parent is the GameOver object.
        shareFade.parentOverride = behaviour.gameOverShadowsEffect.gameObject;
    }

    static void Profile() {
        Camera();
        GameObject profile = Show(Make("Profile"), "profile");
        Effect(profile).translateEffect = true;
        B_Profile behaviour = profile.AddComponent<B_Profile>();
        behaviour.picture = Make("Picture", "Untagged", profile, 0f, 1.5f).AddComponent<SpriteRenderer>();
        behaviour.firstName = Make("FirstName", "Untagged", profile, 0f, -1f).AddComponent<Text>();
        behaviour.lastName = Make("LastName", "Untagged", profile, 0f, -2f).AddComponent<Text>();
    }

    static void Ranking() {
        Camera();
        GameObject ranking = Make("Ranking");
        Effect(ranking).translateEffect = true;
        B_Ranking behaviour = ranking.AddComponent<B_Ranking>();
        behaviour.scrollViewEntries = Make("Entries", "Untagged", ranking);
        behaviour.scrollViewEntries.AddComponent<RectTransform>();

        GameObject entry = Make("RankingEntry");
        // Added before the children are made: a RectTransform replaces the object's first
        // transform, so children made after it attach to it.
        entry.AddComponent<RectTransform>();
        B_RankingEntry rankingEntry = entry.AddComponent<B_RankingEntry>();
        rankingEntry.txtName = Make("Name", "Untagged", entry, -1f).AddComponent<Text>();
        rankingEntry.txtScore = Make("Score", "Untagged", entry, 2f).AddComponent<Text>();
        rankingEntry.picture = Make("Picture", "Untagged", entry, -3f).AddComponent<Image>();
        behaviour.rankingEntry = Player.Prefab(entry);

        GameObject warning = Make("FBWarning", "FBWarning", null, 0f, -3.5f);
        B_FBWarning b_warning = warning.AddComponent<B_FBWarning>();
        b_warning.text = Make("WarningText", "Untagged", warning);
        b_warning.text.AddComponent<Text>();
        b_warning.pt = Show(Make("FlagPt", "Untagged", warning, -2f), "flagPt");
        b_warning.en = Show(Make("FlagEn", "Untagged", warning, -2f), "flagEn");
        b_warning.es = Show(Make("FlagEs", "Untagged", warning, -2f), "flagEs");
        // The text and the three flags start inactive; the sync button under the warning stays
        // active.
        foreach (GameObject hidden in new[] { b_warning.text, b_warning.pt, b_warning.en, b_warning.es }) {
            hidden.SetActive(false);
        }
        Show(Make("BtSyncFace", "BtSyncFace", warning, 0f, -0.9f), "btSyncFace").AddComponent<BoxCollider2D>();
    }

    static void FacebookLogin() {
        Camera();
        GameObject login = Show(Make("FacebookLogin"), "facebookLogin");
        Effect(login).translateEffect = true;
        login.AddComponent<B_FacebookLogin>();
    }

    static void Camera() {
        // Tagged MainCamera so Camera.main finds it, and placed 10 units back on z.
        GameObject camera = Make("Main Camera", "MainCamera");
        camera.transform.localPosition = new Vector3(0f, 0f, -10f);
        camera.AddComponent<UnityEngine.Camera>();
        camera.AddComponent<AudioListener>();
    }

    /// <summary>
    /// SetParent keeps the new object's world place at the origin, and the next line then
    /// overwrites it, so x and y end up relative to the parent. A null parent leaves the object at
    /// the root.
    /// </summary>
    static GameObject Make(string name, string tag = "Untagged", GameObject parent = null, float x = 0f, float y = 0f) {
        var go = new GameObject(name) { tag = tag };
        go.transform.SetParent(parent?.transform);
        go.transform.localPosition = new Vector3(x, y);
        return go;
    }

    static GameObject Show(GameObject go, string sprite) {
        go.AddComponent<SpriteRenderer>().sprite = new Sprite { name = sprite };
        return go;
    }

    /// <summary>
    /// The sprite is named after the button's name, not its tag. A parentless button sits at y = 0
    /// and a parented one at local y = -2.5, and the collider keeps its default size.
    /// </summary>
    static GameObject Button(string name, string tag, bool round, GameObject parent = null, float x = 0f) {
        GameObject button = Show(Make(name, tag, parent, x, parent == null ? 0f : -2.5f), name);
        if (round) {
            button.AddComponent<CircleCollider2D>();
        }else {
            button.AddComponent<BoxCollider2D>();
        }
        return button;
    }

    static E_SmoothEffect Shadows(string name) {
        E_SmoothEffect effect = Effect(Show(Make(name), name));
        effect.colorEffect = true;
        effect.startColor = Color.clear;
        effect.endColor = Color.white;
        return effect;
    }

    static E_SmoothEffect Effect(GameObject go) {
        return go.AddComponent<E_SmoothEffect>();
    }

    static AudioClip Clip(string name) {
        return new AudioClip { name = name };
    }
}
