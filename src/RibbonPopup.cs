/*
 * Shows a message popup that slides down from above, waits for input, slides out and reports
 * through onDone. Reset must run before Show, because the slide coroutine moves between the from,
 * mid and to points it sets. Show picks one of three cases: "Game Over!" with a loaded banner
 * offers a reward video; text containing "Clear" shows no buttons and slides straight out; any
 * other text waits for the play or leaderboard button. The static iShow flag stays true from Show
 * until the coroutine reports.
 */
using UnityEngine;
using System;
using System.Collections;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class RibbonPopup : MonoBehaviour {
	/// <summary>
	/// Static, set by Show and cleared just before each onDone call in CoShowMessage.
	/// </summary>
	public static bool iShow = false;
    public GameObject rewardObj;
    public TextMesh text;
	private const float SCROLL_SPEED = 3f;
    public Camera cam;
    public GameObject[] buttons;
    /// <summary>
    /// Static, so DoneReward is subscribed to BannerManager.doneReward at most once, whichever
    /// instance shows the popup first.
    /// </summary>
    private static bool register  =false;
    /// <summary>
    /// Stays "none" until DoneReward sets "get" or "fail"; CoShowMessage waits for it to change.
    /// </summary>
    string reward = "none";
    bool adcase;
    bool clearCase;
	// Use this for initialization
	void Start () {
		
	}
    void DoneReward(bool result)
    {
        if (result)
        {
            reward = "get";
        }
        else
        {
            reward = "fail";
        }
    }
    /// <summary>
    /// Once true, InitSocial skips the platform setup and only authenticates again.
    /// </summary>
    bool initSocial;
    public bool loginSuccessful;

    void InitSocial(Action<bool> onDone) {           
        if (initSocial)
        {
        }
        else
        {
            // RequestServerAuthCode(false) asks for the code without forcing a refresh; Activate
            // makes Play Games the active Social platform, so the Social.localUser calls here go
            // through it.
            PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
.RequestEmail()
.RequestServerAuthCode(false)
.RequestIdToken()
.Build();

            PlayGamesPlatform.InitializeInstance(config);

            PlayGamesPlatform.DebugLogEnabled = true;

            PlayGamesPlatform.Activate();
        }
        initSocial = true;
        // Authentication runs on every call, and onDone receives the result asynchronously.
        Social.localUser.Authenticate((bool success) =>
        {

            onDone(success);
        });
        
    }
  
    void AuthenticateUser()
    {
        
    }
    public void Show(string txt,Action<bool> onDone)
    {

        // Contains is case-sensitive, so only text holding "Clear" with that capitalisation skips
        // the buttons.
        clearCase = txt.Contains("Clear");

        iShow = true;		
		adcase = false;
        reward = "none";
        string sub = string.Empty;
        // Needs an exact "Game Over!" match and a loaded banner; both buttons hide in favour of
        // the reward object.
        if(txt == "Game Over!" && BannerManager.Instance.IsBannerLoaded())
        {
            if (!register)
            {
                register = true;
                BannerManager.doneReward += DoneReward;
            }            
            rewardObj.SetActive(true);     
            sub = "\n< click to continue >";
            adcase = true;
            buttons[0].SetActive(false);
            buttons[1].SetActive(false);
        }
        else
        {
            if (clearCase)
            {
                buttons[0].SetActive(false);
                buttons[1].SetActive(false);
            }
            else
            {
                buttons[0].SetActive(true);
                buttons[1].SetActive(true);
            }
            rewardObj.SetActive(false);
        }
        text.text = txt + sub;
        // The coroutine receives txt without the appended hint line.
        StartCoroutine(CoShowMessage(txt,onDone));
		
    }
    /// <summary>
    /// onDone receives the authentication result at once, so the caller resumes while the score
    /// report is still in flight; the leaderboard UI opens once the report completes, whatever its
    /// result.
    /// </summary>
    void ShowLeaderboard(Action<bool> onDone)
    {
        Social.localUser.Authenticate((bool success) =>
        {
            onDone(success);            
            {

                if (success)
                {
                    Social.ReportScore(BoardControl.Instance.Best, GPGSIds.leaderboard_leaderboard,(bool result)=>
                        Social.ShowLeaderboardUI()
                    );                    
                }
                else
                {
                    onDone(false);                    
                }
            }
        });
    }
    Vector3 from;
    Vector3 mid;
    Vector3 to;

    /// <summary>
    /// tick grows by deltaTime times 3, so each slide takes about a third of a second; at 60 fps
    /// that is about 20 frames, and Lerp clamps any overshoot to the end point.
    /// </summary>
    IEnumerator CoShowMessage(string txt,Action<bool> onDone)
    {
        float tick = 0f;
        do
        {
            tick += Time.deltaTime * SCROLL_SPEED;
            transform.localPosition = Vector3.Lerp(from, mid, tick);
            yield return null;
        } while (tick < 1f);

        if (adcase)
        {
            RaycastHit hit;
            // Waits for a click whose ray hits any collider within 100 units, then casts again on
            // that same frame to learn which object was hit.
            do
            {
                yield return null;
            } while (!Input.GetMouseButtonDown(0) || !Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit, 100f));

            Ray ray = cam.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(ray, out hit, 100f))
            {                
                GameObject go = hit.collider.gameObject;
                // Clicking TryReward plays the video, waits for DoneReward, slides out, and passes
                // true to onDone only if reward is "get"; any other hit slides out with false.
                if (go.name == "TryReward")
                {
                    BannerManager.Instance.ShowRewardBasedVideo();
                    do
                    {
                        yield return null;
                    } while (reward == "none");
                    tick = 0f;
                    do
                    {
                        tick += Time.deltaTime * SCROLL_SPEED;
                        transform.localPosition = Vector3.Lerp(mid, to, tick);
                        yield return null;
                    } while (tick < 1f);
                    BannerManager.Instance.TryReward();
                    if (reward == "get")
                    {
                        iShow = false;
                        if (onDone != null)
                            onDone(true);
                    }
                    else
                    {
                        iShow = false;
                        if (onDone != null)
                            onDone(false);
                    }
                }
                else
                {
                    tick = 0f;
                    do
                    {
                        tick += Time.deltaTime * SCROLL_SPEED;
                        transform.localPosition = Vector3.Lerp(mid, to, tick);
                        yield return null;
                    } while (tick < 1f);
                    iShow = false;
                    if (onDone != null)
                        onDone(false);
                }
            }
        }
        else
        {
            if (!clearCase)
            {
                string message = string.Empty;

                // The inner loop records the name of whatever was clicked and exits only on
                // btnPlay or btnGP; the outer loop ends only on btnPlay.
                do
                {
                    do
                    {
                        if (Input.GetMouseButtonDown(0))
                        {
                            Ray ray = cam.ScreenPointToRay(Input.mousePosition);
                            RaycastHit hit;
                            if (Physics.Raycast(ray, out hit, 100f))
                            {
                                GameObject go = hit.collider.gameObject;
                                message = go.name;
                            }

                        }
                        yield return null;
                    } while (message != "btnPlay" && message != "btnGP");
                    if (message == "btnPlay")
                    {

                    }
                    else if (message == "btnGP")
                    {                        
                        // wait is captured by the callbacks and polled each frame; the leaderboard
                        // button's collider stays off while sign-in or the leaderboard is pending,
                        // blocking repeat taps.
                        bool wait = true;
                        buttons[1].GetComponent<BoxCollider>().enabled = false;
                        InitSocial((bool signedIn) =>
                        {

                            if (signedIn)
                            {
                                buttons[1].GetComponent<BoxCollider>().enabled = false;
                                // open leaderboard here to show userlist ranking
                                ShowLeaderboard((bool result) =>
                                {
                                    buttons[1].GetComponent<BoxCollider>().enabled = true;
                                    wait = false;
                                });

                            }
                            else
                            {
                                buttons[1].GetComponent<BoxCollider>().enabled = true;
                                wait = false;
                            }

                        });
                        do
                        {

                            yield return null;

                        } while (wait);
                        // Clearing message lets the outer loop continue and the inner loop wait
                        // for a fresh click.
                        message = string.Empty;
                    }
                    yield return null;
                } while (message != "btnPlay");
            }    
            
       
            
            
            // Both non-reward cases slide out here and always report false.
            tick = 0f;
            do
            {
                tick += Time.deltaTime * SCROLL_SPEED;
                transform.localPosition = Vector3.Lerp(mid, to, tick);
                yield return null;
            } while (tick < 1f);
            iShow = false;
            if (onDone != null)
                onDone(false);
        }
    }
    /// <summary>
    /// Sets the start point above the view, the resting point on screen and the exit point below,
    /// then places the popup at the start.
    /// </summary>
    public void Reset()
    {
        from = new Vector3(0.1f, 15.68f, -5f);
        mid = new Vector3(0.1f,1.77f,-5f);
        to = new Vector3(0.1f,-15.2f,-5f);
        transform.localPosition = from;
    }
	// Update is called once per frame
	void Update () {
	
	}
}
