/*
 * Runs the gun showcase screen. Gun data comes from a JSON resource grouped by type. The type and
 * arrow buttons start a sprite animation, and its end event loads the chosen entry into the UI. A
 * tap on the gun alternates between laying out a row of bullets for firing and clearing them.
 * Control moves through Animator parameters and animation-event callbacks relayed by gunscript,
 * imagescript and infoGon, so most public methods run as steps of that loop. Shared state is the
 * type and gun indices, the parsed gun fields, a bullet index that counts down, and a 0.8-second
 * click debounce.
 */
using UnityEngine;
using UnityEngine.UI;
public class gunInfo : MonoBehaviour {
    public Button gunName, leftButton, rightButton, resetButton, fireButton;
    public Button[] typeButton;
    public Image image;
    public GameObject panel, Bullets;
    /// <summary>
    /// currentBulletIndex is the child index under Bullets of the next live bullet. It is set to
    /// capacity - 1 when bullets are laid out and drops by one per shot; a negative value means the
    /// magazine is empty.
    /// </summary>
    private int currentGunIndex, currentCapacity, currentBulletIndex;
    /// <summary>
    /// currentHight is read from the JSON "Hight" field and used by readyToFire as a fraction
    /// measured down from the top of the gun sprite.
    /// </summary>
    private float currentHight, recoil;
    private string currentType;
    public AudioClip click;
    /// <summary>
    /// Root of the parsed JSON; its list is indexed first by type and then by gun within that type.
    /// </summary>
    private JSONObject jsonObject;
    /// <summary>
    /// Set to 0, 1, 2 or 3 by the four type buttons, and used both to index the root list and to
    /// pick the highlighted type button.
    /// </summary>
    private int currenTypeIndex;
    /// <summary>
    /// Starts false and is set true only by readyTonextFire; fireButtonClick clears it for each
    /// live shot, so one shot must be followed by that callback before the next.
    /// </summary>
    private bool canfire;
    //枪械展示层
    public GameObject camera1, camera2, canvas2;
    private AudioClip gunSound;
    public AudioClip emptyShoot, reloadSound;
    public GameObject currentSprite, emptyBullet, normalBullet, shortgunNormalBullet, shortgunEmptyBullet, fire;
    public Image bulletImage;
    public Sprite normalBulletImage, shotBulletImage;
    public Text gunNameText;
    public GameObject gun_Info;
    public string RateusURL;    //应用评价链接
    private int selectTimes;      //选择枪械的次数
    public int popAd;           //每popAd次弹出一次广告
    public string evaluateURL;
    public GameObject dialoge;
    public GameObject plane;     //专用来广播的对象
    private bool goToTask; //由于在任务之前，需要把子弹摧毁，所以当弹靶光时，点击任务按钮，任务失效。这个变量用于只有子弹摧毁后再进入任务
    /// <summary>
    /// Every debounced handler requires Time.time to be more than 0.8 s past this value, and stamps
    /// it again when it acts.
    /// </summary>
    private float lastIsDownTime;       //用于延迟的变量
    public Text infoText;
    private void Awake()
    {
        var textAsset = Resources.Load("Json/gunJson") as TextAsset;
        // A missing asset loads as null and fails this test, so the method returns before any UI
        // is hidden and jsonObject stays unset.
        if (!textAsset)
        {
            Debug.Log("没有读到文件");
            return;
        }
        jsonObject = new JSONObject(textAsset.text, -2, false, false);
        resetButton.gameObject.SetActive(false);     //修改子弹后再显示
        fireButton.gameObject.SetActive(false);
        Bullets.SetActive(false);        //子弹页关掉，修改子弹后显示
        fire.SetActive(false);           //后座力页关掉，显示枪支动画后显示
        dialoge.SetActive(false);
        // Both indices are still zero here, so the first gun of the first type is shown.
        DecodingJson(jsonObject);//解析器
        camera2.SetActive(false);       //任务页隐藏
        canvas2.SetActive(false);
    }

