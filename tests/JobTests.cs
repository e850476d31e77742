using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Each of the game's jobs, played through the example's levels as a player would.
/// </summary>
public class JobTests : Game {

    [Fact]
    public void MenuSlidesInAndPlayOpensTheGame() {
        Scenes.Start(0);
        Player.Frame();
        Assert.True(GameObject.Find("Menu").transform.position.y > 5f);
        Scenes.Wait(1.1f);
        Assert.Equal(3f, GameObject.Find("Menu").transform.position.y);
        Tap("btPlay");
        Scenes.Wait(1.1f);
        Assert.Equal(1, Player.Level);
    }

    [Fact]
    public void ARoundScoresTheBarsColourAndEndsOnAnother() {
        SkipTutorial();
        Scenes.Start(0);
        Scenes.Wait(1.1f);
        Tap("btPlay");
        Scenes.Wait(1.1f);
        B_BtColor bar = Find<B_BtColor>();
        int first = bar.currentColor;
        Player.Tap(Vector3.zero);
        Assert.NotEqual(first, bar.currentColor);
        Play(true, () => bar.gameCore.score == 1);
        Assert.Equal(1, bar.gameCore.score);
        Play(false, () => bar.gameCore.dying);
        // Balls that reach the sliding-out bar neither score nor turn it back.
        Scenes.Wait(0.5f);
        foreach (int colour in new[] { bar.currentColor, 1 - bar.currentColor }) {
            B_Ball ball = UnityEngine.Object.Instantiate(bar.gameCore.ball).GetComponent<B_Ball>();
            (ball.gameCore, ball.colorIndex, ball.countMe) = (bar.gameCore, colour, true);
            ball.transform.position = bar.transform.position;
        }
        Scenes.Wait(0.6f);
        Assert.Equal(2, Player.Level);
        Player.Frame();
        Assert.Equal("1", Text("Score"));
    }

    [Fact]
    public void ColoursAndRowsComeAtTheirScores() {
        SkipTutorial();
        Scenes.Start(0);
        Scenes.Wait(1.1f);
        Tap("btPlay");
        Scenes.Wait(1.1f);
        B_GameCore core = Find<B_GameCore>();
        var seen = new System.Collections.Generic.HashSet<B_Ball>();
        var spawns = new System.Collections.Generic.List<int>();
        for (int i = 0; i < 45 && Player.Level == 1; i++) {
            Play(true, () => UnityEngine.Object.FindObjectsOfType<B_Ball>().Any(b => !seen.Contains(b)));
            spawns.Add(UnityEngine.Object.FindObjectsOfType<B_Ball>().Count(b => seen.Add(b)));
            Assert.Equal(core.score > 25 ? 4 : core.score > 10 ? 3 : 2, core.activeColors);
        }
        Assert.Equal(4, core.activeColors);
        int[] expected = Enumerable.Repeat(1, 10).Concat(Enumerable.Repeat(7, 3)).Concat(Enumerable.Repeat(1, 12)).Concat(Enumerable.Repeat(7, 4)).ToArray();
        Assert.Equal(expected, spawns.Take(expected.Length).ToArray());
    }

    [Fact]
    public void TutorialPausesOnAnotherColourUntilMatchedAndEndsAt20Points() {
        Scenes.Start(0);
        Scenes.Wait(1.1f);
        Tap("btPlay");
        Scenes.Wait(1.1f);
        B_GameCore core = Find<B_GameCore>();
        for (int i = 0; i < 3600 && core.gameSpeed != 0; i++) {
            Player.Frame();
        }
        Assert.NotNull(GameObject.Find("Mahoe"));
        int score = core.score;
        Scenes.Wait(1f);
        Assert.Equal(score, core.score);
        Player.Tap(Vector3.zero);
        Player.Frame();
        Assert.Equal(1f, core.gameSpeed);
        Assert.Null(GameObject.Find("Mahoe"));
        Assert.False(File.Exists(Path.Combine(data, "tut.bin")));
        Play(true, () => core.score >= 20);
        Player.Frame();
        Assert.True(File.Exists(Path.Combine(data, "tut.bin")));

        Play(false, () => Player.Level == 2);
        Scenes.Wait(1.1f);
        Tap("btPlay");
        Scenes.Wait(1.1f);
        // With tut.bin, a ball of another colour ends the round instead of pausing it.
        for (int i = 0; i < 3600 && Player.Level == 1; i++) {
            Assert.Null(GameObject.Find("Mahoe"));
            Player.Frame();
        }
        Assert.Equal(2, Player.Level);
    }

