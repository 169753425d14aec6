/*
 * Plays the game scenes frame by frame through PlayerLoop and checks the UI groups, the character,
 * the vacuum, interstitial timing, remote config, moving objects and level patterns. LaunchGame
 * boots Scenes.Levels with an analytics URL on which nothing listens. Tap presses a button only if
 * its group is active in the hierarchy, so each press is one a player could make. The config tests
 * point Scenes.configUrl at a LocalServer or a dead port and read the config.json copy in the data
 * folder.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests : World {
    UIController UI { get { return UIController.instance; } }

    void LaunchGame() { Launch("http://127.0.0.1:" + FreePort() + "/eventv", Scenes.Levels); }

    void Tap(string name) {
        var button = Scenes.Buttons[name];
        Assert.True(button.group().activeInHierarchy, name + " is not on the screen");
        button.onClick();
    }

    [Fact]
    public void LevelIsPassedAtTheFinishLineAndTheNextOneLoads() {
        LaunchGame();
        PlayerLoop.Frame();
        Tap("start");
        RunUntil(() => UI.levelPassedGroup.activeSelf, 2000);
        // Passing means the character got beyond z 45; two frames after next, level 2 waits on the
        // protect screen.
        Assert.True(GameController.instance.cc.transform.position.z > 45);
        Assert.False(UI.levelFailedGroup.activeSelf);
        Tap("next");
        PlayerLoop.Run(2);
        Assert.Equal(2, GameController.instance.currentLevel);
        Assert.True(UI.protectGroup.activeSelf);
    }

    [Fact]
    public void BeyondTheLaneLimitTheCharacterTurnsBackAndStopsDrifting() {
        LaunchGame();
        PlayerLoop.Frame();
        Transform character = GameController.instance.cc.transform;
        // Starts at x 3.5, turned 10 degrees toward larger x; after 360 frames, x must stay
        // between 3 and 0.2 above its value for 120 more frames.
        character.position = new Vector3(3.5f, 0, 0);
        character.localEulerAngles = new Vector3(0, 10, 0);
        Tap("start");
        PlayerLoop.Run(360);
        float x = character.position.x;
        PlayerLoop.Run(120);
        Assert.InRange(character.position.x, 3, x + 0.2f);
    }

    [Fact]
    public void WalkingIntoACollectableFailsAndAWatchedVideoContinuesOnceThenGameOver() {
        LaunchGame();
        PlayerLoop.Frame();
        Tap("start");
        PlayerLoop.Run(60);
        // A 2000 pixel sideways drag steers the character into a collectable.
        PlayerLoop.Drag(new Vector2(2000, 0));
        RunUntil(() => UI.levelFailedGroup.activeSelf, 1000);
        Tap("continue");
        // The video holds the game at timeScale 0 until it ends; the continue is then used up, so
        // the next failure shows game over without the failed screen.
        Assert.Equal(0, Time.timeScale);
        RunUntil(() => Time.timeScale == 1, 200);
        Assert.False(UI.levelFailedGroup.activeSelf);
        Assert.True(GameController.instance.alreadyUsedContinue);
        RunUntil(() => UI.gameOverGroup.activeSelf, 1000);
        Assert.False(UI.levelFailedGroup.activeSelf);
        Tap("restart");
        PlayerLoop.Run(2);
        Assert.True(UI.protectGroup.activeSelf);
        // Restart makes the continue available again.
        Assert.False(GameController.instance.alreadyUsedContinue);
    }

    [Fact]
    public void ACollectableSweptIntoTheNozzleIsCollected() {
        LaunchGame();
        PlayerLoop.Frame();
        Tap("start");
        VacuumController vacuum = GameController.instance.vacuum;
        RunUntil(() => vacuum.itemsCollected > 0, 600);
        Assert.True(Logged("[vibration] 5 ms"));
        PlayerLoop.Run(20);
        UnityEngine.UI.Image circle = vacuum.comboCircle.GetComponent<UnityEngine.UI.Image>();
        // 20 frames after a pickup, the combo circle is opaque and partly filled.
        Assert.Equal(1, circle.color.a);
        Assert.InRange(circle.fillAmount, 0.01f, 1);
    }

    [Fact]
    public void InterstitialWaitsForTheConfiguredInterval() {
        LaunchGame();
        PlayerLoop.Run(60);
        Assert.Equal(60, ConfigManager.instance.config.interstitialMinInterval);
        GameController.instance.RestartGame();
        PlayerLoop.Run(2);
        // With the default interval of 60 seconds: no interstitial before it, one at the first
        // restart after it, and none at a restart right after that.
        Assert.False(Logged("[ads] interstitial shown"));
        RunUntil(() => Time.time >= 60);
        GameController.instance.RestartGame();
        PlayerLoop.Run(2);
        Assert.Equal(1, Logs.Count(l => l.text == "[ads] interstitial shown"));
        GameController.instance.RestartGame();
        PlayerLoop.Run(2);
        Assert.Equal(1, Logs.Count(l => l.text == "[ads] interstitial shown"));
    }

    [Fact]
    public void ServedConfigReachesTheInterstitialRuleAndIsCached() {
        int port = FreePort();
        using var server = new LocalServer(port) { Served = "{\"interstitialMinInterval\": 2}" };
        Scenes.configUrl = "http://127.0.0.1:" + port + "/config.json";
        LaunchGame();
        PlayerLoop.Frame();
        RunUntil(() => ConfigManager.instance.config.interstitialMinInterval == 2, 100, 5);
        // The served text must be saved unchanged as config.json, and interstitials stay blocked
        // until the 2 second interval has passed.
        Assert.Equal(server.Served, File.ReadAllText(Path.Combine(Data, "config.json")));
        Assert.False(AdManager.instance.canShowInterstitial);
        RunUntil(() => AdManager.instance.canShowInterstitial, 130);
    }

    [Fact]
    public void WithTheServerDownTheConfigComesFromTheCopyElseTheDefault() {
        Scenes.configUrl = "http://127.0.0.1:" + FreePort() + "/config.json";
        LaunchGame();
        RunUntil(() => Logged("Connection refused"), 100, 5);
        Assert.Equal(60, ConfigManager.instance.config.interstitialMinInterval);
        File.WriteAllText(Path.Combine(Data, "config.json"), "{\"interstitialMinInterval\": 7}");
        // Cleared so the wait sees the second launch's refusal, not the first; the copy's 7 then
        // replaces the default 60.
        Logs.Clear();
        LaunchGame();
        RunUntil(() => Logged("Connection refused"), 100, 5);
        Assert.Equal(7, ConfigManager.instance.config.interstitialMinInterval);
    }

    [Fact]
    public void AHarmonicLoopMovesItsObjectToTheTargetAndBack() {
        LaunchGame();
        Transform cloud = GameObject.Find("Cloud").transform;
        Transform gate = GameObject.Find("Gate").transform;
        var track = new GameObject("Track");
        track.transform.position = new Vector3(0, 0, 100);
        gate.SetParent(track.transform);
        // 121 frames bring the cloud to y 6 and 120 more frames back to y 4, while the gate, moved
        // under a track at z 100, keeps a local z of 28 to 32.
        PlayerLoop.Run(121);
        Assert.Equal(6, cloud.position.y, 1);
        Assert.InRange(gate.localPosition.z, 28, 32);
        PlayerLoop.Run(120);
        Assert.Equal(4, cloud.position.y, 1);
        Assert.InRange(gate.localPosition.z, 28, 32);
    }

    [Fact]
    public void GeneratePatternPlacesACubePerPixelCentredOnTheContainer() {
        LaunchGame();
        // 4 columns by 3 rows centred on the container give x from -2 to 1 and z from -1 to 1, so
        // cube 0 is at (-2, 0, -1) and cube 11 at (1, 0, 1).
        Transform pattern = Scenes.GeneratePattern(4, 3).transform;
        Assert.Equal(12, pattern.childCount);
        Assert.Equal(new Vector3(-2, 0, -1), pattern.GetChild(0).localPosition);
        Assert.Equal(new Vector3(1, 0, 1), pattern.GetChild(11).localPosition);
    }

    [Fact]
    public void UpdateCollectableTypeLeavesOneActiveCollectableOfThatTypePerContainer() {
        LaunchGame();
        Transform level = GameObject.Find("Level").transform;
        // Type 2 must leave exactly one collectable, named Donut, under each child of Level.
        level.GetComponent<LevelPatternController>().UpdateCollectableType(2);
        for (int i = 0; i < level.childCount; i++) {
            Assert.Equal(new[] { "Donut" }, level.GetChild(i).GetComponentsInChildren<CollectableController>().Select(c => c.name));
        }
    }
}