    /// <summary>
    /// Reads the entry at [currenTypeIndex][currentGunIndex] from the root object, copies its
    /// fields into the shared state and UI, and loads matching assets. Numeric fields are stored as
    /// strings and parsed, so a malformed value throws a FormatException from int.Parse or
    /// float.Parse.
    /// </summary>
    private void DecodingJson(JSONObject obj)
    {
        // Recolours every type button so that only the one at currenTypeIndex is yellow.
        for (int i = 0; i < typeButton.Length; i++)
        {
            Text text = typeButton[i].GetComponentInChildren<Text>();
            if (i == currenTypeIndex)
            {
                text.color = Color.yellow;
            }
            else
            {
                text.color = Color.white;
            }
        }

        JSONObject typeObject = obj.list[currenTypeIndex];
        JSONObject gunObject = typeObject.list[currentGunIndex];

        currentType = gunObject.GetField("Type").str;
        currentCapacity = int.Parse(gunObject.GetField("capacity").str);
        currentHight = float.Parse(gunObject.GetField("Hight").str);
        recoil = float.Parse(gunObject.GetField("Recoil").str);
        string name = gunObject.GetField("Name").str;

        string info = "Type:<color=red>" + currentType + "</color>" +
            "        Place of origin:<color=red>" + gunObject.GetField("Place of origin").str + " </color>" +
            "        Capacity:<color=red> " + currentCapacity + " </color>" +
            "         Cartridge:<color=red> " + gunObject.GetField("Cartridge").str + " </color>" +
            "         Muzzle velocity:<color=red> " + gunObject.GetField("Muzzle velocity").str + " </color>" +
            "      Weight: <color=red> " + gunObject.GetField("Weight").str + " </color>" +
            "         Others:<color=red> " + gunObject.GetField("Others").str + " </color> ";

        infoText.text = info;
        gunName.GetComponentInChildren<Text>().text = name;
        gunNameText.text = name;
        
        // The gun's name is also the resource key: a gun named X loads "Audio/X" and "GunImage/X",
        // and Resources.Load returns null when no asset has that name.
        gunSound = (AudioClip)Resources.Load("Audio/" + name, typeof(AudioClip));
        //读取枪械小预览图
        SpriteRenderer spriteRenderer = currentSprite.GetComponent<SpriteRenderer>();
        spriteRenderer.sprite = Resources.Load<Sprite>("GunImage/" + name);
    }
    
    //点击任何一个按钮的声效
    public void buttonClicked()
    {
        AudioSource audioSource = currentSprite.GetComponent<AudioSource>();
        audioSource.PlayOneShot(click, 1f);
    }
    //返回公用
    public void backButtonClick()
    {
        buttonClicked();
        // The gun stays hidden while the dialog is open; backToGameClick shows it again.
        currentSprite.SetActive(false);
        dialoge.SetActive(true);
    }
    //返回
    public void backToGameClick()
    {
        buttonClicked();
        dialoge.SetActive(false);
        currentSprite.SetActive(true);
        // The reset button is visible exactly while bullets are laid out, so this restores the
        // ready_fire pose only when the gun was loaded.
        if (resetButton.gameObject.activeSelf)
        {
            Animator action = currentSprite.GetComponent<Animator>();
            action.SetBool("ready_fire", true);
        }
    }
    //退出游戏
    public void exitGameClick()
    {
        buttonClicked();
        Application.Quit();        //这个方法可以退出程序
    }
    //应用评价按钮
    public void RateusButtonClick()
    {
        buttonClicked();
        Application.OpenURL(RateusURL);
    }
    //评价链接按钮
    public void evaluateButtonClick()
    {
        buttonClicked();
        Application.OpenURL(evaluateURL);
    }
     //选择枪械按钮评价代码
    public void PistolButtonClick()
    {
        // Ignored when this type is already selected or within the debounce window. The new
        // indices are not shown here: state 1 starts the switch animation, and its end event,
        // relayed by gunscript.smallAnimationend, reaches animationenEnd, which calls
        // DecodingJson.
        if (currenTypeIndex!=0 && Time.time - lastIsDownTime > 0.8)
        {
            buttonClicked();
            currenTypeIndex = 0;
            currentGunIndex = 0;
            Animator action = currentSprite.GetComponent<Animator>();
            action.SetInteger("state", 1);
            lastIsDownTime = Time.time;
            // Counts toward the popAd threshold checked in GunClick.
            selectTimes++;        //次数加一
        }
    }

