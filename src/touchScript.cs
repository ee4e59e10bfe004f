/*
 * Runs a timed, touch-driven shooting round. A drag on the left half of the screen turns this
 * object's view within fixed yaw and pitch limits, and a press on the right half starts automatic
 * fire, which FixedUpdate turns into fire() coroutines. Each shot raycasts along the view, scores
 * the ring it hits on the target, leaves a hole object and restarts a 30-step recoil animation
 * that FixedUpdate plays. Once a target collects 10 hit points, the round score rises, and
 * changeTarget and then showNextTarget move the target to another tyre position. Remaining bullets
 * live only in bulletText, and the best score is kept in PlayerPrefs under "best".
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class touchScript : MonoBehaviour{

    public GameObject sight;                    /// 准心
    public GameObject panal;                    /// 面板
    public Text smallScoreText;                 /// 面板得分
    /// <summary>
    /// Time of the last look move or shot; contral sets the sight animator back to 0 once 0.4 s
    /// pass without either.
    /// </summary>
    private float lastTime;
    private float beginTime;                    /// 开始时刻
    private int currentScore;
    /// <summary>
    /// Magazine size, written after the slash in bulletText and used again on reload and restart.
    /// </summary>
    public int Capacity;
    /// <summary>
    /// Round length in whole seconds, counted down from beginTime in FixedUpdate.
    /// </summary>
    public int time;
    public AudioClip resetSound;

    private bool intersLoad;
    private bool closeAppodealTrigger;//Appodeal close按钮触发
    public AudioClip click;
    public AudioClip gunSound;
    public AudioClip emptySound;

    /// <summary>
    /// Positions the target can move to; OnEnable reads index 1, so at least two are needed.
    /// </summary>
    public GameObject[] tyre;
    public GameObject target;                   //靶子
    private int currentTargetHit;               //当前击中靶数
    private bool fireDown;                      //开火是否按下
    public GameObject hole;                     //坑对象
    private ArrayList array;                    //坑对象集合
    private int best;                           //记录得分
    public int typeVelocity;                    //自动步枪-射速

    /// <summary>
    /// FixedUpdate steps since the current press began; shots fire when it is a multiple of
    /// typeVelocity, and it also gates the recoil jitter.
    /// </summary>
    private int fireVelocity;                   //开火次数
    public float recoil;                        //自后坐力
    /// <summary>
    /// Reset only when a press begins, so it keeps growing over a whole burst and caps the upward
    /// kick across shots, not per shot.
    /// </summary>
    private float gundltaHingt;                 //后坐力叠加高度
    private Vector3 beginPoint;                 //开火前初始点

    public Text scoreText;
    public Text timeText;
    public Text bulletText;

    /// <summary>
    /// Recoil steps left; each shot sets it to 30 and FixedUpdate counts it down.
    /// </summary>
    public float shakeTime;

    IEnumerator fire()
    {
        // The remaining bullet count exists only as the number before the slash in bulletText, as
        // "remaining/Capacity", so it is parsed here and written back below.
        string[] str = bulletText.text.Split('/');
        int bulletCapacity = int.Parse(str[0]);
        AudioSource audioSouse = GetComponent<AudioSource>();
        for (int i = 1; i <= 1; i++)
        {
            if (bulletCapacity-- > 0)
            {
                bulletText.text = bulletCapacity + "/" + Capacity;
                lastTime = Time.time;
                audioSouse.PlayOneShot(gunSound, 1f);

                Animator ti = sight.GetComponent<Animator>();
                if (ti.GetInteger("sight") <= 0)
                {
                    ti.SetInteger("sight", 1);
                }
                
                // Aims along this object's forward axis, so the shot lands wherever the view
                // currently points.
                Ray r = new Ray(this.transform.position, this.transform.forward);
                RaycastHit hitInfo;
                if (Physics.Raycast(r, out hitInfo))
                {
                    if (hitInfo.collider.name == "Cylinder" && currentTargetHit < 10)//射中靶
                    {
                        // Parenting the hole to the hit collider's transform with world position
                        // kept lets it move with the target while the target animates.
                        GameObject holeObj = Instantiate(hole,hitInfo.collider.transform,true);
                        holeObj.transform.position = hitInfo.point;
                        array.Add(holeObj);

                        /// 计算分数
                        MeshCollider collider = (MeshCollider)hitInfo.collider;
                        // Only x and y are compared, so the distance is measured in the world XY
                        // plane, assuming the target faces along z.
                        Vector2 target = new Vector2(collider.bounds.center.x, collider.bounds.center.y);//中心点
                        Vector2 hit = new Vector2(hitInfo.point.x, hitInfo.point.y);//碰撞点

                        Vector2 delt = hit - target;
                        float targetDt = Mathf.Sqrt(delt.x * delt.x + delt.y * delt.y);
                        // Ring = 10 minus floor(10 × distance / half-height). For a distance of
                        // 0.05 of the half-height, floor(0.5) = 0, giving ring 10 and 10 points;
                        // at 0.15 it is ring 9 and 5 points. Rings 5 and below match no case and
                        // add nothing.
                        switch (10 - Mathf.FloorToInt(targetDt / (collider.bounds.extents.y) * 10))
                        {
                            case 10:
                                currentTargetHit += 10;
                                break;
                            case 9:
                                currentTargetHit += 5;
                                break;
                            case 8:
                                currentTargetHit += 4;
                                break;
                            case 7:
                                currentTargetHit += 3;
                                break;
                            case 6:
                                currentTargetHit += 2;
                                break;
                        }

                        // A ring-10 hit clears the target at once, while ring-9 hits need two and
                        // ring-6 hits need five.
                        if (currentTargetHit >= 10)
                        {
                            /// 得分记录更改
                            if (++currentScore > best)
                                best = currentScore;
                            
                            /// 分数显示更改
							scoreText.text = "Score:" + currentScore + "                  Best:" + best;
						
                            // Clearing fireDown stops auto fire. currentTargetHit stays at 10 or
                            // more until the next target is up, so shots at the leaving one count
                            // for nothing.
                            StartCoroutine(changeTarget(0.1f));
                            fireDown = false;
                        }
                    }
                }
                shakeTime = 30;//射击时长
            }
            else
            {
                audioSouse.PlayOneShot(emptySound, 1f);
            }
            // The loop runs once, so each call fires one shot and then yields one frame.
            yield return 1;
        }
    }

    /// waitTime 等待时间
    IEnumerator changeTarget(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        /// 删除之前(当前整数靶上)的弹孔
        foreach (GameObject ga in array)
        {
            Destroy(ga);//摧毁对象
        }
        array.Clear();

        /// 靶向下消失
        Animator ani = target.GetComponent<Animator>();
        ani.SetBool("up", false);

        // Delays the move by 1 s so the target moves only after the down animation has had time to
        // play.
        StartCoroutine(showNextTarget(1f));             	/// 在靶消失动画结束之后进行
    }

    /// waitTime 等待时间
    IEnumerator showNextTarget(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        // Retries until the random pick differs from the current position, so the target always
        // moves to a new spot.
        while(true)
        {
            int ran = UnityEngine.Random.Range(0,tyre.Length);//选择靶
            if( target.transform.position != tyre[ran].transform.position ){
                target.transform.position = tyre[ran].transform.position;
                break;
            }
        }
        Animator ani = target.GetComponent<Animator>();
        ani.SetBool("up", true);
        // Reset only once the new target is up, which is what reopens scoring after the last
        // target was cleared.
        currentTargetHit = 0;                           /// 击中靶数重置
    }

    void OnEnable()
    {
        /// 操作面板取消激活
        if (panal.activeSelf)
            panal.SetActive(false);
        /// 成绩重置
        currentScore = 0;
        /// 历史成绩存储
        if (!PlayerPrefs.HasKey("best"))
        {
            best = 0;
            PlayerPrefs.SetInt("best", best);
            PlayerPrefs.Save();
        }
        else
        {
            // Keeps the stored best, so a restart shows the record even after the app has been
            // relaunched.
            best = PlayerPrefs.GetInt("best");
        }

        bulletText.text = Capacity + "/" + Capacity;            //子弹数目界面显示
		scoreText.text = "Score:" + currentScore + "                  Best:" + best;
        timeText.text = time + ""; 
        beginTime = Time.time;                                  //游戏开始时刻

        //判断弹孔对象集合是否存在，不存在则创建，存在则将每个已达成的弹孔对象摧毁掉
        if (array == null)
        {
            array = new ArrayList();
        }
        else
        {
            foreach (GameObject ga in array)
            {
                Destroy(ga);//摧毁对象
            }
            array.Clear();
        }
		
		// Every round starts at tyre[1], not at a random position.
		target.transform.position = tyre[1].transform.position;//初始为下一个靶子
        Animator ani = target.GetComponent<Animator>();
        ani.SetBool("up", true);//靶子出现
		
		
        currentTargetHit = 0;
	}

    /// <summary>
    /// 设置按钮
    /// </summary>
    public void buttonClicked()
    {
        AudioSource audioSouse = GetComponent<AudioSource>();
        audioSouse.PlayOneShot(click, 1f);
    }

    void OnDisable()
    {
        /// 删除弹孔
        foreach (GameObject ga in array)
        {
            Destroy(ga);//摧毁对象
        }
        array.Clear();
    }

    //物理引擎刷新完成之后执行
	void FixedUpdate () {
		// An active panel means the round is over, so recoil, timer and fire all stop until
		// OnEnable hides it again.
		if (!gameObject.activeSelf || panal.activeSelf)
			return;
		/// 后坐力演示效果
		if(shakeTime > 0){
			Vector3 v3 = transform.eulerAngles;
			float eulerAnglesx = v3.x;
			float eulerAnglesy = v3.y;
			Debug.Log("当前="+eulerAnglesx+"    eulerAnglesy="+eulerAnglesy);
			// A jump of over 100 degrees means the angle wrapped around 0/360, so it is taken on
			// beginPoint's side rather than swinging the view the long way.
			if( Mathf.Abs(beginPoint.x-eulerAnglesx) > 100 ){
				eulerAnglesx += beginPoint.x > eulerAnglesx ? 360 : -360;
			}
			if( Mathf.Abs(beginPoint.y-eulerAnglesy) > 100 ){
				eulerAnglesy += beginPoint.y > eulerAnglesy ? 360 : -360;
			}
			
			// Steps 30 down to 20 are the kick. Each step adds recoil/10 to gundltaHingt and
			// lowers pitch by that amount, which turns the view upward. With recoil 2, the kick
			// keeps applying until gundltaHingt passes 3, that is 15 steps over the burst.
			if(shakeTime >= 20 ){//开始的时候应该是向上走的
				float f_delt_Hingt = recoil/10;
				gundltaHingt += f_delt_Hingt;
				if( gundltaHingt < recoil*1.5 ){
					float base_hingt = eulerAnglesx - f_delt_Hingt;
					Vector3 tr = new Vector3(base_hingt,eulerAnglesy,0);
					Debug.Log("改变之后="+base_hingt+"    eulerAnglesy="+eulerAnglesy);
					transform.rotation = Quaternion.Euler(tr);
				}else if(fireVelocity % 8 == 0 ){
					// Integer Random.Range(-5,5) returns -5 to 4, so the jitter is -0.5 to 0.4
					// degrees.
					float xx = Random.Range(-5,5)/10f;
					float yy = Random.Range(-5,5)/10f;
					Vector3 te = new Vector3(beginPoint.x-3+xx,beginPoint.y+yy,0);
					transform.rotation = Quaternion.Euler(te);
				}
			}else{
				// Covers a 1/shakeTime share of the gap to beginPoint each step, so at shakeTime 1
				// the whole remaining gap closes.
				float xx = ( beginPoint.x - eulerAnglesx)/shakeTime;
				float yy = ( beginPoint.y - eulerAnglesy)/shakeTime;
				Vector3 te = new Vector3(eulerAnglesx + xx,eulerAnglesy + yy,0);
				transform.rotation = Quaternion.Euler(te);
			}
			shakeTime--;
			// Snaps exactly onto beginPoint to remove any float error left by the steps.
			if(shakeTime == 0){
				if(transform.eulerAngles != beginPoint){
					transform.rotation = Quaternion.Euler(beginPoint);
				}
			}
		}
		
		/// 计时显示更改 
        int _time = time - Mathf.FloorToInt(Time.time - beginTime);
        // The shown number drops once per elapsed whole second; the text is rewritten only when
        // that number changes.
        if (_time >= 0)
        {
            if ("" + _time != timeText.text)
            {
                timeText.text = "" + _time;
            }
        } 
		else 
		{
            // The panel that showScore activates makes later FixedUpdate calls return early, so
            // this runs once per round.
            showScore();
            return;
        }
		
		if (fireDown)
        {
            // fireVelocity starts at 0 on a new press, so the first shot fires at once and then
            // one fires every typeVelocity steps.
            if (fireVelocity % typeVelocity == 0)
            {

                StartCoroutine(fire());
            }
            fireVelocity++;
        }
    }

    //展示得分及得分记录更新
    public void showScore()
    {
        /// face分数显示更改
        smallScoreText.text = scoreText.text;
        /// 面板展示
        panal.SetActive(true);
        /// 最高记录显示
        int tempBest = PlayerPrefs.GetInt("best");
        // Compared with the stored value rather than best, so the record is written only when it
        // actually rises.
        if ( currentScore > tempBest)
        {
            PlayerPrefs.SetInt("best", currentScore);
            PlayerPrefs.Save();
        }
    }

    //装填按钮
    public void resetButtonClick ()
    {
        AudioSource audioSouse = GetComponent<AudioSource>();
        audioSouse.PlayOneShot(resetSound, 1f);
        // Refills the magazine by rewriting the text that fire() parses.
        bulletText.text = Capacity + "/" + Capacity;
    }

    public void shareButtonClick()
    {
        buttonClicked();
    }

    public void redoButtonClick()
    {
        buttonClicked();
        // Calls OnEnable directly, so a restart runs the same reset as enabling the object.
        OnEnable();//重新进入
    }

    //初始执行
    void Start () {
		Debug.Log("Start被调用");
        panal.SetActive(false);
        Input.multiTouchEnabled = true;

    }
	
	//开始进行逻辑计算
    void Update(){
        contral();
    }
    
    //触摸控制方法
    void contral ()
    {
        float y = 0;
        float x = 0;
        Animator ti = sight.GetComponent<Animator>();
        //开火结束
        if (Input.touchCount <= 0)  {
            if (fireDown) fireDown = false;
            return;
        } else if (Input.touchCount == 1) { //单点触控
            // Look drags count only on the left half and below 80% of the height; the delta is
            // divided by 4 to lower sensitivity.
            if (Input.touches[0].position.x < Screen.width / 2 && Input.touches[0].position.y < Screen.height * 0.8 && Input.touches[0].phase == TouchPhase.Moved) { //移动镜头
                x = Input.touches[0].deltaPosition.x / 4;
                y = Input.touches[0].deltaPosition.y / 4;
            } else if (Input.touches[0].position.x > Screen.width / 2 && Input.touches[0].position.y < Screen.height * 0.7 && Input.touches[0].phase == TouchPhase.Began) { //开火开始
                fireDown = true;
                fireVelocity = 0;
                gundltaHingt = 0;
                // Stored as the point that recoil pulls the view back to.
                beginPoint = transform.eulerAngles;
            }

        } else if (Input.touchCount > 1) { //多点触控

            // Only the first two touches are read, and the later one overwrites any look delta set
            // by the earlier one.
            for (int i = 0; i < 2; i++) {

                Touch touch = Input.touches[i];
                if (touch.position.x < Screen.width / 2 && touch.position.y < Screen.height * 0.8 && touch.phase == TouchPhase.Moved) { //移动镜头
                    x = touch.deltaPosition.x / 4;
                    y = touch.deltaPosition.y / 4;
                } else if (touch.position.x > Screen.width / 2 && touch.position.y < Screen.height * 0.7) {  
                    if (touch.phase == TouchPhase.Began) {	//开火开始
                        fireDown = true;
                        fireVelocity = 0;
                        gundltaHingt = 0;
                        beginPoint = transform.eulerAngles;
                    } else if (touch.phase == TouchPhase.Canceled || touch.phase == TouchPhase.Ended) {  //开火结束或手指离开屏幕t
                        fireDown = false;
                    }

                }
            }

        }

        // Shows the score panel once and clears the flag; look input from this frame is dropped.
        if (closeAppodealTrigger)
        {
            closeAppodealTrigger = false;
            showScore();
        }
        else
        {
            if (x != 0 || y != 0)//“”实际灵敏度设置，滑动距离为四分之一本身滑动距离
            {
                float eulerAnglesx = transform.eulerAngles.x;
                float eulerAnglesy = transform.eulerAngles.y;
                // Going through Quaternion.Euler and back normalizes the angles to 0–360, which
                // the clamps below depend on.
                Vector3 r3 = Quaternion.Euler(new Vector3(eulerAnglesx - y, eulerAnglesy + x, 0)).eulerAngles;//在目前基础之上叠加滑动距离
                // Yaw is kept within 323–360 or 0–36, that is about 37 degrees left and 36 degrees
                // right. An angle between those bands goes to the nearer edge, split at 180: 40
                // becomes 36 and 300 becomes 323.
                if ( r3.y >36 && r3.y < 323)
                    r3 = new Vector3(r3.x, r3.y > 180 ? 323 : 36, 0);//调整水平范围及控制边界
                // Pitch is kept within 336–360 or 0–15, so the view can turn 24 degrees up and 15
                // degrees down.
                if ( r3.x < 336 && r3.x > 15)
                    r3 = new Vector3(r3.x > 180 ? 336 : 15, r3.y, 0);//调整垂直范围及控制边界
                transform.rotation = Quaternion.Euler(r3);//移动条件
                if (ti.GetInteger("sight") <= 0)    //当准心状态为0时
                {
                    ti.SetInteger("sight", 1);       //当准心变化状态都为0，则调整为1
                }
                lastTime = Time.time;               
            }
            //当手指静止时间超过0.4s
            else if (Time.time - lastTime > 0.4)
            {
                // Reached only when this frame has no look delta; the sight returns to state 0
                // after 0.4 s without a look move or shot.
                if (ti.GetInteger("sight") != 0) //如果准心状态为1变为0
                {
                    ti.SetInteger("sight", 0);
                }
            }
        }

    }
}
