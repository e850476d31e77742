/*
 * Tests game rules through the shared Game base: a sliding effect's round trips, the record kept
 * in score.bin, Util's parsing of Graph JSON, and bilinear texture scaling. Tests move time and
 * frames through Scenes and Player, and write score.bin before a scene starts so that the scene
 * reads the prepared record.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules that the jobs rest on.
/// </summary>
public class RuleTests : Game {

    [Fact]
    public void SmoothEffectRoundTripsUntilItsMaxCount() {
        E_SmoothEffect counted = Slide(2), endless = Slide(0);
        Scenes.Wait(0.5f);
        Assert.InRange(counted.transform.localPosition.x, 0.4f, 0.6f);
        // The waits add up to 3.9 and then 4.1 seconds, so the counted slide has to finish between
        // those times.
        Scenes.Wait(3.4f);
        Assert.False(counted.IsFinished());
        Scenes.Wait(0.2f);
        Assert.True(counted.IsFinished());
        // Once finished, the slide is back at the origin and endPos has not changed.
        Assert.Equal((Vector3.zero, new Vector3(1f, 0f)), (counted.transform.localPosition, counted.endPos));
        // An invertMaxCount of zero means no limit, so the endless slide is still running after
        // 10.1 seconds.
        Scenes.Wait(6f);
        Assert.False(endless.IsFinished());
    }

    static E_SmoothEffect Slide(int invertMaxCount) {
        E_SmoothEffect effect = new GameObject("Slide").AddComponent<E_SmoothEffect>();
        effect.translateEffect = true;
        effect.invert = true;
        effect.invertMaxCount = invertMaxCount;
        effect.endPos = new Vector3(1f, 0f);
        effect.StartEffect();
        return effect;
    }

    /// <summary>
    /// A saved 10000 shows as "0", so the scene only shows stored records inside its accepted
    /// range.
    /// </summary>
    [Theory]
    [InlineData(30, "30")]
    [InlineData(10000, "0")]
    public void RecordIsReadFromScoreBinWithinItsRange(int saved, string shown) {
        SaveRecord(saved);
        Scenes.Start(2);
        Player.Frame();
        Assert.Equal(shown, Text("Record"));
    }

    /// <summary>
    /// The Facebook score of 12 replaces a saved 5 but not a saved 30, and the file must then hold
    /// the same value as the screen.
    /// </summary>
    [Theory]
    [InlineData(5, 12)]
    [InlineData(30, 30)]
    public void FacebookScoreReplacesOnlyALowerRecord(int saved, int record) {
        SaveRecord(saved);
        SkipTutorial();
        LogIn();
        Round(0);
        Assert.Equal(record.ToString(), Text("Record"));
        using (var reader = new BinaryReader(File.OpenRead(Path.Combine(data, "score.bin")))) {
            Assert.Equal(record, (reader.ReadInt32() ^ 2425481) - 3642854);
        }
    }

    void SaveRecord(int record) {
        using (var writer = new BinaryWriter(File.Create(Path.Combine(data, "score.bin")))) {
            // Encodes with (record + 3642854) ^ 2425481, and the test above decodes by applying
            // the XOR again and then subtracting.
            writer.Write((record + 3642854) ^ 2425481);
        }
    }

    [Fact]
    public void UtilReadsTheGraphsAnswers() {
        string me = "{\"id\":\"7\",\"first_name\":\"Rui\",\"scores\":{\"data\":[{\"score\":30}]},\"friends\":{\"data\":[{\"id\":\"8\",\"first_name\":\"Eva\"}]}}";
        Dictionary<string, object> profile = Util.DeserializeJSONProfile(me);
        Assert.Equal(("7", 30), ((string)profile["id"], Util.GetScore(profile["scores"])));
        var friend = (Dictionary<string, object>)Assert.Single(Util.DeserializeJSONFriends(me));
        Assert.Equal("Eva", friend["first_name"]);
        // JSON with no friends key gives an empty list rather than an error.
        Assert.Empty(Util.DeserializeJSONFriends("{\"id\":\"7\"}"));

        Assert.True(Util.HasPublishPermission("{\"data\":[{\"permission\":\"email\",\"status\":\"granted\"},{\"permission\":\"publish_actions\",\"status\":\"granted\"}]}"));
        Assert.False(Util.HasPublishPermission("{\"data\":[{\"permission\":\"publish_actions\",\"status\":\"declined\"}]}"));
        Assert.Equal("file:///p.png", Util.DeserializePictureURLString("{\"data\":{\"url\":\"file:///p.png\"}}"));
        Assert.Equal("/8/picture?width=128&height=128&redirect=false", Util.GetPictureURL("8", 128, 128, null));
    }

    [Fact]
    public void TextureScaleBlendsNeighbours() {
        var texture = new Texture2D(2, 1);
        texture.SetPixels(new[] { new Color(0f, 0f, 0f, 1f), Color.white });
        TextureScale.Bilinear(texture, 3, 2);
        Color[] pixels = texture.GetPixels();
        Assert.Equal((3, 2, 6), (texture.width, texture.height, pixels.Length));
        // Widening from 2 to 3 pixels puts a 0.5 blend between black and white, and both rows
        // match because the source has a single row.
        Assert.Equal(new[] { 0f, 0.5f, 1f, 0f, 0.5f, 1f }, System.Array.ConvertAll(pixels, p => p.r));
    }
}