    public void ShotgunButtonClick()
    {
        // Same flow as PistolButtonClick, for type index 1.
        if (currenTypeIndex!=1 &&Time.time - lastIsDownTime > 0.8)
        {       
            buttonClicked();
            currenTypeIndex = 1;
            currentGunIndex = 0;
            Animator action = currentSprite.GetComponent<Animator>();
            action.SetInteger("state", 1);
            lastIsDownTime = Time.time;
            selectTimes++;
        }
    }

    public void MachinegunButtonClick()
    {
        // Same flow, for type index 2.
        if (currenTypeIndex!=2 && Time.time - lastIsDownTime > 0.8)
        {
            buttonClicked();
            currenTypeIndex = 2;
            currentGunIndex = 0;
            Animator action = currentSprite.GetComponent<Animator>();
            action.SetInteger("state", 1);
            lastIsDownTime = Time.time;
            selectTimes++;
        }
    }

    public void RifleButtonClick()
    {
        // Same flow, for type index 3.
        if (currenTypeIndex!=3 &&Time.time - lastIsDownTime > 0.8)
        {
            buttonClicked();
            currenTypeIndex = 3;
            currentGunIndex = 0;
            Animator action = currentSprite.GetComponent<Animator>();
            action.SetInteger("state", 1);
            lastIsDownTime = Time.time;
            selectTimes++;
        }
    }
    //点击了枪械出发的代码
    //1.如果此时不是在装填子弹的状态，就装填子弹。（枪械存在时）
    //2.如果此时在子弹装填的状态，复位。（枪械存在时）
    //3.1 枪械不存在时,如果次数达到popAd,就弹广告，回调中执行显示枪械代码
    //3.2 枪械不存在时,正常显示枪械
    public void GunClick()
    {
        if (Time.time - lastIsDownTime > 0.8)
        {
            buttonClicked();
            Animator ImageAction = image.GetComponent<Animator>();
            // The active reset button serves as the "bullets loaded" flag.
            if (resetButton.gameObject.activeSelf)
            {
                int count = Bullets.transform.childCount;
                // Destroy only takes effect at the end of the frame, so childCount and the child
                // indices stay fixed while this loop runs.
                for (var i = count - 1; i >= 0; i--)
                {
                    Destroy(Bullets.transform.GetChild(i).gameObject);
                }
                Bullets.SetActive(false);
                resetButton.gameObject.SetActive(false);     //子弹隐藏
                fireButton.gameObject.SetActive(false);
                // getReadyToFire hid the arrows and panel; smallAnimationEnd shows them again.
                ImageAction.SetInteger("state", 0);
                //此时重置状态
                Animator action = currentSprite.GetComponent<Animator>();
                action.SetBool("ready_fire", false);
            }
            else
            {
                // With popAd 3, for example, the third selection since the last ad makes this tap
                // show an interstitial instead of calling getReadyToFire, and the counter restarts
                // at 0. A popAd of 0 or less shows an ad on every unloaded tap.
                if (selectTimes >= popAd)
                {
                    selectTimes = 0;
                    // isBack = false tells sdhareScrpit to call getReadyToFire after the ad closes
                    // or fails to show, so the gun still appears.
                    sdhareScrpit broadcast = plane.GetComponent<sdhareScrpit>();
                    broadcast.isBack = false;
                    broadcast.showInInterstitial();
                }
                else
                {
                    getReadyToFire();
                }
                              
            }

            // Stamped in both branches, so either action starts a new debounce window.
            lastIsDownTime = Time.time;
        }
    }

