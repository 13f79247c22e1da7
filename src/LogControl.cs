/*
 * Spins a sprite log, scatters obstacles and apples over six fixed angular slots, and decides
 * whether each arriving arrow sticks or breaks. Reset must run before Run or AttachArrow, because
 * it rebuilds the slot flags, the arrow list and hitAngles that those methods index. Update turns
 * the log only while the state is SPIN. AttachArrow parents the arrow to the log, removes apples
 * near its angle through onHitApple, and refuses arrows too close to an obstacle or an earlier
 * arrow, recording previdx for DropLastArrow. Stop and BreakLogs end the round.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class LogControl : MonoBehaviour {
    /// <summary>
    /// Static, so every instance fires the same handlers; AttachArrow invokes it with no null
    /// check, so a handler must be subscribed before any apple is hit.
    /// </summary>
    public static Action<GameObject> onHitApple;
    public ParticleSystem[] particles;

    private GameObject resBrokenParticleObj;
    private GameObject resAppleParticleObj;
    /// <summary>
    /// Every arrow attached since the last Reset, stuck or refused; each AttachArrow adds one entry
    /// here and one to hitAngles, so index i matches in both lists.
    /// </summary>
    private List<ArrowControl> arrows;
    /// <summary>
    /// Indexed by slot number 0 to 5 to match slotAngles; Reset and AttachArrow read indices up to
    /// 5, so both lists need at least six entries.
    /// </summary>
    public List<GameObject> apples;
    public List<GameObject> obstacles;    
    /// <summary>
    /// True where a slot currently shows an apple (or, in obstaclesFlag, an obstacle); Reset
    /// rebuilds both with six false entries.
    /// </summary>
    public List<bool> applesFlag;
    public List<bool> obstaclesFlag;
    public const float MIN_DIST = 10f;
    private LOG_STATE log_state;
    private List<float> hitAngles;
    public float SPIN_SPEED;
    public SpriteRenderer renderer;
    private float angle;
    /// <summary>
    /// Index into arrows and hitAngles of the arrow that the last refused AttachArrow collided
    /// with; for an obstacle hit it is the new arrow's own index.
    /// </summary>
    private int previdx = -1;
    /// <summary>
    /// Six slot angles, 60 degrees apart; slot i counts as under the arrow when the log's rotation
    /// is near slotAngles[i].
    /// </summary>
    private float[] slotAngles = { 180f, 120f, 60f, 0f, 300f, 240f };
    /// <summary>
    /// Set once per Reset and not lowered when apples are hit, so they only decide whether
    /// AttachArrow runs its apple and obstacle checks.
    /// </summary>
    private int appleCountExternal;
    private int arrowCountExternal;
    void Start () {
	
	}
    void Awake()
    {
        renderer = GetComponent<SpriteRenderer>();
        resAppleParticleObj = Resources.Load("obj/appleParticle") as GameObject;
        resBrokenParticleObj = Resources.Load("obj/BrokenParticle") as GameObject;
    }
    /// <summary>
    /// "apple" toggles the apple renderers and "arrow" the obstacle renderers; any other string
    /// does nothing, and the flag lists are left unchanged.
    /// </summary>
    void ActiveObjects(string type, bool active)
    {
        if (type == "apple")
        {
            foreach (GameObject apple in apples)
            {
                apple.GetComponent<SpriteRenderer>().enabled = active;
            }
        }
        else if (type == "arrow")
        {
            foreach (GameObject arrow in obstacles)
            {
                arrow.GetComponent<SpriteRenderer>().enabled = active;
            }
        }
    }
    public void Reset(float speed, int level)
    {
        angle = 0f;
        transform.localEulerAngles = Vector3.zero;
        log_state = LOG_STATE.IDLE;
        ActiveObjects("apple", false);
        ActiveObjects("arrow", false);
        // Random.Range with int bounds excludes the maximum, so this yields 1 to 3.
        int arrowcount = UnityEngine.Random.Range(1, 4);
        arrowcount = Mathf.Min(arrowcount,3); //max arrow is 3
        arrowCountExternal = arrowcount;
        obstaclesFlag = new List<bool>() { false, false, false, false, false, false };
        applesFlag = new List<bool>() { false, false, false, false, false, false };
        if (arrowcount > 0)
        {
            // Draws random slots until enough free ones are taken; obstacles are placed first, so
            // apples only land on slots left empty. At most six of six slots are used, so a free
            // slot always remains and the loop ends. Example: obstacles on slots 1 and 4, an apple
            // draw of 4 is rejected and redrawn.
            do
            {
                int index = UnityEngine.Random.Range(0, 6);
                if (!obstaclesFlag[index] && !applesFlag[index])
                {
                    obstaclesFlag[index] = true;
                    obstacles[index].GetComponent<SpriteRenderer>().enabled = true;       
                  
                    arrowcount--;
                }
            } while (arrowcount>0);
        }
       
        int appleCount = UnityEngine.Random.Range(1, 4);
        appleCount = Mathf.Min(appleCount, 3); //max apple is 3
        appleCountExternal = appleCount;
        if (appleCount > 0)
        {
            do
            {
                int index = UnityEngine.Random.Range(0, 6);
                if (!obstaclesFlag[index] && !applesFlag[index])
                {
                    applesFlag[index] = true;
                    apples[index].GetComponent<SpriteRenderer>().enabled = true;
                   
                    appleCount--;
                }
            } while (appleCount > 0);
        }
        renderer.enabled = true;

        // Destroys the previous round's arrows before the list is replaced.
        if (arrows != null && arrows.Count > 0)
        {
            foreach (ArrowControl ac in arrows)
            {
                GameObject.Destroy(ac.gameObject);
            }
        }
        arrows = new List<ArrowControl>();
        SPIN_SPEED = speed;
        hitAngles = new List<float>();

    }
    public void Run()
    {
        log_state = LOG_STATE.SPIN;
    }
    public void HideLog()
    {
        renderer.enabled = false;

    }
    /// <summary>
    /// With particle false only the spin stops and the angle is kept; with true the rotation
    /// resets, every particle system plays and the sprite hides 0.1 s later.
    /// </summary>
    public void Stop(bool particle)
    {
        log_state = LOG_STATE.IDLE;
        if (particle)
        {
            transform.localEulerAngles = Vector3.zero;
            foreach (ParticleSystem p in particles)
            {

                p.Play();
            }
            Invoke("HideLog",0.1f);
        }
    }
	// Update is called once per frame
	void Update () {
        if (log_state == LOG_STATE.SPIN)
        {
            // SPIN_SPEED is in degrees per second; angle grows without wrapping, and a negative
            // speed turns the other way.
            angle += Time.deltaTime * SPIN_SPEED;
            transform.localEulerAngles = new Vector3(0f, 0f, angle);
        }

	}
    /// <summary>
    /// Values from 0 to 180 pass through, negatives gain 360 (-30 becomes 330), and anything above
    /// 180 is returned as is.
    /// </summary>
    float ConvertAngle360(float p)
    {
        if(p>=0f && p<= 180f) return p;
        if (p < 0f)
        {
            return p + 360;
        }            
        return p; 
    }
    /// <summary>
    /// Breaks the newest arrow and the earlier arrow it collided with, if any; previdx indexes
    /// hitAngles, which every AttachArrow keeps the same length as arrows, and it must have been set
    /// by a failed AttachArrow first.
    /// </summary>
    public void DropLastArrow()
    {
        int count = arrows.Count;        
        AbandonArrow( arrows[count-1]);
        if (previdx != count - 1)
            AbandonArrow(arrows[previdx]);
    }
    /// <summary>
    /// The broken-arrow effect is parented to the log at the arrow's local position with z -3, and
    /// ParticleControl.Init destroys it a second later.
    /// </summary>
    void AbandonArrow(ArrowControl ac)
    {
        ac.gameObject.SetActive(false);
        GameObject broken = GameObject.Instantiate(resBrokenParticleObj) as GameObject;
        broken.transform.parent = transform;
        Vector3 localPos = ac.transform.localPosition;
        localPos.z = -3f;
        broken.transform.localPosition = localPos;
        broken.GetComponent<ParticleControl>().Init();
    }
    /// <summary>
    /// Returns true when the arrow sticks and false when it collides. The apple pass never returns,
    /// so one arrow can take an apple and still be refused by the later checks.
    /// </summary>
    public bool AttachArrow(ArrowControl ac)
    {
        ac.transform.parent = transform;
        float rotation = transform.localEulerAngles.z;
        float newAngle = ConvertAngle360(rotation);
        
        // if appleCount>0 ==> arrow can break apple
        if (appleCountExternal > 0)
        {
            for (int i = 0; i < 6; i++)
            {
                float slotAngle = slotAngles[i];
                // Mathf.DeltaAngle gives the shortest signed difference, so wrap-around matches:
                // rotation 355 against slot 0 gives 5, within the 15-degree apple window.
                bool destroyable = applesFlag[i] && Mathf.Abs(Mathf.DeltaAngle(newAngle, slotAngle)) < 15f;
                if (destroyable)
                {
                    onHitApple(apples[i]);
                    BoardControl.PlayAtFile("crunch");
                    GameObject particle = GameObject.Instantiate(resAppleParticleObj) as GameObject;
                    // The apple effect is parented to the log's parent, so it does not spin, and
                    // placed at the arrow's world position with z -5.
                    particle.transform.parent = transform.parent;

                    Vector3 worldPos = ac.transform.position;
                    worldPos.z = -5f;
                    particle.transform.position = worldPos;
                    particle.GetComponent<ParticleControl>().Init();

                    apples[i].GetComponent<SpriteRenderer>().enabled = false;
                    applesFlag[i] = false;
                }
            }
        }
        if (arrowCountExternal > 0)
        {
            for (int i = 0; i < 6; i++)
            {
                float slotAngle = slotAngles[i];
                // Because previdx is set to the new arrow's own index here, DropLastArrow finds
                // previdx equal to count-1 and breaks only the newest arrow.
                bool stucked = obstaclesFlag[i] && Mathf.Abs(Mathf.DeltaAngle(newAngle, slotAngle)) < MIN_DIST;
                if (stucked)
                {
                    hitAngles.Add(newAngle);
                    previdx = hitAngles.Count - 1;
                    arrows.Add(ac);
                    return false;
                }
            }
        }               

        // Compares against every earlier arrow; with one stored at 100 and a new one at 106 the
        // gap of 6 is under MIN_DIST, so previdx points at the earlier arrow and DropLastArrow
        // breaks both.
        for(int i = 0; i< hitAngles.Count; i++)
        {
            if (Mathf.Abs(Mathf.DeltaAngle(ConvertAngle360(hitAngles[i]), newAngle)) < MIN_DIST)
            {
                previdx = i;
                hitAngles.Add(newAngle);
                arrows.Add(ac);
                return false;
            }
        }
        arrows.Add(ac);
        // The success path stores the raw rotation while the refusal paths store newAngle; the
        // loop above converts each stored value before comparing.
        hitAngles.Add(rotation);
        return true;
    }
    /// <summary>
    /// The callback runs at once, before HideLog's 0.1 s delay; null entries in arrows are skipped.
    /// </summary>
    public void BreakLogs(Action callback)
    {
        ActiveObjects("apple", false);
        ActiveObjects("arrow", false);
        Stop(true);
        for (int i = 0; i < arrows.Count; i++)
        {
            ArrowControl ac = arrows[i];
            if (ac != null)
            {
                ac.TryDrop();
            }
        }
        if (callback != null)
        {
            callback();
        }
    }
}
