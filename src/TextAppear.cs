/*
 * Shows a number that rises and fades for one second. Show places it at fromVec, sets the text and
 * restarts the timer. Update then moves it toward toVec while lowering its alpha, and the object
 * destroys itself once a second has passed.
 */
using UnityEngine;

public class TextAppear : MonoBehaviour {
    TextMesh txt;
    float tick;
    Vector3 fromVec = new Vector3(-0.01f,3.33f,-5.3f);
    Vector3 toVec = new Vector3(-0.01f,6f,-5.3f);
	// Use this for initialization
	void Start () {
	
	}
    void Awake()
    {
        txt = GetComponent<TextMesh>();
    }
	// Update is called once per frame
	void Update () {
        tick += Time.deltaTime;
        // Destroy takes effect at the end of the frame, so the lines below still run; at tick 0.5
        // the text sits at y 4.665 with alpha 0.5.
        if (tick > 1f) GameObject.Destroy(gameObject);
        float localTick = Mathf.Lerp(0f,1f,tick);
        transform.localPosition = Vector3.Lerp(fromVec, toVec, localTick);
        txt.color = new Color(1f, 1f, 1f, 1f-localTick);
	}
    /// <summary>
    /// Resetting tick restarts the one-second life, so Show can reuse a text that is already
    /// mid-animation.
    /// </summary>
    public void Show(int value)
    {
        transform.localPosition = fromVec;
        txt.text = value.ToString();
        tick = 0f;
    }
}
