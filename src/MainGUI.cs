/*
 * Runs the gameplay scene's UI and services: a static Instance, a sound toggle stored in
 * PlayerPrefs, pause and resume through Time.timeScale, and the game-over screen with medals, best
 * score and lives. It also handles App42 leaderboard saves, fetches and display, and a Facebook
 * share bonus. Controller and EnemyAttack call GameOver and use its sounds and btnInGame lists.
 * Awake builds the service client that Start's first leaderboard fetch needs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using com.shephertz.app42.paas.sdk.csharp;
using com.shephertz.app42.paas.sdk.csharp.game;
using AssemblyCSharp;

public class MainGUI : MonoBehaviour {
	/// <summary>
	/// Set in Awake; each newly loaded scene's instance replaces it.
	/// </summary>
	public static MainGUI Instance;
	public GameObject gameOverScreen;
	public GameObject pauseScreen;
    public GameObject loadingSprite;
	
    /// <summary>
    /// By index: 0 and 1 are hidden on death and pause and shown on resume, 2 and 3 swap with the
    /// sound setting, 4 is hidden at game over, and 5 is shown there when a life remains.
    /// </summary>
    public List<GameObject> btnInGame;
    public List<UILabel> lblGameOver;
    private Controller controller;
    public List<AudioSource> sounds;
	
	public UISprite madle;

    string fbname = "";
    private ServiceAPI sp;
    private ScoreBoardService scoreBoardService;
    public GameObject gridLeaderBoard;
    public GameObject prfbLeaderBoard;
    public GameObject LeaderBoardScreen;
    string temp = string.Empty;

    /// <summary>
    /// Response handler passed to every GetTopNRankers request.
    /// </summary>
    ScoreBoardResponse callBack = new ScoreBoardResponse();

    /// <summary>
    /// Parallel lists read by ShowLeaderBoard: row i shows nameLeader[i] and scoreLeader[i], so
    /// scoreLeader needs at least as many entries as nameLeader.
    /// </summary>
    public List<string> nameLeader = new List<string>();
    public List<float> scoreLeader = new List<float>();
    void Awake()    
    {
        Instance = this;
        // Built in Awake so the client exists before Start calls FetchLeaderBoard.
        sp = new ServiceAPI("YOUR_APP42_API_KEY", "YOUR_APP42_SECRET_KEY");
        StartCoroutine(ShowAdd());
    }
    /// <summary>
    /// Polls each second until an interstitial is ready, shows it once, and keeps rescheduling
    /// itself until then.
    /// </summary>
    IEnumerator ShowAdd()
    {
        yield return new WaitForSeconds(1);
        if (AdMobAndroid.isInterstitalReady())
        {
            AdMobAndroid.displayInterstital();
        }
        else
        {
            StartCoroutine(ShowAdd());
        }
    }
    void OnGUI()
    {
        
		if (Input.GetKeyDown(KeyCode.Escape))
		{
            Time.timeScale = 1;
		    Application.Quit();
		}
    }
	void Start () {
        AdMobAndroid.createBanner("ca-app-pub-0000000000000000/0000000000", AdMobAndroidAd.Banner, AdMobAdPlacement.bottom);
        // Keeps the screen awake during play.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        btnInGame[2].SetActive(false);
        btnInGame[3].SetActive(true);
        controller = GameObject.Find("Player").GetComponent<Controller>();
        // SoundOn stores 0 for on and 1 for off, so a missing key (GetInt returns 0) means sound
        // on. All five sources are set, so sounds needs five entries.
        if (PlayerPrefs.GetInt("SoundOn") == 0)
        {
            btnInGame[2].SetActive(false);
            btnInGame[3].SetActive(true);
            sounds[0].volume = 1;
            sounds[1].volume = 1;
            sounds[2].volume = 1;
            sounds[3].volume = 1;
            sounds[4].volume = 1;
        }
        else
        {
            btnInGame[2].SetActive(true);
            btnInGame[3].SetActive(false);
            sounds[0].volume = 0;
            sounds[1].volume = 0;
            sounds[2].volume = 0;
            sounds[3].volume = 0;
            sounds[4].volume = 0;
        }
        FetchLeaderBoard();
	}
    void NameHandler(string error, object result)
    {
        var dict = SimpleJSON.JSONNode.Parse(result.ToString());
        fbname = dict["name"];
        PlayerPrefs.SetString("FBUserName", fbname);
    }
	/// <summary>
	/// Stores 0 and applies the same on state that Start uses.
	/// </summary>
	public void BtnOnSound()
	{
        PlayerPrefs.SetInt("SoundOn", 0);
		btnInGame[2].SetActive(false);
		btnInGame[3].SetActive(true);
        sounds[0].volume = 1;
        sounds[1].volume = 1;
        sounds[2].volume = 1;
        sounds[3].volume = 1;
        sounds[4].volume = 1;
    }
	/// <summary>
	/// Stores 1 and mutes all five sources, matching Start's off branch.
	/// </summary>
	public void BtnOffSound()
	{
        PlayerPrefs.SetInt("SoundOn", 1);
		btnInGame[2].SetActive(true);
		btnInGame[3].SetActive(false);
        sounds[0].volume = 0;
        sounds[1].volume = 0;
        sounds[2].volume = 0;
        sounds[3].volume = 0;
        sounds[4].volume = 0;
    }
    public void BtnPlay()
    {
        Time.timeScale = 1;
        Application.LoadLevel(Application.loadedLevel);
        
    }
    public void GameOver()
    {
        
        btnInGame[4].SetActive(false);
        // With a stored life left, btnInGame[5] appears and one life is spent; with none, Life is
        // left unchanged.
        if (PlayerPrefs.GetInt("Life") > 0)
        {
            btnInGame[5].SetActive(true);
            Time.timeScale = 0;
            PlayerPrefs.SetInt("Life", PlayerPrefs.GetInt("Life") - 1);
        }
		// Medals by score: 101 to 200 gives silver, above 200 gives gold because the second check
		// overwrites the first, and 100 or less leaves madle as set in the scene.
		if (controller.scoreCount > 100)
		{
			madle.spriteName = "silvermedal";
		}
		if (controller.scoreCount > 200)
		{
			madle.spriteName = "goldmedal";
		}
        controller.lblScore.gameObject.SetActive(false);
        // Only a new best is written and submitted; for example, a score of 57 with a best of 80
        // changes nothing stored.
        if (controller.scoreCount > PlayerPrefs.GetInt("BestScore"))
        {
            PlayerPrefs.SetInt("BestScore", controller.scoreCount);
            SaveLeaderBoardScore(controller.scoreCount);
        }
        lblGameOver[0].text = controller.scoreCount.ToString();
        lblGameOver[1].text = PlayerPrefs.GetInt("BestScore").ToString();
        gameOverScreen.SetActive(true);
        btnInGame[0].SetActive(false);
        btnInGame[1].SetActive(false);
        // Freezing time also stops physics and scaled-time coroutines until BtnPlay or BtnResume
        // sets it back to 1.
        Time.timeScale = 0;
    }

    public void FBShare()
    {
        print("FB");
        // FBShared makes this a one-time bonus per device: the first share adds 20 to this run's
        // score and may raise the best. For example, 90 with a best of 100 becomes 110 with a best
        // of 110. The raised best is not submitted to the leaderboard here.
        if (PlayerPrefs.GetInt("FBShared") == 0)
        {
            controller.scoreCount += 20;
            PlayerPrefs.SetInt("FBShared", 1);
            if (controller.scoreCount > PlayerPrefs.GetInt("BestScore"))
            {
                PlayerPrefs.SetInt("BestScore", controller.scoreCount);
            }
            lblGameOver[0].text = controller.scoreCount.ToString();
            lblGameOver[1].text = PlayerPrefs.GetInt("BestScore").ToString();
        }
        Dictionary<string, string> fbParams = new Dictionary<string, string>() {
		{ "link",  "http://www.hopstudio.example/" },
		{ "name",  "Jumpy Roost" },
		{ "picture",  "http://www.hopstudio.example/images/logo.png" },
		{ "caption","Hi Friends This is my Jumpy Roost Score " + controller.scoreCount }};

        // The name lookup runs alongside the dialog, and its handler only stores the name for
        // later submissions.
        Facebook.instance.graphRequest("me?fields=name", NameHandler);
        FacebookAndroid.showDialog("stream.publish", fbParams);
    }

    public void SaveLeaderBoardScore(int score)
    {
        // Scores go under the stored Facebook name, or else under the device name followed
        // directly by the device model, because string.Empty adds no separator. No callback is
        // passed for the save, and the board is refetched right after.
        if (PlayerPrefs.GetString("FBUserName") != string.Empty)
        {
            scoreBoardService = sp.BuildScoreBoardService();
            scoreBoardService.SaveUserScore("JumpyRoost", PlayerPrefs.GetString("FBUserName"), score, null);
        }
        else
        {
            scoreBoardService = sp.BuildScoreBoardService();
            scoreBoardService.SaveUserScore("JumpyRoost", SystemInfo.deviceName + string.Empty + SystemInfo.deviceModel, score, null);
        }
        FetchLeaderBoard();
    }

    public void FetchLeaderBoard()
    {
        // Clears the cached rows before requesting the top 20.
        nameLeader.Clear();
        scoreLeader.Clear();
        scoreBoardService = sp.BuildScoreBoardService();
        scoreBoardService.GetTopNRankers("JumpyRoost", 20, callBack);
    }

    public void BtnShowLeaderBoard()
    {
        LeaderBoardScreen.SetActive(true);
        gameOverScreen.SetActive(false);
        // With no cached rows the loading indicator shows, and BtnBackLeader hides it again.
        if (nameLeader.Count <= 0)
        {
            loadingSprite.SetActive(true);
        }
        ShowLeaderBoard();
    }
    public void ShowLeaderBoard()
    {
        gridLeaderBoard.GetComponent<UIGrid>().Reposition();
        gridLeaderBoard.transform.parent.GetComponent<UIScrollView>().ResetPosition();
        
        foreach (Transform child in gridLeaderBoard.transform)
        {
            // Destroy takes effect at frame end, so the cleared children are hidden first and the
            // reposition below skips them.
            child.gameObject.SetActive(false);
            Destroy(child.gameObject);
        }
        gridLeaderBoard.GetComponent<UIGrid>().Reposition();
        gridLeaderBoard.transform.parent.GetComponent<UIScrollView>().ResetPosition();
        for (int i = 0; i < nameLeader.Count; i++)
        {
            GameObject go = NGUITools.AddChild(gridLeaderBoard, prfbLeaderBoard);
            // Labels are matched by GameObject name, so the row prefab needs children named Name
            // and Score.
            foreach (UILabel lbl in go.GetComponentsInChildren<UILabel>())
            {
                if (lbl.transform.name == "Name")
                {
                    lbl.text = nameLeader[i];
                }
                if (lbl.transform.name == "Score")
                {
                    lbl.text = scoreLeader[i].ToString();
                }
            }
        }
        gridLeaderBoard.GetComponent<UIGrid>().Reposition();
        gridLeaderBoard.transform.parent.GetComponent<UIScrollView>().ResetPosition();
    }

    public void BtnBackLeader()
    {
        loadingSprite.SetActive(false);
        LeaderBoardScreen.SetActive(false);
        gameOverScreen.SetActive(true);
    }

    /// <summary>
    /// Pause freezes time and hides the hop buttons; BtnResume reverses both.
    /// </summary>
    public void BtnPause()
    {
        btnInGame[0].SetActive(false);
        btnInGame[1].SetActive(false);
        pauseScreen.SetActive(true);
        Time.timeScale = 0;
    }

    public void BtnResume()
    {
        Time.timeScale = 1;
        pauseScreen.SetActive(false);
        btnInGame[0].SetActive(true);
        btnInGame[1].SetActive(true);
    }
}
