using UnityEngine;

public class TimeTestManager : MonoBehaviour {

    private float startTime;

	// Use this for initialization
	void Start () {
        this.startTime = Time.time;
	}
	
	// Update is called once per frame
	void Update () {
        // Logs the elapsed seconds since Start on every frame.
        Debug.Log("Time > " + (Time.time - this.startTime));
	}
}