    [Fact]
    public void GameOverShowsAndKeepsTheRecord() {
        SkipTutorial();
        Scenes.Start(0);
        Scenes.Wait(1.1f);
        Round(1);
        Assert.Equal(("1", "1"), (Text("Score"), Text("Record")));
        Assert.NotNull(GameObject.Find("NewRecord"));
        Assert.Equal("Banner ad shown at Top", Banner());
        Round(0);
        Assert.Equal(("0", "1"), (Text("Score"), Text("Record")));
        Assert.Null(GameObject.Find("NewRecord"));
        Tap("btHome");
        Scenes.Wait(1.1f);
        Assert.Equal(0, Player.Level);
        Assert.Equal("Banner ad hidden", Banner());
    }

    string Banner() {
        return output.ToString().Split('\n').Last(l => l.StartsWith("Banner")).Trim();
    }

    [Fact]
    public void LoggedOutButtonsPulseTheConnectButtonThenLogIn() {
        Scenes.Start(0);
        Scenes.Wait(1.1f);
        float scale = GameObject.Find("btFacebook").transform.localScale.x;
        Tap("btProfile");
        Scenes.Wait(0.05f);
        Assert.True(GameObject.Find("btFacebook").transform.localScale.x > scale);
        Scenes.Wait(0.5f);
        Assert.False(FB.IsLoggedIn);
        Tap("btProfile");
        Scenes.Wait(0.1f);
        Assert.True(FB.IsLoggedIn);
        Assert.Equal(0, Player.Level);
    }

    [Fact]
    public void ConnectButtonLogsInShrinksAwayAndTheNextStartLogsIn() {
        LogIn();
        Assert.True(FB.IsLoggedIn);
        Scenes.Wait(1.1f);
        Assert.Null(GameObject.Find("btFacebook"));
        Assert.True(File.Exists(Path.Combine(data, "fb.bin")));

        Player.Reset();
        Scenes.Register();
        Scenes.Start(0);
        Scenes.Wait(0.1f);
        Assert.True(FB.IsLoggedIn);
    }

    [Fact]
    public void AFailedProfileQueryIsSentAgainThreeTimesAtMost() {
        Scenes.Start(0);
        // Logged out, the Graph refuses each query as it would refuse one while offline.
        typeof(B_Facebook).GetMethod("APICallback", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Find<B_Facebook>(), new object[] { new FBResult { Error = "offline" } });
        Scenes.Wait(1f);
        Assert.Equal(3, output.ToString().Split('\n').Count(l => l.Contains("active access token")));
    }

    [Fact]
    public void ProfileShowsThePlayer() {
        LogIn();
        Tap("btProfile");
        Scenes.Wait(2.2f);
        Assert.Equal(3, Player.Level);
        Sprite picture = GameObject.Find("Picture").GetComponent<SpriteRenderer>().sprite;
        Assert.Equal((256, 256), (picture.texture.width, picture.texture.height));
        Assert.Equal(("Ana", "Souza"), (Text("FirstName"), Text("LastName")));
        Player.Tap(Vector3.zero);
        Scenes.Wait(1.1f);
        Assert.Equal(0, Player.Level);
    }

