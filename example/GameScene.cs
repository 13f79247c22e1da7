using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Builds the scene that a Unity scene file would hold, and makes the calls that the rest of the
/// game (the bow, the round, the score) would make.
/// </summary>
public class GameScene {
    public const float FRAME = 1f / 60f;
    public Camera cam;
    public LogControl log;
    public TextAppear textAppear;
    public RibbonPopup popup;
    public List<GameObject> applesHit = new List<GameObject>();

    public GameScene()
    {
        cam = Child("Main Camera", null, new Vector3(0f, 0f, -10f)).AddComponent<Camera>();
        GameObject board = new GameObject("Board");
        board.AddComponent<AudioSource>();
        board.AddComponent<BoardControl>();
        Resources.Add("obj/appleParticle", Particle("appleParticle"));
        Resources.Add("obj/BrokenParticle", Particle("BrokenParticle"));
        Resources.Add("sound/crunch", new AudioClip { name = "crunch" });

        GameObject logObj = Child("Log", new GameObject("Stage"), new Vector3(0f, 2f, 0f));
        logObj.AddComponent<SpriteRenderer>();
        log = logObj.AddComponent<LogControl>();
        log.apples = new List<GameObject>();
        log.obstacles = new List<GameObject>();
        for (int i = 0; i < 6; i++)
        {
            log.apples.Add(Child("apple" + i, logObj, Vector3.zero));
            log.obstacles.Add(Child("obstacle" + i, logObj, Vector3.zero));
        }
        foreach (GameObject slot in log.apples.Concat(log.obstacles))
        {
            slot.AddComponent<SpriteRenderer>();
        }
        log.particles = new[] { Child("LogParticle", logObj, Vector3.zero).AddComponent<ParticleSystem>() };
        LogControl.onHitApple = apple =>
        {
            applesHit.Add(apple);
            BoardControl.Instance.Best = Math.Max(BoardControl.Instance.Best, applesHit.Count);
            Console.WriteLine("  apple burst: " + apple.name);
        };

        // Kept inactive: each number shown is a copy of it, as it removes itself when done.
        GameObject number = new GameObject("TextAppear");
        number.AddComponent<TextMesh>();
        textAppear = number.AddComponent<TextAppear>();
        number.SetActive(false);

        GameObject ribbon = new GameObject("Ribbon");
        popup = ribbon.AddComponent<RibbonPopup>();
        popup.text = ribbon.AddComponent<TextMesh>();
        ribbon.AddComponent<BoxCollider>().size = new Vector3(12f, 5f, 1f);
        popup.cam = cam;
        popup.rewardObj = Button("TryReward", ribbon, 0f);
        popup.buttons = new[] { Button("btnPlay", ribbon, -3f), Button("btnGP", ribbon, 3f) };
        popup.Reset();
    }
    static GameObject Child(string name, GameObject parent, Vector3 localPosition)
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.parent = parent.transform;
        go.transform.localPosition = localPosition;
        return go;
    }
    static GameObject Particle(string name)
    {
        GameObject go = new GameObject(name);
        go.AddComponent<ParticleSystem>();
        go.AddComponent<ParticleControl>();
        return go;
    }
    static GameObject Button(string name, GameObject ribbon, float x)
    {
        GameObject go = Child(name, ribbon, new Vector3(x, -1f, -1f));
        go.AddComponent<BoxCollider>().size = new Vector3(2f, 1f, 1f);
        return go;
    }
    /// <summary>
    /// The angle of a slot, as LogControl's slotAngles holds it.
    /// </summary>
    public static float SlotAngle(int slot)
    {
        return (540f - 60f * slot) % 360f;
    }
    /// <summary>
    /// How many objects in the scene have this name.
    /// </summary>
    public static int Count(string name)
    {
        return Host.objects.Count(o => o.name == name);
    }
    public void Wait(float seconds)
    {
        for (float t = 0f; t < seconds; t += FRAME)
        {
            Host.RunFrame(FRAME);
        }
    }
    /// <summary>
    /// Runs one frame just long enough for the spinning log to turn to the angle, then makes an
    /// arrow below the log, ready for AttachArrow.
    /// </summary>
    public ArrowControl Aim(float angle)
    {
        Host.RunFrame(((angle - log.transform.localEulerAngles.z) % 360f + 360f) % 360f / log.SPIN_SPEED);
        GameObject arrow = Child("arrow", null, log.transform.position - new Vector3(0f, 1f, 0f));
        return arrow.AddComponent<ArrowControl>();
    }
    /// <summary>
    /// Clicks the target for one frame; null clicks where there is no collider.
    /// </summary>
    public void Click(GameObject target)
    {
        Vector3 point = target != null ? target.transform.position : new Vector3(50f, 50f, 0f);
        Host.Click(point - cam.transform.position);
        Host.RunFrame(FRAME);
    }
    /// <summary>
    /// Shows the popup, clicks each target once it has slid in, and waits a second; returns what
    /// onDone got, null if it has not been called.
    /// </summary>
    public bool? Popup(string txt, params GameObject[] clicks)
    {
        bool? done = null;
        popup.Show(txt, result => done = result);
        foreach (GameObject target in clicks)
        {
            Wait(0.5f);
            Click(target);
        }
        Wait(1f);
        return done;
    }
    /// <summary>
    /// Shows the value on a new copy of the floating number.
    /// </summary>
    public TextAppear ShowNumber(int value)
    {
        GameObject copy = GameObject.Instantiate(textAppear.gameObject) as GameObject;
        copy.SetActive(true);
        TextAppear number = copy.GetComponent<TextAppear>();
        number.Show(value);
        return number;
    }
}
