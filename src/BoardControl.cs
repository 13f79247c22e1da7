using UnityEngine;

/// <summary>
/// The board: keeps the best score and plays sounds through its AudioSource.
/// </summary>
public class BoardControl : MonoBehaviour {
    public static BoardControl Instance;
    public int Best;
    private AudioSource audioSource;

    void Awake()
    {
        Instance = this;
        audioSource = GetComponent<AudioSource>();
    }
    /// <summary>
    /// Plays the clip at Resources "sound/" + file.
    /// </summary>
    public static void PlayAtFile(string file)
    {
        Instance.audioSource.PlayOneShot(Resources.Load("sound/" + file) as AudioClip);
    }
}
