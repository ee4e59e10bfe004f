// The game's scene, built in code as Unity's scene file would hold it: the loading screen over the
// gun browser, the shooting range, and the plane that holds the ads and sharing. Build starts it on a
// clean engine; the example and the tests both use it.
using System;
using UnityEngine;
using UnityEngine.UI;

public static class GameScene
{
    public const string RateusURL = "https://example.com/rate", evaluateURL = "https://example.com/app";

    public static void Build()
    {
        // Must come first, because every GameObject constructor appends to the engine's object
        // list. Without the reset, a second Build would keep the old scene's objects beside the
        // new ones. The reset also puts the clock back to 0, reseeds Random, clears input and
        // makes the saved prefs load again on their next use.
        Engine.Reset();
        // Each clip is loaded once and the same three are handed to both gunInfo and touchScript
        // below. A missing file gives null here rather than an error.
        AudioClip click = Resources.Load<AudioClip>("Sounds/click"), empty = Resources.Load<AudioClip>("Sounds/empty"), reload = Resources.Load<AudioClip>("Sounds/reload");

        // Made first, so it is the camera Camera.main returns whenever it is active, since that
        // property picks the first camera on an active object in creation order.
        GameObject mainCamera = Make("MainCamera", null, 0, 0, -10);
        mainCamera.AddComponent<Camera>();

        // The gun browser, shown when loading ends. The gun sprite stays beside the canvas, so its
        // gunscript still hears Escape in the range.
        GameObject browser = Make("Browser", null);
        // Inactive at Play, so nothing under it gets Awake or OnEnable yet. When a script
        // activates it during play, those messages run for its whole active subtree.
        browser.SetActive(false);
        GameObject canvas = Make("Canvas", browser.transform);
        gunInfo info = canvas.AddComponent<gunInfo>();
        info.camera1 = mainCamera;
        info.gunName = MakeButton("GunNameButton", canvas.transform, 0, 300, "");
        info.leftButton = MakeButton("LeftButton", canvas.transform, -500, 0, "<");
        info.rightButton = MakeButton("RightButton", canvas.transform, 500, 0, ">");
        info.resetButton = MakeButton("ResetButton", canvas.transform, 400, -300, "Reset");
        info.fireButton = MakeButton("FireButton", canvas.transform, 550, -300, "Fire");
        info.panel = Make("Panel", canvas.transform, 0, -200);
        info.typeButton = new Button[4];
        string[] types = { "Pistol", "Shotgun", "Machinegun", "Rifle" };
        // Spaces the four type buttons 200 apart around the panel's centre: i = 0 to 3 gives x =
        // -300, -100, 100 and 300 for Pistol, Shotgun, Machinegun and Rifle.
        for (int i = 0; i < 4; i++) info.typeButton[i] = MakeButton(types[i] + "Button", info.panel.transform, i * 200 - 300, 0, types[i]);
        info.Bullets = Make("Bullets", canvas.transform, 0, -250);
        info.gunNameText = Label("GunNameText", canvas.transform, 0, 250);
        info.image = Make("BigImage", canvas.transform).AddComponent<Image>();
        Animator imageAnimator = info.image.gameObject.AddComponent<Animator>();
        // The clip values are ints and the animator matches them with Equals, so these fire only
        // on SetInteger("state", ...). A value of 1 sends bigAnimationEnd to BigImage 1 s later,
        // and 0 sends smallAnimationEnd after 0.5 s; imagescript on that object receives them.
        imageAnimator.AddClip("state", 1, 1f, "bigAnimationEnd");
        imageAnimator.AddClip("state", 0, 0.5f, "smallAnimationEnd");
        info.image.gameObject.AddComponent<imagescript>().obj = canvas;
        info.gun_Info = Make("GunInfo", canvas.transform);
        // SetBool("show", false) sends AnimationEnd to GunInfo after 0.5 s, where infoGon receives
        // it; setting it to true schedules nothing.
        info.gun_Info.AddComponent<Animator>().AddClip("show", false, 0.5f, "AnimationEnd");
        info.gun_Info.AddComponent<infoGon>().obj = canvas;
        info.infoText = Label("InfoText", info.gun_Info.transform, 0, 0);
        info.dialoge = Make("Dialog", canvas.transform);
        Label("Text", info.dialoge.transform, 0, 0, "Exit the game?");

        info.currentSprite = Make("Gun", browser.transform);
        info.currentSprite.AddComponent<SpriteRenderer>();
        info.currentSprite.AddComponent<AudioSource>();
        // With the gun at the world origin, OverlapPoint is true for points with |x| < 2 and |y| <
        // 1.
        info.currentSprite.AddComponent<BoxCollider2D>().size = new Vector2(4, 2);
        info.currentSprite.AddComponent<gunscript>().obj = canvas;
        Animator gunAnimator = info.currentSprite.AddComponent<Animator>();
        // Timed events the gun's scripts rely on. Setting state to 1 sends smallAnimationend after
        // 0.5 s. Setting ready_fire to true sends readyToFireEnd and readyTonextFire together
        // after 0.3 s. Each SetTrigger of the three fire triggers sends readyTonextFire after 0.2
        // s.
        gunAnimator.AddClip("state", 1, 0.5f, "smallAnimationend");
        gunAnimator.AddClip("ready_fire", true, 0.3f, "readyToFireEnd", "readyTonextFire");
        foreach (string trigger in new[] { "fire", "sub_gun_fire", "shot_gun_fire" }) gunAnimator.AddClip(trigger, true, 0.2f, "readyTonextFire");
        // A child of the gun, so its world position follows the gun's.
        info.fire = Make("Flash", info.currentSprite.transform);
        info.fire.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Images/flash");

        info.click = click;
        info.emptyShoot = empty;
        info.reloadSound = reload;
        info.normalBulletImage = Resources.Load<Sprite>("Images/bullet");
        info.shotBulletImage = Resources.Load<Sprite>("Images/shell");
        info.RateusURL = RateusURL;
        info.evaluateURL = evaluateURL;
        info.popAd = 3;

        // The shooting range: the camera looks down on the middle target spot.
        info.camera2 = Make("RangeCamera", null, 0, 2, 0);
        info.camera2.SetActive(false);
        // Pitches the range camera down by atan2(2, 10), about 11.3 degrees. From (0, 2, 0) its
        // forward ray then drops 2 in height over 10 in depth and meets (0, 0, 10), the middle
        // spot.
        info.camera2.transform.rotation = Quaternion.Euler(new Vector3((float)(Math.Atan2(2, 10) * 180 / Math.PI), 0, 0));
        info.camera2.AddComponent<Camera>();
        info.camera2.AddComponent<AudioSource>();
        // touchScript sits on the range camera, so it gets no Start or Update while that camera is
        // inactive.
        touchScript range = info.camera2.AddComponent<touchScript>();
        info.canvas2 = Make("RangeCanvas", null);
        info.canvas2.SetActive(false);
        range.timeText = Label("TimeText", info.canvas2.transform, 0, 320);
        range.scoreText = Label("ScoreText", info.canvas2.transform, -300, 320);
        range.bulletText = Label("BulletText", info.canvas2.transform, 500, -300);
        info.bulletImage = Make("BulletImage", info.canvas2.transform, 450, -300).AddComponent<Image>();
        range.sight = Make("Sight", info.canvas2.transform);
        range.sight.AddComponent<Animator>();
        range.panal = Make("Results", info.canvas2.transform);
        range.smallScoreText = Label("SmallScoreText", range.panal.transform, 0, 0);
        range.tyre = new GameObject[3];
        // Three spots at x = i * 4 - 4, that is -4, 0 and 4, all at depth 10; Target starts on the
        // middle one.
        for (int i = 0; i < 3; i++) range.tyre[i] = Make("Spot" + i, null, i * 4 - 4, 0, 10);
        range.target = Make("Target", null, 0, 0, 10);
        range.target.AddComponent<Animator>();
        // The only 3D collider in the scene. It is a 2 by 2 by 0.2 box around the target's world
        // position, and Physics.Raycast tests that box. A ray hits it when it passes within 1 of
        // the target's centre in x and y.
        Make("Cylinder", range.target.transform).AddComponent<MeshCollider>().size = new Vector3(2, 2, 0.2f);
        range.time = 30;
        range.click = click;
        range.emptySound = empty;
        range.resetSound = reload;

        // Prefabs: kept under an inactive root, so they are in no one's view.
        GameObject prefabs = Make("Prefabs", null);
        // Only the root is off; the prefab objects themselves stay active. Clones copy each
        // object's own active flag, so an instantiated bullet under an active parent is active at
        // once.
        prefabs.SetActive(false);
        info.normalBullet = Make("Bullet", prefabs.transform);
        info.emptyBullet = Make("EmptyBullet", prefabs.transform);
        info.shortgunNormalBullet = Make("Shell", prefabs.transform);
        info.shortgunEmptyBullet = Make("EmptyShell", prefabs.transform);
        range.hole = Make("Hole", prefabs.transform);

        // The loading screen; its gunscript has no obj, so Escape quits while loading.
        GameObject background = Make("Background", null);
        background.AddComponent<Image>();
        // The box keeps its zero size, and OverlapPoint needs a point strictly inside it, so no
        // point ever falls in it.
        background.AddComponent<BoxCollider2D>();
        background.AddComponent<gunscript>();
        GameObject slider = Make("Slider", null);
        slider.AddComponent<Slider>();
        // Like every field here, these are set after the component is added but before
        // Engine.Play, so Awake and OnEnable already see them.
        sence1 loading = slider.AddComponent<sence1>();
        loading.text = Label("Percent", slider.transform, 0, 30, "0%");
        // Found by type on the Background object made above, so this is the Image added there.
        loading.backGroud = background.GetComponent<Image>();
        loading.loadTime = 3;
        loading.gun = browser;

        GameObject plane = Make("Plane", null);
        plane.AddComponent<cn.sharesdk.unity3d.ShareSDK>();
        sdhareScrpit share = plane.AddComponent<sdhareScrpit>();
        share.appKey = "example-app-key";
        share.slider = slider;
        share.mainCanvas = canvas;
        // One plane shared by the loader and the browser through this chained assignment.
        loading.plane = info.plane = plane;

        // Last on purpose, since every field must be set before it runs. It sends Awake, then
        // OnEnable, only to behaviours under active roots: MainCamera, Background, Slider, Plane
        // and the bare range objects. Start and Update follow in the first frame Engine.Run plays.
        Engine.Play();
    }

    /// <summary>
    /// The parent is set before localPosition, so x, y and z are relative to the parent, and with
    /// no parent they are the world position.
    /// </summary>
    static GameObject Make(string name, Transform parent, float x = 0, float y = 0, float z = 0)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent);
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    static Text Label(string name, Transform parent, float x, float y, string text = "")
    {
        Text label = Make(name, parent, x, y).AddComponent<Text>();
        label.text = text;
        return label;
    }

    /// <summary>
    /// Each caption is a child named Text, so many objects share that name, and
    /// GameObject.Find("Text") returns only the earliest made.
    /// </summary>
    static Button MakeButton(string name, Transform parent, float x, float y, string label)
    {
        Button button = Make(name, parent, x, y).AddComponent<Button>();
        Label("Text", button.transform, 0, 0, label);
        return button;
    }
}