    [Fact]
    public void RankingSortsLoadsPicturesAndSyncsTheScore() {
        LogIn();
        Tap("btRank");
        Scenes.Wait(2.2f);
        Assert.Equal(4, Player.Level);
        B_RankingEntry[] entries = UnityEngine.Object.FindObjectsOfType<B_RankingEntry>();
        Assert.Equal(new[] { "Bruno Lima 47", "Ana Souza 12", "Davi Rocha 5", "Carla Dias 0" }, entries.Select(e => e.txtName.text + " " + e.txtScore.text));
        // Davi's picture is missing: tried again, then passed over for Carla's.
        Assert.Equal(new[] { true, true, false, true }, entries.Select(e => e.picture.sprite != null));
        Assert.Equal("Your score is not shared with your friends!", Text("WarningText"));
        Assert.NotNull(GameObject.Find("FlagEn"));

        Tap("BtSyncFace");
        Scenes.Wait(0.1f);
        Assert.Null(GameObject.Find("FBWarning"));
        Assert.Contains("Result: {\"success\":true}", output.ToString());
        Player.Tap(new Vector3(0f, 3f));
        Scenes.Wait(1.1f);
        Assert.Equal(0, Player.Level);
    }

    [Theory]
    [InlineData(0, "Otro juego terminado! |  | Acabo de hacer 0 puntos. Me puede vencer?")]
    [InlineData(13, "Otro récord! |  | Acabo de hacer 13 puntos y pasé mi registro. Me puede vencer?")]
    public void ShareLoggedInPostsAfterAskingToPublish(int points, string post) {
        CultureInfo.CurrentUICulture = new CultureInfo("es-ES");
        SkipTutorial();
        LogIn();
        Round(points);
        Tap("btShare");
        Scenes.Wait(0.1f);
        Assert.Contains("Facebook feed to 1001: " + post, output.ToString());
        Assert.Contains("Result: {\"success\":true}", output.ToString());
    }

    [Fact]
    public void ShareLoggedOutDims() {
        Scenes.Start(2);
        Scenes.Wait(1.1f);
        Assert.Equal(0.29f, GameObject.Find("btShare").GetComponent<SpriteRenderer>().color.a);
        Tap("btShare");
        Scenes.Wait(0.1f);
        Assert.DoesNotContain("Facebook feed", output.ToString());
    }

    [Fact]
    public void InviteNamesThePlayerInTheirLanguage() {
        CultureInfo.CurrentUICulture = new CultureInfo("pt-BR");
        LogIn();
        Tap("btInvite");
        Assert.Contains("Facebook app request: Ana convidou você para jogar 4Round", output.ToString());
    }

    [Fact]
    public void SoundButtonMutesAcrossLevels() {
        Scenes.Start(0);
        Scenes.Wait(1.1f);
        Tap("btSound");
        Assert.Contains("Sound: Music stops music", output.ToString());
        Assert.Equal("soundOff", GameObject.Find("btSound").GetComponent<SpriteRenderer>().sprite.name);
        Tap("btPlay");
        Scenes.Wait(1.1f);
        Assert.Equal(1, Player.Level);
        Assert.False(Camera.main.GetComponent<AudioListener>().enabled);
        Assert.DoesNotContain("plays click", output.ToString());
    }

    [Fact]
    public void EscapeQuits() {
        Scenes.Start(0);
        Player.Key(KeyCode.Escape);
        Assert.True(Player.Quit);
    }

    [Fact]
    public void FacebookLoginScreenSlidesInAndReturnsToTheMenu() {
        Scenes.Start(5);
        Player.Frame();
        Assert.True(GameObject.Find("FacebookLogin").transform.position.y < -5f);
        Scenes.Wait(1.1f);
        Assert.Equal(0f, GameObject.Find("FacebookLogin").transform.position.y);
        Player.Tap(Vector3.zero);
        Scenes.Wait(1.1f);
        Assert.Equal(0, Player.Level);
    }
}
