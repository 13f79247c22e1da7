using UnityEngine;

/// <summary>
/// An arrow shot into the log; once dropped off the broken log it falls at a constant speed.
/// </summary>
public class ArrowControl : MonoBehaviour {
    public ARROW_STATE state;
    private const float FALL_SPEED = 10f;

	// Update is called once per frame
	void Update () {
        if (state == ARROW_STATE.BROKEN)
        {
            transform.localPosition = transform.localPosition - new Vector3(0f, Time.deltaTime * FALL_SPEED, 0f);
        }
	}
    /// <summary>
    /// Takes the arrow off the log and lets it fall.
    /// </summary>
    public void TryDrop()
    {
        transform.parent = null;
        state = ARROW_STATE.BROKEN;
    }
}
