/*
 * xUnit tests that play whole matches through the Game helper, assert on what follows, and share
 * no state but what Game.Start resets. Each test rebuilds the play scene with Game.Start or
 * Game.Match, so PlayerPrefs start empty and the random seed is fixed at 1. It then moves the
 * player and enemies by hand, with Game.Place setting both an enemy's position and its pointTran.
 * Time advances through "wait" commands or single Host.Frame calls. Assertions check parenting,
 * positions, animator integers, which panels are active, PlayerPrefs, and how often a text appears
 * in the captured console output.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MatchTests
{
    static Transform Player { get { return PlayerControler.instance.transform; } }

    // An enemy standing just ahead of the player, facing it.
    static EnemyControl Facing(int index = 0)
    {
        // The enemy stands 1.2 units along the player's forward and gets the player's position as
        // its pointTran, with both isRun flags cleared. For example, with the player at the origin
        // facing +z, the enemy stands at (0, 0, 1.2) and LookAt turns it to yaw 180, so the two
        // face each other.
        PlayerControler.instance.isRun = false;
        EnemyControl enemy = Game.Place(Game.Enemies()[index], Player.position + Player.forward * 1.2f, Player.position);
        enemy.isRun = false;
        enemy.transform.LookAt(Player.position);
        return enemy;
    }

    [Fact]
    public void TapGrabsTheEnemyAheadAndADoubleTapThrowsItOff()
    {
        Game.Match();
        PlayerControler.instance.hitProbability = 11;
        // The enemy stands 1.2 units ahead of the player and heads on along the player's facing,
        // toward a point 10 units ahead, so it stays in front of the player when the tap comes.
        EnemyControl enemy = Game.Place(Game.Enemies()[0], Player.position + Player.forward * 1.2f, Player.position + Player.forward * 10);
        Game.Do("tap\nwait 0.2");
        // One tap makes the enemy a child of the player's transform; the double tap after it must
        // detach the enemy again and leave it higher than y 2.
        Assert.Equal(Player, enemy.transform.parent);
        Game.Do("tap\ntap\nwait 0.5");
        Assert.Null(enemy.transform.parent);
        Assert.True(enemy.transform.position.y > 2);
        Game.Do("wait 3");
        // This uses the engine's == operator, which counts a destroyed object as null; Assert.Null
        // checks only the plain reference and would still see the object.
        Assert.True(enemy == null);
        Assert.Equal(7, Manager._instance.enemyNum);
    }

    [Fact]
    public void ACarriedEnemySlipsFreeLandsAndStandsUp()
    {
        Game.Match();
        PlayerControler.instance.hitProbability = 11;
        PlayerControler.instance.isRun = false;
        EnemyControl enemy = Game.Place(Game.Enemies()[0], Player.position + Player.forward * 1.2f, Player.position + Player.forward * 10);
        Game.Do("tap");
        // At the stub's fixed 1/60 s a frame, 3600 frames cap the wait at 60 seconds of game time.
        // The loop stops on the first frame where the enemy is no longer the player's child.
        for (int i = 0; i < 3600 && enemy.transform.parent == Player; i++)
        {
            Host.Frame();
        }
        Assert.Equal("enemys", enemy.transform.parent.name);
        Game.Do("wait 3");
        // Height and pitch are compared exactly, not within a tolerance, so landing and standing
        // up must set them to 0 exactly.
        Assert.Equal(0, enemy.transform.position.y);
        Assert.Equal(0, enemy.transform.localEulerAngles.x);
        Assert.True(enemy.isRun);
    }

    [Fact]
    public void ATapAtNothingAttacksOnceUntilTheClipEnds()
    {
        Game.Match();
        // Every enemy stands at (10, 0, 5) with its target on the same spot, so a tap has no enemy
        // ahead to grab.
        Game.Enemies().ToList().ForEach(e => Game.Place(e, new Vector3(10, 0, 5), new Vector3(10, 0, 5)));
        Animator animator = PlayerControler.instance.animator;
        Game.Do("tap");
        Assert.Equal(3, animator.GetInteger("isrun"));
        Game.Do("wait 0.9");
        // After 0.9 s the parameter is back to 0. A tap at that point leaves it at 0, and only a
        // tap 0.5 s later sets 3 again.
        Assert.Equal(0, animator.GetInteger("isrun"));
        Game.Do("tap");
        Assert.Equal(0, animator.GetInteger("isrun"));
        Game.Do("wait 0.5\ntap");
        Assert.Equal(3, animator.GetInteger("isrun"));
    }

    [Fact]
    public void AnEnemyTurnsAtAnEdgeWall()
    {
        Game.Match();
        // The enemy starts at x 18.2 and heads for x 30. Within 0.1 s the log must show the edge
        // text, and the enemy's target must be back at x 11 or less.
        EnemyControl enemy = Game.Place(Game.Enemies()[0], new Vector3(18.2f, 0, 0), new Vector3(30, 0, 0));
        Game.Do("wait 0.1");
        Assert.True(Game.Count("碰到边缘") > 0);
        Assert.True(enemy.pointTran.position.x <= 11);
    }

    [Fact]
    public void AnEnemyGrabsThePlayerAndThrowsItOff()
    {
        Game.Match();
        Vector3 followed = Game.Find("GamePoint").transform.position;
        Assert.Equal(Player.position, followed);
        Facing();
        // At most 600 frames, which is 10 seconds of game time, for an enemy to take the player as
        // its child.
        for (int i = 0; i < 600 && Player.parent == null; i++)
        {
            Host.Frame();
        }
        Assert.Equal("enemy", Player.parent.tag);
        Assert.False(PlayerControler.instance.etc.enabled);
        Assert.True(Game.Find("stuggleImg").activeSelf);
        Assert.True(Game.Count("vibrate") > 0);
        Game.Do("wait 5.3");
        Assert.True(SDKManager._instance.isDie);
        followed = Game.Find("GamePoint").transform.position;
        Game.Do("wait 2");
        Assert.True(Game.Find("failPanel").activeSelf);
        Assert.Equal(followed, Game.Find("GamePoint").transform.position);
    }

    [Fact]
    public void AGrabbedPlayerTapsThePromptAndBreaksFree()
    {
        Game.Match();
        // The first enemy, which updates before the player's carrier, carries another enemy.
        EnemyControl[] enemies = Game.Enemies();
        // Two enemies stand 5 units to the player's -x side, the second 1.2 units further along
        // +z. The first looks at the second, which gives yaw 0, so the first can grab the second.
        Game.Place(enemies[1], Player.position + new Vector3(-5, 0, 1.2f), Player.position).isRun = false;
        Game.Place(enemies[0], Player.position + new Vector3(-5, 0, 0), enemies[1].transform.position).isRun = false;
        enemies[0].transform.LookAt(enemies[1].transform.position);
        // Index 7 needs at least eight enemies in the scene.
        Facing(7);
        // The loop runs until both grabs have happened: the player has a carrier, and the second
        // enemy is the first one's child.
        for (int i = 0; i < 600 && (Player.parent == null || enemies[1].transform.parent != enemies[0].transform); i++)
        {
            Host.Frame();
        }
        Transform enemy = Player.parent;
        Assert.Equal(enemies[0].transform, enemies[1].transform.parent);
        Game.Do("click stuggleImg\nwait 1");
        Assert.Equal(1, Game.Count("玩家挣脱"));
        Assert.False(Game.Find("stuggleImg").activeSelf);
        Assert.Equal("enemys", Player.parent.name);
        Assert.Equal(2, enemy.childCount);
        Assert.Equal(0, Player.position.y);
        Game.Do("wait 2.1");
        Assert.True(PlayerControler.instance.etc.enabled && PlayerControler.instance.isRun);
        Assert.Equal(1, PlayerControler.instance.animator.GetInteger("isrun"));
        Game.Do("wait 3");
        Assert.False(SDKManager._instance.isDie);
        // Five seconds after breaking free the player is still alive, and the first enemy no
        // longer carries the second.
        Assert.NotEqual(enemies[0].transform, enemies[1].transform.parent);
    }

    [Fact]
    public void WinningShowsTheResultSavesTheNextMapAndOffersALockedColour()
    {
        // Game.Start runs this callback after PlayerPrefs.DeleteAll and before the scene loads, so
        // the scene reads customsNum 2.
        Game.Start("2", () => PlayerPrefs.SetInt("customsNum", 2));
        Game.Do("wait 0.1\nclick manager startGame 0\nwait 4.2");
        SDKManager._instance.timerNum = 0;
        EnemyControl[] enemies = Game.Enemies();
        // Every enemy but the first moves to y -3, which must drop the count to 1 without ending
        // the match. Moving the last one ends it.
        enemies.Skip(1).ToList().ForEach(e => Game.Place(e, new Vector3(0, -3, 0), Vector3.zero));
        Game.Do("wait 0.1");
        Assert.Equal(1, Manager._instance.enemyNum);
        Assert.False(Game.Find("resultPanel").activeSelf);
        Game.Place(enemies[0], new Vector3(0, -3, 0), Vector3.zero);
        Game.Do("wait 0.1");
        Assert.True(Game.Find("resultPanel").activeSelf);
        Assert.False(Game.Find("gamePanel").activeSelf);
        Assert.Equal(1, Game.Count("ShowVideoAd 1"));
        // customsNum 2 becomes 0 after the win, the same wrap from map 2 to map 0 that
        // MapsFollowInTheOrder0120 checks.
        Assert.Equal(0, PlayerPrefs.GetInt("customsNum"));
        Assert.True(Game.Find("showTheContainer").activeSelf);
        Assert.Equal("man6", Game.Find("Model").transform.Find("Sphere001").GetComponent<SkinnedMeshRenderer>().materials[0].mainTexture.name);
        Assert.Equal(5, SDKManager._instance.skinLockNum);
        Game.Do("click resultPanel OnFreeGetSkin");
        Assert.Equal(1, Game.Count("ShowVideoAd 4"));

        Game.Do("click manager backClick\nwait 0.1");
        Assert.True(Game.Find("map0").activeSelf && !Game.Find("map2").activeSelf);
        Assert.Equal("游客", Game.Find("nameField").GetComponent<UnityEngine.UI.InputField>().text);
    }

    [Fact]
    public void NoColourOfferedInAdType0OrWhenAllAreUnlocked()
    {
        // Each pass calls Game.Match, which rebuilds the scene and PlayerPrefs for that ad type.
        foreach (string ad in new[] { "0", "2" })
        {
            Game.Match(ad);
            SDKManager._instance.textureUnLockStr = "jjjjjjjjjj";
            Game.Enemies().ToList().ForEach(e => Game.Place(e, new Vector3(0, -3, 0), Vector3.zero));
            Game.Do("wait 0.1");
            Assert.False(Game.Find("showTheContainer").activeSelf || Game.Find("jlPanel").activeSelf);
        }
    }

    [Fact]
    public void MapsFollowInTheOrder0120()
    {
        Game.Start();
        foreach (int map in new[] { 1, 2, 0 })
        {
            // Each show and hide of resultPanel moves the level by one, so three rounds go 0, 1,
            // 2, 0.
            Game.Do("click resultPanel SetActive true\nclick resultPanel SetActive false");
            Assert.Equal(map, UIControler.levelNum);
        }
    }

    [Fact]
    public void RewardsAskForVideoAdsAndInvincibilityKeepsEnemiesOffFor20Seconds()
    {
        Game.Start("2");
        // The reward clicks come before startGame, so wdEffect must already be active when the
        // match begins.
        Game.Do("wait 0.1\nclick manager OnWdButtonClick\nclick manager OnAddLevelClick\nclick manager InvincivbleCall 1\nclick manager startGame 0\nwait 4.2");
        Assert.Equal(1, Game.Count("ShowVideoAd 2"));
        Assert.Equal(1, Game.Count("ShowVideoAd 3"));
        Assert.True(PlayerControler.instance.wdEffect.activeSelf);
        EnemyControl enemy = Facing();
        Game.Do("wait 0.1");
        Assert.Equal(1, enemy.ani.GetInteger("enemy3"));
        Game.Do("wait 0.7");
        Assert.Equal(0, enemy.ani.GetInteger("enemy3"));
        // Two 10-second waits span the 20 seconds. After the first, the enemy facing the player
        // has not grabbed it; after the second, wdEffect and isInvincible are both off.
        Game.Do("wait 10");
        Assert.Null(Player.parent);
        Game.Do("wait 10");
        Assert.False(PlayerControler.instance.wdEffect.activeSelf || PlayerControler.instance.isInvincible);
    }
}
