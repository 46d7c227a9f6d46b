/*
 * Runs the title screen. On Awake it requests an AdMob interstitial and polls once a second until
 * it can show it. When online and no Facebook name is stored, it fetches that name into
 * PlayerPrefs FBUserName, which MainGUI later uses for leaderboard entries. Buttons load the
 * GamePlay scene or swap the two uiRoot panels, and Escape quits.
 */
using UnityEngine;
using System.Collections;

public class Home : MonoBehaviour {

    public GameObject[] uiRoot;

    string fbname = "";

    string temp = string.Empty;

    void Awake()
    {
        
        // Requests the interstitial early so ShowAdd's polling can find it ready.
        AdMobAndroid.requestInterstital("ca-app-pub-0000000000000000/0000000000");

        StartCoroutine(ShowAdd());
        if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork || Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
        {

            // The name is fetched once per device; after it is stored, this request is skipped.
            if (PlayerPrefs.GetString("FBUserName") == string.Empty)
            {
                Facebook.instance.graphRequest("me?fields=name", NameHandler);
            }
        }
    }

    void NameHandler(string error, object result)
    {
        // result is parsed as JSON, and its name field is stored for score submissions.
        var dict = SimpleJSON.JSONNode.Parse(result.ToString());
        fbname = dict["name"];
        PlayerPrefs.SetString("FBUserName", fbname);
    }

    void OnGUI()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Time.timeScale = 1;
            Application.Quit();
        }
    }
    void Start()
    {
        
    }

    IEnumerator ShowAdd()
    {
        yield return new WaitForSeconds(1);
        if (AdMobAndroid.isInterstitalReady())
        {
            AdMobAndroid.displayInterstital();
        }
        else
        {
            // Reschedules itself every second until an ad is ready, then shows it once.
            StartCoroutine(ShowAdd());
        }
    }
    public void BtnPlay()
    {
        Application.LoadLevel("GamePlay");
    }

    /// <summary>
    /// Swaps panels: hides uiRoot[1] and shows uiRoot[0].
    /// </summary>
    public void BtnCloseBanner()
    {
        uiRoot[1].SetActive(false);
        uiRoot[0].SetActive(true);
    }

}
