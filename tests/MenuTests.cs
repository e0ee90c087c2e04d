/*
 * Drives the menu scene through Game.Start, which launches it with an ad-type string and an
 * optional setup callback, and Game.Do, a newline-separated script of wait, click and stick steps.
 * Each test then checks scene objects, saved PlayerPrefs and how many times a log line appeared.
 * The ad-type string sets the ad interval, ggType and which reward buttons show, as
 * AdTypeSetsTheIntervalAndTheRewardButtons pins down.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    [Fact]
    public void LaunchRestoresTheSavedSettingsAndKeepsOneSDKManager()
    {
        // The callback saves settings as part of the launch, so the menu finds them as if they
        // came from an earlier session.
        Game.Start("0", () =>
        {
            PlayerPrefs.SetInt("audioSource", 0);
            PlayerPrefs.SetInt("customsNum", 2);
            PlayerPrefs.SetString("playerName", "Bob");
        });
        // Clicking backClick after a second makes the startup run twice, so two getGtp host calls
        // are expected, yet only one SDKManager object may exist afterwards.
        Game.Do("wait 1\nclick manager backClick\nwait 1");
        Assert.Equal(1, Host.Objects.Count(g => g.name == "SDKManager"));
        Assert.Equal(2, Game.Count("Android: getGtp"));
        // A saved audioSource of 0 means sound off: sound2 is the muted icon, so it shows and
        // sound1 is hidden.
        Assert.True(Game.Find("sound2").activeSelf && !Game.Find("sound1").activeSelf);
        // A saved customsNum of 2 leaves only map2 visible out of the three maps.
        Assert.Equal(new[] { false, false, true }, new[] { "map0", "map1", "map2" }.Select(m => Game.Find(m).activeSelf));
        Assert.Equal("Bob", Game.Find("nameField").GetComponent<InputField>().text);
    }

    [Fact]
    public void AdTypeSetsTheIntervalAndTheRewardButtons()
    {
        // Ad types 1, 2 and 3 give intervals of 60, 30 and 10 seconds; type 3 gives ggType 3 and
        // the others 2, and all three show the reward start button.
        foreach (var c in new[] { new { ad = "1", interval = 60, type = 2 }, new { ad = "2", interval = 30, type = 2 }, new { ad = "3", interval = 10, type = 3 } })
        {
            Game.Start(c.ad);
            Game.Do("wait 0.1");
            Assert.Equal(c.interval, SDKManager._instance.adInterval);
            Assert.Equal(c.type, Manager._instance.ggType);
            Assert.True(Game.Find("jlStartButton").activeSelf);
        }
        // Ad type 0 hides every reward button and puts startButton at x = 0.
        Game.Start("0");
        Game.Do("wait 0.1");
        Assert.False(Game.Find("jlStartButton").activeSelf || Game.Find("jlAddLvButton").activeSelf || Game.Find("jlcolorButton").activeSelf);
        Assert.Equal(0, Game.Find("startButton").transform.localPosition.x);
    }

    [Fact]
    public void BannerEvery120SecondsAndInterstitialOnlyOnceTheCountdownRanOut()
    {
        Game.Start("1");
        // At 3 seconds the first banner has been shown, but the interstitial is refused because
        // its 60-second countdown has not run out.
        Game.Do("wait 3\nclick manager InterstitialPlay 1");
        Assert.Equal(1, Game.Count("setBunnerAd"));
        Assert.Equal(0, Game.Count("ShowVideoAd"));
        // At 123 seconds a second banner has appeared, one every 120 seconds, and the expired
        // countdown lets exactly one video ad play.
        Game.Do("wait 120\nclick manager InterstitialPlay 1");
        Assert.Equal(2, Game.Count("setBunnerAd"));
        Assert.Equal(1, Game.Count("ShowVideoAd 1"));
        Game.Start("0");
        Game.Do("wait 3");
        Assert.Equal(0, Game.Count("setBunnerAd"));
    }

    [Fact]
    public void SoundIconsMuteAndAreSaved()
    {
        Game.Start();
        // The icons are swapped before setSound, so it reads sound2 as the active icon, mutes both
        // audio sources, saves 0 and logs the click as muted.
        Game.Do("click sound1 SetActive false\nclick sound2 SetActive true\nwait 0.1\nclick manager setSound");
        Assert.True(UIControler.instance.bgm.mute && UIControler.instance.click.mute);
        Assert.Equal(0, PlayerPrefs.GetInt("audioSource"));
        Assert.Equal(1, Game.Count("♪ click (muted)"));
    }

    [Fact]
    public void VibrationToggleIsSavedAndFollowed()
    {
        Game.Start();
        // With vibration off, a popup hint does not vibrate; once the toggle is back on, 1 is
        // saved and one vibrate line appears.
        Game.Do("click mainPanel OnShakeToggle false\nclick manager ShowPopupHint hi");
        Assert.Equal(0, PlayerPrefs.GetInt("isShake"));
        Assert.Equal(0, Game.Count("vibrate"));
        Game.Do("click mainPanel OnShakeToggle true");
        Assert.Equal(1, PlayerPrefs.GetInt("isShake"));
        Assert.Equal(1, Game.Count("vibrate"));
    }

    [Fact]
    public void SkinStepsWrapAroundAndShowTheLock()
    {
        // Type 3 has a 10-second ad countdown, so waiting 11 seconds lets it expire before the
        // skins are stepped.
        Game.Start("3");
        // Stepping back from the first skin wraps to man10, which is locked, and no ad plays on
        // this step.
        Game.Do("wait 11\nclick manager setPlayerSkin -1");
        Transform body = Game.Find("player").transform.Find("Sphere001");
        Assert.Equal("man10", body.GetComponent<SkinnedMeshRenderer>().materials[0].mainTexture.name);
        Assert.True(Game.Find("lockImg").activeSelf);
        Assert.Equal(0, Game.Count("ShowVideoAd"));
        // Stepping forward wraps to man1, which is unlocked, and one video ad now plays because
        // the countdown has expired.
        Game.Do("click manager setPlayerSkin 1");
        Assert.Equal("man1", body.GetComponent<SkinnedMeshRenderer>().materials[0].mainTexture.name);
        Assert.False(Game.Find("lockImg").activeSelf);
        Assert.Equal(1, Game.Count("ShowVideoAd 1"));

        Transform heads = UIControler.instance.headParent;
        // With the head toggle on, a step spawns head_2 under headParent; the short waits give a
        // replaced head time to be removed before the children are read.
        Game.Do("click manager skinToggleClick true\nclick manager setPlayerSkin 1\nwait 0.1");
        Assert.Equal("head_2(Clone)", heads.GetChild(0).name);
        // One step back leaves no head, and a further step back wraps to head_13, which is locked.
        Game.Do("click manager setPlayerSkin -1\nwait 0.1");
        Assert.Equal(0, heads.childCount);
        Game.Do("click manager setPlayerSkin -1\nwait 0.1");
        Assert.Equal("head_13(Clone)", heads.GetChild(0).name);
        Assert.True(Game.Find("lockImg").activeSelf);
    }

    [Fact]
    public void StartRefusesWhileLockedThenCountsDownAndSpawnsEightNamedEnemies()
    {
        Game.Start();
        // Stepping back selects a locked skin, so startGame shows the hint asking to unlock it
        // first and the main panel stays open.
        Game.Do("wait 0.1\nclick manager setPlayerSkin -1\nclick manager startGame 0");
        Assert.Equal("请先解锁该皮肤", Game.Find("PopupHint").transform.Find("Text").GetComponent<Text>().text);
        Assert.True(Game.Find("mainPanel").activeSelf);

        // With no name typed, the guest name "游客" is saved and shown above the player.
        Game.Do("click manager setPlayerSkin 1\nclick manager startGame 0");
        Assert.Equal("游客", PlayerPrefs.GetString("playerName"));
        Assert.Equal("游客", PlayerControler.instance.nameLabel.text);
        Text timer = Game.Find("TimerLabel").GetComponent<Text>();
        // The timer reads 3, 2, 1, 0 one second apart, and the enemies are checked only after it
        // reaches 0.
        foreach (string shown in new[] { "3", "2", "1", "0" })
        {
            Assert.Equal(shown, timer.text);
            Game.Do("wait 1");
        }
        EnemyControl[] enemies = Host.Objects.SelectMany(g => g.GetComponents<EnemyControl>()).ToArray();
        Assert.Equal(8, enemies.Length);
        Assert.Equal(8, Manager._instance.enemyNum);
        Assert.Equal(8, enemies.Select(e => e.nameLabel.text).Distinct().Count());
        // Every stored spawn position lies in x from -17 up to 17 and z from -8 up to 3.
        Assert.All(Manager._instance.enemyPosList1, p => Assert.True(p.x >= -17 && p.x < 17 && p.z >= -8 && p.z < 3));
        Assert.Equal(1, PlayerControler.instance.animator.GetInteger("isrun"));
        Assert.Equal(1, Game.Find("Main Camera").GetComponent<Animator>().GetInteger("CameraAnim"));
    }

    [Fact]
    public void JoystickSteersTheRunningPlayer()
    {
        Game.Start();
        // Waiting 4.1 seconds lets the countdown finish; holding the stick right for a second
        // turns the player to face +x and moves it more than 2 units.
        Game.Do("wait 0.1\nclick manager startGame 0\nwait 4.1\nstick 1 0\nwait 1");
        Transform player = Game.Find("player").transform;
        Assert.True(player.forward.x > 0.99f);
        Assert.True(player.position.x > 2);
    }

    [Fact]
    public void PopupHintOneAtATimeGoneAfter3Seconds()
    {
        Game.Start();
        // The second hint is dropped while the first is still showing; the first is still there at
        // 3 seconds and gone by 3.2.
        Game.Do("click manager ShowPopupHint a\nclick manager ShowPopupHint b\nwait 3");
        Assert.Single(Host.Objects, g => g.name == "PopupHint");
        Assert.Equal("a", Game.Find("PopupHint").transform.Find("Text").GetComponent<Text>().text);
        Game.Do("wait 0.2");
        Assert.DoesNotContain(Host.Objects, g => g.name == "PopupHint");
    }

    [Fact]
    public void ExitAsksTheHost()
    {
        Game.Start();
        Game.Do("click manager exitGame");
        Assert.Equal(1, Game.Count("Android: exit"));
    }
}
