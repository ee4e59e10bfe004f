/*
 * Drives the game through the base class's command strings ("wait", "click", "tap", "touch",
 * "drag", "release", "key") and checks each job a player sees against scene state and the console
 * log. Each test starts from a scene the base constructor has just built. Load, LoadGun and
 * EnterRange first advance the clock or click until the browser or range is ready. Many checks sit
 * just before and just after a wait, so they pin down both the state during an animation and the
 * state once it ends.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// One test for each job of the game.
public class JobTests : Play
{
    [Fact]
    public void LoadingScreenFillsThenGivesWayToTheBrowserAfterAnAd()
    {
        // The slider and its label are taken before any waiting, because the last check compares
        // this same reference with null once the loading screen has been destroyed.
        GameObject slider = Find("Slider");
        Text percent = slider.GetComponentInChildren<Text>();
        Do("wait 1.5");
        // At 1.5 s the fill is only part of the way, and the label must show that same value with
        // a percent sign.
        Assert.InRange(slider.GetComponent<Slider>().value, 1, 50);
        Assert.Equal(slider.GetComponent<Slider>().value + "%", percent.text);
        // At 3.06 s in all, the label reads 100% but the browser is still hidden. Only half a
        // second later is the interstitial-ad log line written once and the canvas active.
        Do("wait 1.56");
        Assert.Equal("100%", percent.text);
        Assert.False(Find("Browser").activeSelf);
        Do("wait 0.5");
        Assert.Equal(1, Count("Appodeal: interstitial shown"));
        Assert.True(slider == null && Find("Background") == null);
        Assert.True(Find("Canvas").activeInHierarchy);
    }

    [Fact]
    public void BrowserShowsTheFirstPistol()
    {
        Load();
        // Only the start and end of the info text are compared, with the rich-text colour tags and
        // padding spaces exactly as shown.
        Assert.StartsWith("Type:<color=red>Pistol</color>        Place of origin:<color=red>Austria </color>        Capacity:<color=red> 17 </color>", Browser.infoText.text);
        Assert.EndsWith("Weight: <color=red> 705 g </color>         Others:<color=red> Polymer frame, Safe Action trigger </color> ", Browser.infoText.text);
        Assert.Equal("Glock 17", Browser.gunName.GetComponentInChildren<Text>().text);
        Assert.Equal("Glock 17", GunName);
        // The name must agree in three places: the name button's label, the name text and the gun
        // sprite.
        Assert.Equal("Glock 17", Find("Gun").GetComponent<SpriteRenderer>().sprite.name);
    }

    [Fact]
    public void CategoryButtonShowsItsFirstGunAfterTheSwitchAnimation()
    {
        Load();
        Do("click Canvas ShotgunButtonClick");
        // Right after the click the old gun is still named. The category's first gun replaces it
        // only after the half-second switch.
        Assert.Equal("Glock 17", GunName);
        Do("wait 0.5");
        Assert.Equal("Remington 870", GunName);
        // After the shotgun click, only the second of the four category labels is yellow.
        Assert.Equal(new[] { Color.white, Color.yellow, Color.white, Color.white }, Browser.typeButton.Select(b => b.GetComponentInChildren<Text>().color));
    }

    [Fact]
    public void ArrowsBrowseTheCategory()
    {
        Load();
        // Each arrow click is given a second, so the switch animation finishes before the name is
        // read.
        Do("click Canvas rightButtonClick", "wait 1");
        Assert.Equal("M1911", GunName);
        Do("click Canvas leftButtonClick", "wait 1");
        Assert.Equal("Glock 17", GunName);
    }

    [Fact]
    public void TapLoadsAndUnloadsTheMagazine()
    {
        LoadGun();
        // Seventeen rounds sit 10 apart from x = -130: i = 0 gives -130 and i = 16 gives 30.
        Assert.Equal(Enumerable.Range(0, 17).Select(i => "Bullet(Clone) " + (i * 10 - 130)), Children(Browser.Bullets));
        Assert.True(Browser.resetButton.gameObject.activeSelf && Browser.fireButton.gameObject.activeSelf);
        // Glock 17 is 3 by 2 units, its muzzle 0.2 down from the top; the flash is 0.6 wide.
        Assert.Equal(new Vector3(-1.8f, 0.6f, 10), Browser.fire.transform.position);
        // A second tap at 640,360 unloads the gun. Half a second later the rounds are gone, reset
        // and fire are hidden, and the left arrow is back.
        Do("tap 640 360", "wait 0.5");
        Assert.Empty(Children(Browser.Bullets));
        Assert.False(Browser.resetButton.gameObject.activeSelf || Browser.fireButton.gameObject.activeSelf);
        Assert.True(Browser.leftButton.gameObject.activeSelf);
    }

    [Fact]
    public void FireSpendsOneRoundAndWaitsForTheFireAnimation()
    {
        LoadGun();
        // Two clicks with no wait fire only once, because the gun's "fire" flag is still set. The
        // slot at x = 30 turns into a spent case, and 16 live rounds remain.
        Do("click Canvas fireButtonClick", "click Canvas fireButtonClick");
        Assert.Equal("EmptyBullet(Clone) 30", Children(Browser.Bullets).Last());
        Assert.Equal(16, Children(Browser.Bullets).Count(b => b.StartsWith("Bullet")));
        Assert.Equal(1, Count("Gun plays Glock 17"));
        Assert.True(Find("Gun").GetComponent<Animator>().GetBool("fire"));
        // After 0.2 s the fire animation has let go, and a third click plays again.
        Do("wait 0.2", "click Canvas fireButtonClick");
        Assert.Equal(2, Count("Gun plays Glock 17"));
    }

    [Fact]
    public void ResetRefillsTheMagazineAndFiresFromTheLastRound()
    {
        LoadGun();
        // The two shots spend the last two slots. Reset refills all 17, and the next shot again
        // spends the slot at x = 30.
        Fire(2);
        Do("click Canvas resetBullets");
        Assert.Equal(Enumerable.Range(0, 17).Select(i => "Bullet(Clone) " + (i * 10 - 130)), Children(Browser.Bullets));
        Do("click Canvas fireButtonClick");
        Assert.Equal("EmptyBullet(Clone) 30", Children(Browser.Bullets).Last());
        Assert.Equal(1, Count("Gun plays reload"));
    }

    [Fact]
    public void InfoPanelHidesTheGunUntilOkAndItsAnimationEnd()
    {
        LoadGun();
        Animator panel = Browser.gun_Info.GetComponent<Animator>();
        // While the panel's "show" flag is set, the gun is hidden.
        Do("click Canvas infoButtonClick");
        Assert.True(panel.GetBool("show"));
        Assert.False(Find("Gun").activeSelf);
        // OK clears the flag, but the gun comes back only after the panel's half-second closing
        // animation.
        Do("wait 0.8", "click Canvas okButtonClick");
        Assert.False(panel.GetBool("show") || Find("Gun").activeSelf);
        Do("wait 0.5");
        Assert.True(Find("Gun").activeSelf);
    }

    [Fact]
    public void EscapeOpensTheBackDialogAndExitQuits()
    {
        // Escape pressed before loading has finished quits straight away. The scene is therefore
        // rebuilt and loaded before the dialog is tested.
        Do("key escape");
        Assert.True(Engine.quit);
        GameScene.Build();
        Load();
        Do("key escape");
        Assert.True(Browser.dialoge.activeSelf);
        Assert.False(Find("Gun").activeSelf);
        Do("click Canvas backToGameClick");
        // Back-to-game must close the dialog without quitting and show the gun again.
        Assert.False(Browser.dialoge.activeSelf || Engine.quit);
        Assert.True(Find("Gun").activeSelf);
        Do("click Canvas exitGameClick");
        Assert.True(Engine.quit);
    }

    [Fact]
    public void RateAndEvaluateOpenTheirUrls()
    {
        Load();
        // Both clicks go in one call, and each address must be opened exactly once.
        Do("click Canvas RateusButtonClick", "click Canvas evaluateButtonClick");
        Assert.Equal(1, Count("OpenURL " + GameScene.RateusURL));
        Assert.Equal(1, Count("OpenURL " + GameScene.evaluateURL));
    }

    [Fact]
    public void TaskButtonUnloadsTheGunThenOpensTheRange()
    {
        LoadGun();
        // A best of 4 is stored first, so the range's score line shows a value that came from the
        // saved preferences.
        PlayerPrefs.SetInt("best", 4);
        Do("click Canvas taskButtonClick");
        // The range does not open at once: the gun is unloaded during the half-second wait first.
        Assert.False(Find("RangeCamera").activeSelf);
        Do("wait 0.5");
        Assert.Empty(Children(Browser.Bullets));
        Assert.True(Find("RangeCamera").activeSelf && Find("RangeCanvas").activeSelf);
        Assert.False(Find("MainCamera").activeSelf || Find("Canvas").activeSelf);
        // A round starts with a full magazine, a score of 0 and a clock of 30. Speed 20, recoil 3
        // and the sound are taken from the selected pistol.
        Assert.Equal(("17/17", "Score:0                  Best:4", "30"), (Range.bulletText.text, Range.scoreText.text, Range.timeText.text));
        Assert.Equal((20, 3f, "Glock 17"), (Range.typeVelocity, Range.recoil, Range.gunSound.name));
    }

    [Fact]
    public void DragOnTheLeftTurnsTheView()
    {
        EnterRange();
        // A drag of 40 across and 8 down turns the view by a quarter of that in degrees. Yaw goes
        // from 0 to 10, and pitch goes from 11.31 to 11.31 - 2 = 9.31.
        Do("touch 300 200", "drag 0 40 8");
        Vector3 view = Find("RangeCamera").transform.eulerAngles;
        Assert.Equal(11.31 - 2, view.x, 2);
        Assert.Equal(10, view.y, 3);
        Assert.Equal(1, Range.sight.GetComponent<Animator>().GetInteger("sight"));
    }

    [Fact]
    public void HoldingOnTheRightShootsAndScoresOnTheTarget()
    {
        EnterRange();
        Transform view = Find("RangeCamera").transform;
        Vector3 aim = view.eulerAngles;
        // A hold on the right fires within 0.02 s: one round is spent, the score reaches 1 and a
        // single hit mark appears on the cylinder.
        Do("touch 900 200", "wait 0.02");
        Assert.Equal("16/17", Range.bulletText.text);
        Assert.Equal("Score:1                  Best:1", Range.scoreText.text);
        Assert.Single(Children(Find("Cylinder")));
        Do("wait 0.06");
        // The recoil has lowered the pitch angle below the aim.
        Assert.True(view.eulerAngles.x < aim.x);
        Do("wait 1.2");
        // After 1.2 s the count is still 16/17 and the mark is gone. The target has moved to one
        // of the tyre spots other than tyre[1], and the view is back exactly at the aim.
        Assert.Equal("16/17", Range.bulletText.text);
        Assert.Empty(Children(Find("Cylinder")));
        Assert.NotEqual(Range.tyre[1].transform.position, Range.target.transform.position);
        Assert.Contains(Range.tyre, spot => spot.transform.position == Range.target.transform.position);
        Assert.Equal(aim, view.eulerAngles);
    }

    [Fact]
    public void RoundEndsWithTheResultsAndANewBestOutlivesTheRun()
    {
        // The best is cleared first, so that 1 becomes a new best.
        PlayerPrefs.SetInt("best", 0);
        EnterRange();
        Shoot();
        // EnterRange's shot takes 0.7 s, and 9.3 more make 10, so the 30-second clock reads 20.
        // The results panel appears only after 21 more seconds.
        Do("wait 9.3");
        Assert.Equal("20", Range.timeText.text);
        Assert.False(Range.panal.activeSelf);
        Do("wait 21");
        Assert.True(Range.panal.activeSelf);
        Assert.Equal("Score:1                  Best:1", Range.smallScoreText.text);
        // The best of 1 still shows after a fresh build, because it is kept in the preferences.
        GameScene.Build();
        EnterRange();
        Assert.Equal("Score:0                  Best:1", Range.scoreText.text);
    }

    [Fact]
    public void ResetRefillsAndRedoRestartsTheRound()
    {
        EnterRange();
        // A drag of 10 is 2.5 degrees off centre, too far out for one shot to score. Reset refills
        // to 17/17.
        Aim(10, 0);
        Shoot();
        Do("click RangeCamera resetButtonClick");
        Assert.Equal("17/17", Range.bulletText.text);
        Do("wait 1");
        // Dragging back by -10 centres the aim, so this shot scores 1. The 1.7 s played show as
        // 29, and both hit marks are still on the cylinder.
        Aim(-10, 0);
        Do("touch 900 200", "release 0");
        Assert.Equal(("Score:1", "29", 2), (Range.scoreText.text[..7], Range.timeText.text, Children(Find("Cylinder")).Length));
        // Redo puts the score back to 0 and the clock to 30, clears the marks and returns the
        // target to tyre[1].
        Do("click RangeCamera redoButtonClick");
        Assert.Equal(("Score:0", "30", 0), (Range.scoreText.text[..7], Range.timeText.text, Children(Find("Cylinder")).Length));
        Assert.Equal(Range.tyre[1].transform.position, Range.target.transform.position);
    }

    [Fact]
    public void ResumeOrEscapeGoesBackToTheBrowserAfterAnAd()
    {
        EnterRange();
        Do("touch 900 200", "release 0");
        Assert.Single(Children(Find("Cylinder")));
        // Resume leaves the range, and the range's mark is cleared once the wait is over.
        Do("click Canvas resumeButtonClick", "wait 1.5");
        Assert.Empty(Children(Find("Cylinder")));
        Do("click Canvas taskButtonClick", "key escape", "wait 1.5");
        // The three ads are one after loading, one for resume and one for escape. Both ways out
        // restore the browser, with the rounds hidden and the plane's isBack false.
        Assert.Equal(3, Count("Appodeal: interstitial shown"));
        Assert.True(Find("MainCamera").activeSelf && Find("Canvas").activeSelf);
        Assert.False(Find("RangeCamera").activeSelf || Find("RangeCanvas").activeSelf);
        Assert.False(Browser.Bullets.activeSelf || Find("Plane").GetComponent<sdhareScrpit>().isBack);
        Assert.Equal(0, Browser.image.GetComponent<Animator>().GetInteger("state"));
    }

    [Fact]
    public void ShareButtonSharesTheAppLink()
    {
        Load();
        Do("click Plane shareButtonClick");
        // The share result is logged once, and the logged request carries the app link in both its
        // text and address fields.
        Assert.Equal(1, Count("share result :"));
        Assert.Contains("\"text\":\"I am playing gun simulator, this is a funny app. app link:" + GameScene.evaluateURL + "\"", Log);
        Assert.Contains("\"address\":\"" + GameScene.evaluateURL + "\"", Log);
    }

    [Fact]
    public void ResultsShareButtonSharesAScreenshot()
    {
        string screenshot = Path.Combine(Application.persistentDataPath, "screen.png");
        // The old screenshot is deleted first, so the existence check proves this run wrote it.
        File.Delete(screenshot);
        EnterRange();
        // The 31-second wait ends the 30-second round, so the results screen's share button can be
        // clicked.
        Do("wait 31", "click RangeCamera shareButtonClick", "click Plane ScoreShareClick");
        Assert.True(File.Exists(screenshot));
        // The file is written at once, but the share result is logged only after the half-second
        // wait.
        Assert.Equal(0, Count("share result :"));
        Do("wait 0.5");
        Assert.Equal(1, Count("share result :"));
        Assert.Contains("\"imagePath\":\"" + screenshot + "\"", Log);
        Assert.Contains("app link:" + GameScene.evaluateURL, Log);
    }
}