    /// <summary>
    /// Called directly from GunClick, or from sdhareScrpit.Update after an ad closes. Image state 1
    /// plays the enlarge animation, whose end event reaches bigAnimationEnd through imagescript,
    /// and that method lays out the bullets.
    /// </summary>
    public void getReadyToFire()
    {
        leftButton.gameObject.SetActive(false);
        rightButton.gameObject.SetActive(false);
        panel.SetActive(false);

        Animator action = image.GetComponent<Animator>();
        action.SetInteger("state", 1);
    }

    /// <summary>
    /// Enters the shooting mode by handing the current gun's capacity, sound, recoil and a speed to
    /// touchScript on camera2, then swapping cameras and canvases.
    /// </summary>
    private void gotoTask()
    {

        if (currentType == "Shotgun")
        {
            bulletImage.sprite = shotBulletImage;
        }
        else
        {
            bulletImage.sprite = normalBulletImage;
        }
        touchScript camerasript = camera2.GetComponent<touchScript>();
        camerasript.Capacity = currentCapacity;
        camerasript.gunSound = gunSound;
        camerasript.recoil = recoil;

        camera1.SetActive(false);    //界面翻转
        camera2.SetActive(true);
        // gunscript routes Escape to resumeButtonClick while this object is inactive, so
        // deactivating it here also changes what Escape does.
        gameObject.SetActive(false);
        canvas2.SetActive(true);

        //把子弹速度传给子弹什么之类的
        if (currentType == "Rifle" || currentType == "Machinegun")
        {
            // Rifle and Machinegun get 10, and every other type gets 20.
            camerasript.typeVelocity = 10;
        }
        else
        {
            camerasript.typeVelocity = 20;
        }

    }

    public void taskButtonClick()
    {
        buttonClicked();

        //重置按钮和射击按钮不是存在的，不能进入任务,重置子弹

        if (resetButton.gameObject.activeSelf)
        {
            Animator action = image.GetComponent<Animator>();
            //销毁子弹
            int count = Bullets.transform.childCount;
            for (var i = count - 1; i >= 0; i--)
            {
                Destroy(Bullets.transform.GetChild(i).gameObject);
            }
            Bullets.SetActive(false);      //子弹节点关闭
            //关闭重置按钮和射击按钮
            resetButton.gameObject.SetActive(false);
            fireButton.gameObject.SetActive(false);
            action.SetInteger("state", 0);

            //此时重置状态
            Animator action2 = currentSprite.GetComponent<Animator>();
            action2.SetBool("ready_fire", false);
            goToTask = true;
        }
        else
        {
            gotoTask();
        }

    }

    public void resumeButtonClick()
    {

        buttonClicked();
        // Reverses the camera, canvas and active-state swap done in gotoTask.
        camera1.SetActive(true);
        camera2.SetActive(false);
        canvas2.SetActive(false);
        gameObject.SetActive(true);
        // Returning from the shooting mode resets the ad counter and shows an interstitial. isBack
        // = true makes the close handler skip getReadyToFire.
        selectTimes = 0;
        sdhareScrpit broadcast = plane.GetComponent<sdhareScrpit>();
        broadcast.isBack = true;
        broadcast.showInInterstitial();
    }

