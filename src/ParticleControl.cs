using UnityEngine;

public class ParticleControl : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
    public void Init()
    {
        // Destroys this object one second after Init, so each spawned particle must call Init to
        // be cleaned up.
        Invoke("DestroySelf", 1f);
    }
    void DestroySelf()
    {
        GameObject.Destroy(gameObject);
    }

}
