/*
 * Runs the player's hops and deaths on a side-scrolling track. A hop button plays sounds, bounces
 * the player up, tweens the level container left by 120 or 240 units, nudges the two backgrounds,
 * and spawns one more track piece at the far end. The isHopping lock and EndHop allow at most one
 * hop per 0.3 s. Spawning advances pos and appends x positions to enemyList, the queue that
 * MainEnemy.MainEnemyControl consumes from the front. Hazard collisions and triggers hide the hop
 * buttons and, after a short delay, call MainGUI.GameOver.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Controller : MonoBehaviour {

	public GameObject player;
    /// <summary>
    /// Container holding the track pieces; hops move it, while the player itself only moves
    /// vertically.
    /// </summary>
    public GameObject parent;
	private bool isHopping;
    public List<GameObject> supportType;
    public List<GameObject> btnInGame;
    public GameObject gameOverScreen;
    public int scoreCount;
    public UILabel lblScore;
    public bool isScore;
    private UI2DSpriteAnimation anim;
    public Sprite defaultSprite;
    public GameObject mainEnemy;
    public List<GameObject> BG;
    public List<GameObject> startStone;
    private MainEnemy enemy;
    public List<AudioSource> sounds;
    /// <summary>
    /// Seconds of continuous contact with a sleeping enemy; zeroed on each hop and whenever it
    /// fires.
    /// </summary>
    private float time;
    private MainGUI mainGui;
    public Sprite[] wakeupAnim;
    private GameObject hitObject;
    /// <summary>
    /// Local x where the next track piece goes; Start resets it to 120 because a serialized
    /// inspector value would override this initializer.
    /// </summary>
    public float pos = 120;
    /// <summary>
    /// X positions queued for the main enemy, oldest first; Start seeds it with the two start
    /// stones before any pieces are added.
    /// </summary>
    public List<float> enemyList = new List<float>();
    /// <summary>
    /// Holds one zero per spawned piece, so only its count matters (see GetListCount).
    /// </summary>
    public List<int> noOfStuff = new List<int>();
	// Use this for initialization
	void Start () {
        mainGui = GameObject.Find("Scripts").GetComponent<MainGUI>();
        enemyList.Add(startStone[0].transform.localPosition.x);
        enemyList.Add(startStone[1].transform.localPosition.x);
        pos = 120;
        anim = GetComponent<UI2DSpriteAnimation>();
        gameOverScreen.SetActive(false);
        // Six pieces are laid ahead before play; starting from pos 120, each adds 120 or 240, so
        // pos ends between 840 and 1560.
        InstantiatStuff();
        InstantiatStuff();
        InstantiatStuff();
        InstantiatStuff();
        InstantiatStuff();
        InstantiatStuff();
        enemy = mainEnemy.GetComponent<MainEnemy>();
        // The main enemy is switched on only after a 2-second delay in scaled time.
        StartCoroutine(EnableMainEnemy());
	}

    /// <summary>
    /// Two-slot hop: shifts the track 240 units left and otherwise matches BtnOneStep.
    /// </summary>
    public void BtnTwoStep()
    {
        // Taps during the 0.3 s hop window are ignored.
        if (!isHopping)
        {
            // Restarting the contact timer means a sleeping enemy must be touched for a full
            // second after the last hop.
            time = 0;
            sounds[0].Play();
            sounds[1].Play();
            anim.enabled = true;
            // Only vertical velocity is set; horizontal progress comes from tweening parent.
            player.rigidbody2D.velocity = new Vector2(0, 7);

            // Each background wraps to x 800 once it reaches -800; the check runs before this
            // hop's 10-unit shift.
            if (BG[1].transform.localPosition.x <= -800)
            {
                BG[1].transform.localPosition = new Vector3(800, 0, 0);
            }
            if (BG[0].transform.localPosition.x <= -800)
            {
                BG[0].transform.localPosition = new Vector3(800, 0, 0);
            }
            // Tween targets come from the current position; input stays locked for 0.3 s and the
            // tweens take 0.1 s, so each hop starts from a settled position.
            TweenPosition.Begin(parent, 0.1f, new Vector3(parent.transform.localPosition.x - 240, 0, 0));
            TweenPosition.Begin(BG[0], 0.1f, new Vector3(BG[0].transform.localPosition.x - 10, 0, 0));
            TweenPosition.Begin(BG[1], 0.1f, new Vector3(BG[1].transform.localPosition.x - 10, 0, 0));
            // Set here and flipped back by EndHop after 0.3 s, which reopens input.
            isHopping = !isHopping;
            StartCoroutine(EndHop());
            // Every hop adds one piece, keeping the spawned end ahead of the scrolling track.
            InstantiatStuff();
            // Re-arms scoring so the next Score collision counts once.
            isScore = true;
            // Once parent has scrolled past -600 and the enemy's flag is clear, each hop also
            // pulls the main enemy forward one queued position, on top of its once-per-second
            // InvokeRepeating calls.
            if (parent.transform.localPosition.x < -600 && !enemy.isMainEnemyStart)
            {
                enemy.MainEnemyControl();
            }
        }
    }

    /// <summary>
    /// One-slot hop: the same sequence as BtnTwoStep with a 120-unit shift.
    /// </summary>
    public void BtnOneStep()
    {
        if (!isHopping)
        {
            time = 0;
            sounds[0].Play();
            sounds[1].Play();
            anim.enabled = true;
            player.rigidbody2D.velocity = new Vector2(0, 7);
            if (BG[1].transform.localPosition.x <= -800)
            {
                BG[1].transform.localPosition = new Vector3(800, 0, 0);
            }
            if (BG[0].transform.localPosition.x <= -800)
            {
                BG[0].transform.localPosition = new Vector3(800, 0, 0);
            }
            TweenPosition.Begin(parent, 0.1f, new Vector3(parent.transform.localPosition.x - 120, 0, 0));
            TweenPosition.Begin(BG[0], 0.1f, new Vector3(BG[0].transform.localPosition.x - 10, 0, 0));
            TweenPosition.Begin(BG[1], 0.1f, new Vector3(BG[1].transform.localPosition.x - 10, 0, 0));
            isHopping = !isHopping;
            StartCoroutine(EndHop());
            InstantiatStuff();
            isScore = true;
            if (parent.transform.localPosition.x < -600 && !enemy.isMainEnemyStart)
            {
                enemy.MainEnemyControl();
            }
        }
    }

    /// <summary>
    /// Restart: timeScale is restored because GameOver and pause leave it at 0, and the value
    /// carries over into the reloaded scene.
    /// </summary>
    public void BtnPlay()
    {
        sounds[0].Play();
        Time.timeScale = 1;
        Application.LoadLevel(Application.loadedLevel);
    }

    /// <summary>
    /// Stops the hop animation, queues the idle sprite, and flips isHopping back.
    /// </summary>
    IEnumerator EndHop()
    {
        yield return new WaitForSeconds(0.3f);
        anim.enabled = false;
        GetComponent<UI2DSprite>().nextSprite = defaultSprite;
        isHopping = !isHopping;
    }

    /// <summary>
    /// Number of pieces spawned this run, including the six from Start.
    /// </summary>
    public int GetListCount()
    {
        return noOfStuff.Count;
    }

    IEnumerator EnableMainEnemy()
    {
        yield return new WaitForSeconds(2);
        mainEnemy.SetActive(true);
    }

    /// <summary>
    /// Random.Range with ints excludes the upper bound, so i is 1..12 and selects supportType[i-1],
    /// which therefore needs 12 entries. Cases 1, 2, 7 and 10 take one slot (pos += 120, one queue
    /// entry). Cases 3, 4, 8 and 11 take two slots and queue both. Cases 5, 6, 9 and 12 take two
    /// slots but queue only the first. Example: pos 360 with i = 4 places the piece at x 360,
    /// queues 360 and 480, and leaves pos at 600.
    /// </summary>
    void InstantiatStuff()
    {
        int i = Random.Range(1, 13);
        switch (i)
        {
            case 1:
                GameObject obj = NGUITools.AddChild(parent, supportType[0]);
                // y is fixed at -50; the two-argument Vector3 constructor leaves z at 0.
                obj.transform.localPosition = new Vector3(pos, -50);
                enemyList.Add(pos);
                pos = pos + 120;
                noOfStuff.Add(0);
                break;

            case 2:
                GameObject obj1 = NGUITools.AddChild(parent, supportType[1]);
                obj1.transform.localPosition = new Vector3(pos, -50);
                enemyList.Add(pos);
                pos = pos + 120;
                noOfStuff.Add(0);
                break;

            case 3:
                GameObject obj2 = NGUITools.AddChild(parent, supportType[2]);
                obj2.transform.localPosition = new Vector3(pos, -50);
                enemyList.Add(pos);
                enemyList.Add(pos+120);
                pos = pos + 240;
                noOfStuff.Add(0);
                break;

            case 4:
                GameObject obj4 = NGUITools.AddChild(parent, supportType[3]);
                obj4.transform.localPosition = new Vector3(pos, -50);
                enemyList.Add(pos);
                enemyList.Add(pos+120);
                pos = pos + 240;
                noOfStuff.Add(0);
                break;

            case 5:
                GameObject obj5 = NGUITools.AddChild(parent, supportType[4]);
                obj5.transform.localPosition = new Vector3(pos, -50);
                enemyList.Add(pos);
                pos = pos + 240;
                noOfStuff.Add(0);
                break;

            case 6:
                GameObject obj6 = NGUITools.AddChild(parent, supportType[5]);
                obj6.transform.localPosition = new Vector3(pos, -50);
                enemyList.Add(pos);
                pos = pos + 240;
                noOfStuff.Add(0);
                break;

            case 7:
                GameObject obj7 = NGUITools.AddChild(parent, supportType[6]);
                obj7.transform.localPosition = new Vector3(pos, -50);
                enemyList.Add(pos);
                pos = pos + 120;
                noOfStuff.Add(0);
                break;

            case 8:
                GameObject obj8 = NGUITools.AddChild(parent, supportType[7]);
                obj8.transform.localPosition = new Vector3(pos, -50);
                enemyList.Add(pos);
                enemyList.Add(pos+120);
                pos = pos + 240;
                noOfStuff.Add(0);
                break;

            case 9:
                GameObject obj9 = NGUITools.AddChild(parent, supportType[8]);
                obj9.transform.localPosition = new Vector3(pos, -50);
                enemyList.Add(pos);
                pos = pos + 240;
                noOfStuff.Add(0);
                break;

            case 10:
                GameObject obj10 = NGUITools.AddChild(parent, supportType[9]);
                obj10.transform.localPosition = new Vector3(pos, -50);
                enemyList.Add(pos);
                pos = pos + 120;
                noOfStuff.Add(0);
                break;

            case 11:
                GameObject obj11 = NGUITools.AddChild(parent, supportType[10]);
                obj11.transform.localPosition = new Vector3(pos, -50);
                enemyList.Add(pos);
                enemyList.Add(pos+120);
                pos = pos + 240;
                noOfStuff.Add(0);
                break;

            case 12:
                GameObject obj12 = NGUITools.AddChild(parent, supportType[11]);
                obj12.transform.localPosition = new Vector3(pos, -50);
                enemyList.Add(pos);
                pos = pos + 240;
                noOfStuff.Add(0);
                break;
        }
    }
    void OnCollisionEnter2D(Collision2D coll)
    {
        // isScore limits scoring to one point per hop: the first Score contact clears it, and only
        // a hop sets it again.
        if (coll.gameObject.tag == "Score" && isScore)
        {
            isScore = false;
            scoreCount += 1;
            lblScore.text = scoreCount.ToString();
        }
        // A BrokenWood contact plays every animation under that object, hides both hop buttons,
        // and ends the run 0.55 s later.
        if (coll.gameObject.name == "BrokenWood")
        {
            foreach (UI2DSpriteAnimation anim in coll.gameObject.GetComponentsInChildren<UI2DSpriteAnimation>())
            {
                anim.enabled = true;
            }
            mainGui.sounds[0].Play();
            // The player sprite is hidden by the coroutine below.
            hitObject = coll.gameObject;
            mainGui.btnInGame[0].SetActive(false);
            mainGui.btnInGame[1].SetActive(false);
            StartCoroutine(DestroyPlayerBrokenWood());
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        // Wawe-tagged triggers only start their own animation.
        if (other.tag == "Wawe")
        {
            other.GetComponent<UI2DSpriteAnimation>().enabled = true;
        }
        // An Empty trigger is a fall: the same death sequence as BrokenWood, animating only the
        // trigger object itself.
        if (other.tag == "Empty")
        {
            mainGui.sounds[0].Play();
            other.gameObject.GetComponent<UI2DSpriteAnimation>().enabled = true;
            hitObject = other.gameObject;
            mainGui.btnInGame[0].SetActive(false);
            mainGui.btnInGame[1].SetActive(false);
            StartCoroutine(DestroyPlayerSpace());
            
            
        }
    }

    void OnCollisionStay2D(Collision2D coll)
    {
        // Matched enemies get wake-up frames swapped in: the first group uses wakeupAnim 0 and 1,
        // the second uses 2 and 3, so wakeupAnim needs four sprites.
        if (coll.gameObject.name == "Enemy1(Clone)" || coll.gameObject.name == "EBW1(Clone)" || coll.gameObject.name == "ESpace1(Clone)")
        {
            coll.gameObject.GetComponent<UI2DSpriteAnimation>().frames[0] = wakeupAnim[0];
            coll.gameObject.GetComponent<UI2DSpriteAnimation>().frames[1] = wakeupAnim[1];
            // Inside physics callbacks Time.deltaTime is the fixed step, so with a 0.02 s step the
            // timer passes 1 after 51 consecutive contact steps; both enemy groups share this
            // timer.
            time += Time.deltaTime;
            // Reset once it fires, so the sound and coroutine start once; GameOver stops time before
            // it can pass 1 again.
            if (time > 1)
            {
                time = 0;
                mainGui.sounds[2].Play();
                // Hiding the sprite before the 0.2 s delay makes the player vanish at once.
                GetComponent<UI2DSprite>().enabled = false;
                StartCoroutine(DestroyPlayerAnimal());
            }
        }
        if (coll.gameObject.name == "Enemy2(Clone)" || coll.gameObject.name == "EBW2(Clone)" || coll.gameObject.name == "ESpace2(Clone)")
        {
            coll.gameObject.GetComponent<UI2DSpriteAnimation>().frames[0] = wakeupAnim[2];
            coll.gameObject.GetComponent<UI2DSpriteAnimation>().frames[1] = wakeupAnim[3];
            time += Time.deltaTime;
            if (time > 1)
            {
                time = 0;
                mainGui.sounds[2].Play();
                GetComponent<UI2DSprite>().enabled = false;
                StartCoroutine(DestroyPlayerAnimal());
            }
        }
    }

    /// <summary>
    /// Hides the player 0.15 s after the fall, then calls GameOver 0.4 s later; these delays use
    /// scaled time, so a pause in between stretches them.
    /// </summary>
    IEnumerator DestroyPlayerSpace()
    {
        yield return new WaitForSeconds(0.15f);
        GetComponent<UI2DSprite>().enabled = false;
        yield return new WaitForSeconds(0.4f);
        mainGui.GameOver();
    }

    /// <summary>
    /// Same timing as DestroyPlayerSpace, used for BrokenWood contacts.
    /// </summary>
    IEnumerator DestroyPlayerBrokenWood()
    {
        yield return new WaitForSeconds(0.15f);
        GetComponent<UI2DSprite>().enabled = false;
        yield return new WaitForSeconds(0.4f);
        mainGui.GameOver();
    }

    /// <summary>
    /// The caller has already hidden the sprite, so only the 0.2 s delay remains before GameOver.
    /// </summary>
    IEnumerator DestroyPlayerAnimal()
    {
        yield return new WaitForSeconds(0.2f);
        mainGui.GameOver();
    }
}