    //射击完成后
    public void bigAnimationEnd()
    {
        // Runs at the end of the enlarge animation.
        Bullets.SetActive(true);

        //加载完子弹包含射击
        if (currentType == "Shotgun")
        {
            // Bullets sit 10 units apart starting at x = -130; capacity 5 gives -130, -120, -110,
            // -100, -90. Child index equals bullet index, and fireButtonClick relies on that.
            for (var i = 0; i < currentCapacity; i++)
            {
                GameObject Shorgun_normalBullet = Instantiate(shortgunNormalBullet, Bullets.transform, false);
                Shorgun_normalBullet.transform.localPosition = new Vector3(i * 10 - 130, 0);
            }
        }
        else
        {
            for (var i = 0; i < currentCapacity; i++)               //设置子弹
            {
                GameObject nBullet = Instantiate(normalBullet, Bullets.transform, false);
                nBullet.transform.localPosition = new Vector3(i * 10 - 130, 0);
            }
        }
        currentBulletIndex = currentCapacity - 1;              //设置当前射击数字，大于等于0开火

        Animator action = currentSprite.GetComponent<Animator>();
        action.SetBool("ready_fire", true);
        resetButton.gameObject.SetActive(true);     //子弹显示
        fireButton.gameObject.SetActive(true);

    }
    //开枪前，专门调整
    public void readyToFire()
    {
        // Places the muzzle flash left of the gun sprite, with its centre half the flash width
        // beyond the sprite's left edge. Its height is currentHight measured down from the
        // sprite's top: a sprite spanning y 0 to 4 with Hight 0.25 gives 4 * 0.75 + 0 = 3. z is
        // fixed at 10.
        SpriteRenderer bigGunRender = currentSprite.GetComponent<SpriteRenderer>();
        SpriteRenderer fireRender = fire.GetComponent<SpriteRenderer>();
        float imageWith = fireRender.bounds.size.x;
        float fireHigh = bigGunRender.bounds.size.y * (1 - currentHight) + bigGunRender.bounds.min.y;
        fire.transform.position = new Vector3(bigGunRender.bounds.min.x - imageWith / 2, fireHigh, 10);
    }
    //播放结束后，显示界面按钮
    public void smallAnimationEnd()
    {
        leftButton.gameObject.SetActive(true);
        rightButton.gameObject.SetActive(true);
        panel.SetActive(true);
        //执行到任务页的代码，执行会执行显示子弹冲过去的动画
        if (goToTask)
        {
            goToTask = false;
            gotoTask();
        }
    }

    public void fireButtonClick()
    {
        // After a live shot, canfire stays false until readyTonextFire runs, which gunscript
        // relays, so fire clicks in between do nothing.
        if (canfire)
        {
            if (currentBulletIndex >= 0)
            {
                canfire = false;
                Animator action = currentSprite.GetComponent<Animator>();
                if (currentType == "Shotgun")
                {                                       //子弹变空
                    // Swaps the live bullet for an empty one at the same position. The empty is
                    // appended as the last child, but bullets are used from the highest index
                    // down, so the next GetChild(currentBulletIndex) still finds a live bullet.
                    Destroy(Bullets.transform.GetChild(currentBulletIndex).gameObject);
                    GameObject sEmpty = Instantiate(shortgunEmptyBullet, Bullets.transform, false);
                    sEmpty.transform.localPosition = new Vector3(currentBulletIndex * 10 - 130, 0);

                    action.SetTrigger("shot_gun_fire");         //射击一便                  
                }
                else
                {
                    Destroy(Bullets.transform.GetChild(currentBulletIndex).gameObject);
                    GameObject emty = Instantiate(emptyBullet, Bullets.transform, false);
                    emty.transform.localPosition = new Vector3(currentBulletIndex * 10 - 130, 0);
                    //发射动画
                    if (currentType == "Pistol")
                    {
                        action.SetTrigger("fire");
                    }
                    else
                    {
                        action.SetTrigger("sub_gun_fire");
                    }
                }
                //这里写音效
                AudioSource audioSource = currentSprite.GetComponent<AudioSource>();
                audioSource.PlayOneShot(gunSound, 1f);
                //当前子弹数变小以便再击发
                currentBulletIndex--;
            }
            else            //子弹为空时
            {
                // With no bullets left, only the empty click plays and canfire ends true, so each
                // further press plays it again.
                canfire = false;
                AudioSource audioSource = currentSprite.GetComponent<AudioSource>();
                audioSource.PlayOneShot(emptyShoot, 1f);
                canfire = true;
            }
        }
    }

