/*
 * Checks the finer rules the jobs rest on: ring scoring, targets that are leaving, recoil across
 * 0/360, limits on aim, debouncing, arrow wrap, how often ads show, shell order, empty magazines,
 * category data and keeping the best. The commands and helpers are the same ones the job tests
 * use, and theory rows vary one input at a time.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The rules the jobs rest on.
public class RuleTests : Play
{
    // A yaw of 1 degree (a drag of 4) puts the hit about 0.17 of the face's half-height from the
    // centre: ring 9. Points add up on one target until they reach 10.
    [Theory]
    [InlineData(0, 1)]
    [InlineData(4, 2)]
    [InlineData(6, 3)]
    [InlineData(8, 4)]
    [InlineData(10, 5)]
    [InlineData(12, 0)]
    public void RingsScore10_5_4_3_2AndNothingOutsideRing6(int drag, int shotsToScore)
    {
        EnterRange();
        Aim(drag, 0);
        // Rows give 10, 5, 4, 3 and 2 points a shot. At 4 points the sum goes 4, 8, 12, so the
        // third shot reaches 10. A 0 row fires six shots, none of which may score.
        for (int shot = 1; shot <= (shotsToScore == 0 ? 6 : shotsToScore); shot++)
        {
            Shoot();
            Assert.StartsWith("Score:" + (shot == shotsToScore ? 1 : 0) + " ", Range.scoreText.text);
        }
    }

    [Fact]
    public void ShotsAtTheLeavingTargetCountForNothing()
    {
        EnterRange();
        // The first shot scores. Shots fired while that target is leaving add nothing, and a
        // second later every mark is gone.
        Do("touch 900 200", "release 0", "touch 900 200", "release 0", "wait 0.3", "touch 900 200", "release 0");
        Assert.StartsWith("Score:1 ", Range.scoreText.text);
        Do("wait 1");
        Assert.Empty(Children(Find("Cylinder")));
    }

    // Aimed 1.31 degrees down and level, the kick and its jitter carry pitch and yaw across 0/360.
    [Fact]
    public void RecoilAcrossZeroSettlesTheShortWayAndTheClockRuns()
    {
        EnterRange();
        Aim(0, 40);
        Transform view = Find("RangeCamera").transform;
        Vector3 aim = view.eulerAngles;
        Do("touch 900 200");
        // Holding for 100 steps of 0.02 s fires through 2 s. Adding 180 and taking the remainder
        // from 360 turns a yaw of 359.5 into 179.5 and 0.5 into 180.5, so the view must stay
        // within a degree of straight ahead.
        for (int step = 0; step < 100; step++)
        {
            Do("wait 0.02");
            Assert.InRange((view.eulerAngles.y + 180) % 360, 179, 181);
        }
        // Two seconds of holding take the clock from 30 to 28.
        Assert.Equal("28", Range.timeText.text);
        Do("release 0", "wait 1");
        Assert.Equal(aim, view.eulerAngles);
    }

    [Fact]
    public void CategoryClickDoesNothingWhenSelectedOrWithinTheDebounce()
    {
        Load();
        Do("click Canvas PistolButtonClick");
        // Clicking the category that is already selected leaves the gun's state at 0.
        Assert.Equal(0, Find("Gun").GetComponent<Animator>().GetInteger("state"));
        // The rifle click comes within the debounce and is ignored, so the shotgun shows. The same
        // click 0.8 s after the shotgun click is accepted.
        Do("click Canvas ShotgunButtonClick", "click Canvas RifleButtonClick", "wait 0.5");
        Assert.Equal("Remington 870", GunName);
        Do("wait 0.3", "click Canvas RifleButtonClick", "wait 0.5");
        Assert.Equal("AK-47", GunName);
    }

    [Fact]
    public void ArrowsWrapAtBothEnds()
    {
        Load();
        // Left from the first gun wraps to the same gun that right reaches, and right then wraps
        // back to the first.
        Do("click Canvas leftButtonClick", "wait 1");
        Assert.Equal("M1911", GunName);
        Do("click Canvas rightButtonClick", "wait 1");
        Assert.Equal("Glock 17", GunName);
    }

    [Fact]
    public void AimStaysWithinTheYawAndPitchLimits()
    {
        EnterRange();
        Transform view = Find("RangeCamera").transform;
        Do("touch 300 200");
        // Five drags would give 50 degrees but stop at 36. Eight drags back stop at 323, that is
        // -37.
        Do(Enumerable.Repeat("drag 0 40 0", 5).ToArray());
        Assert.Equal(36, view.eulerAngles.y, 3);
        Do(Enumerable.Repeat("drag 0 -40 0", 8).ToArray());
        Assert.Equal(323, view.eulerAngles.y, 3);
        // Four drags down would take pitch from 11.31 to -28.69 but stop at 336, that is -24. Four
        // drags up stop at 15.
        Do(Enumerable.Repeat("drag 0 0 40", 4).ToArray());
        Assert.Equal(336, view.eulerAngles.x, 3);
        Do(Enumerable.Repeat("drag 0 0 -40", 4).ToArray());
        Assert.Equal(15, view.eulerAngles.x, 3);
    }

    [Fact]
    public void EveryPopAdthSelectionShowsAnAdBeforeTheGunLoads()
    {
        Load();
        Do("click Canvas rightButtonClick", "wait 1", "click Canvas rightButtonClick", "wait 1", "tap 640 360", "wait 1.5");
        // The one ad counted so far is the loading one, and this gun loads with its rounds
        // showing.
        Assert.Equal(1, Count("Appodeal: interstitial shown"));
        Assert.True(Browser.Bullets.activeSelf);
        Do("tap 640 360", "wait 1", "click Canvas rightButtonClick", "wait 1", "tap 640 360");
        // The next selection shows a second ad, and the rounds stay hidden until the wait is over.
        // Then its seven rounds appear.
        Assert.Equal(2, Count("Appodeal: interstitial shown"));
        Assert.False(Browser.Bullets.activeSelf);
        Do("wait 1.5");
        Assert.Equal(7, Browser.Bullets.transform.childCount);
    }

    [Fact]
    public void SpentShellsTakeTheFiredShellsPlaces()
    {
        Load();
        Do("click Canvas ShotgunButtonClick", "wait 1", "tap 640 360", "wait 1.5");
        Fire(3);
        // Spent shells take the fired shells' places from x = -100 leftwards and follow the shell
        // still live at -130. The fourth shot spends them all.
        Assert.Equal(new[] { "Shell(Clone) -130", "EmptyShell(Clone) -100", "EmptyShell(Clone) -110", "EmptyShell(Clone) -120" }, Children(Browser.Bullets));
        Assert.True(Find("Gun").GetComponent<Animator>().GetBool("shot_gun_fire"));
        Do("click Canvas fireButtonClick");
        Assert.All(Children(Browser.Bullets), b => Assert.StartsWith("EmptyShell", b));
    }

    [Fact]
    public void EmptyMagazineOnlyClicksInBrowserAndRange()
    {
        Load();
        Do("click Canvas rightButtonClick", "wait 1", "tap 640 360", "wait 1.5");
        Fire(8);
        // Seven rounds play the gun sound, and the eighth click only plays the empty sound.
        Assert.Equal((7, 1), (Count("Gun plays M1911"), Count("Gun plays empty")));
        Do("click Canvas taskButtonClick", "wait 0.5");
        // A drag of 120 turns the view 30 degrees off the target, inside the 36-degree limit. The
        // 3-second hold then fires all seven rounds and clicks once empty.
        Aim(120, 0);
        Do("touch 900 200", "wait 3");
        Assert.Equal("0/7", Range.bulletText.text);
        Assert.Equal((7, 1), (Count("RangeCamera plays M1911"), Count("RangeCamera plays empty")));
    }

    [Theory]
    [InlineData("RifleButtonClick", 10, "bullet")]
    [InlineData("ShotgunButtonClick", 20, "shell")]
    public void RangeTakesTheCategorysSpeedAndBulletImage(string category, int speed, string bulletImage)
    {
        Load();
        Do("click Canvas " + category, "wait 1", "click Canvas taskButtonClick");
        // Each category gives the range its speed, and it gives the browser a matching bullet
        // image.
        Assert.Equal((speed, bulletImage), (Range.typeVelocity, Browser.bulletImage.sprite.name));
    }

    [Fact]
    public void BestIsKeptWhenNotBeaten()
    {
        PlayerPrefs.SetInt("best", 5);
        EnterRange();
        Shoot();
        Do("wait 31");
        // A score of 1 does not beat a best of 5, so 5 stays both on the results panel and in the
        // preferences.
        Assert.Equal("Score:1                  Best:5", Range.smallScoreText.text);
        Assert.Equal(5, PlayerPrefs.GetInt("best"));
    }
}