    //左箭头
    public void leftButtonClick()
    {
        if (Time.time - lastIsDownTime > 0.8)
        {
            buttonClicked();
            // Decrementing from 0 wraps to the last gun of the type; with 4 guns, 0 becomes 3.
            if ((currentGunIndex -= 1) < 0)
            {
                JSONObject typeObject = jsonObject.list[currenTypeIndex];
                currentGunIndex = typeObject.list.Count - 1;
            }
            Animator action = currentSprite.GetComponent<Animator>();
            action.SetInteger("state", 1);

            lastIsDownTime = Time.time;
            selectTimes++;
        }
    }
    /// <summary>
    /// Rebuilds a full magazine with the same layout as bigAnimationEnd. It leaves canfire
    /// unchanged.
    /// </summary>
    public void resetBullets()
    {
        AudioSource audioSource = currentSprite.GetComponent<AudioSource>();
        audioSource.PlayOneShot(reloadSound, 1f);
        int count = Bullets.transform.childCount;
        for (var i = count - 1; i >= 0; i--)
        {
            Destroy(Bullets.transform.GetChild(i).gameObject);
        }
        if (currentType == "Shotgun")
        {
            for (var i = 0; i < currentCapacity; i++)
            {
                GameObject nBullet = Instantiate(shortgunNormalBullet, Bullets.transform, false);
                nBullet.transform.localPosition = new Vector3(i * 10 - 130, 0);
            }
        }
        else
        {
            for (var i = 0; i < currentCapacity; i++)
            {
                GameObject nBullet = Instantiate(normalBullet, Bullets.transform, false);
                nBullet.transform.localPosition = new Vector3(i * 10 - 130, 0);
            }
        }
        //当前子弹数变小
        currentBulletIndex = currentCapacity - 1;
    }

    public void readyTonextFire()
    {
        canfire = true;
    }
    //右箭头
    public void rightButtonClick()
    {
        if (Time.time - lastIsDownTime > 0.8)
        {
            buttonClicked();
            JSONObject typeObject = jsonObject.list[currenTypeIndex];
            // Increments and wraps with the type's gun count; with 4 guns, 3 becomes 4 % 4 = 0.
            currentGunIndex = ++currentGunIndex % typeObject.list.Count;
            Animator action = currentSprite.GetComponent<Animator>();
            action.SetInteger("state", 1);

            lastIsDownTime = Time.time;
            selectTimes++;          //增加
        }
    }
    //枪械信息按钮
    public void infoButtonClick()
    {
        if (Time.time - lastIsDownTime > 0.8)
        {
            // The gun stays hidden until the info panel's close animation ends, which infoGon
            // relays to showGun.
            Animator action = gun_Info.GetComponent<Animator>();
            action.SetBool("show", true);
            currentSprite.SetActive(false);     //枪支隐藏

            lastIsDownTime = Time.time;
        }
    }
    //枪械信息页OK按钮
    public void okButtonClick()
    {
        if (Time.time - lastIsDownTime > 0.8)
        {
            Animator action = gun_Info.GetComponent<Animator>();
            action.SetBool("show", false);
            lastIsDownTime = Time.time;
        }
    }

    public void showGun()
    {
        currentSprite.SetActive(true);               //枪支显示
        if (resetButton.gameObject.activeSelf)
        {
            Animator action = currentSprite.GetComponent<Animator>();
            action.SetBool("ready_fire", true);
        }
    }
    public void animationenEnd()
    {
        // Applies the indices chosen by a selection button once the switch animation ends, then
        // returns the animator to state 0.
        DecodingJson(jsonObject);
        Animator action = currentSprite.GetComponent<Animator>();
        action.SetInteger("state", 0);
    }
}
