/*
 * Logs a RectTransform's offsets at start. Each OnTimer call then shows the time elapsed since the
 * previous call.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TestManager : MonoBehaviour {

    public RectTransform pos;
    public Text t;

    private float time;

	// Use this for initialization
	void Start () {
        Debug.Log("P > " + pos.offsetMin + " / " + pos.offsetMax);
        this.time = Time.time;
	}

    /// <summary>
    /// The interval is measured from the last call, because time is reset at the end. For example,
    /// dt 75.25 gives a span of 1 minute, 15 seconds and 250 ms, shown as "01 : 15.250".
    /// </summary>
    public void OnTimer()
    {
        float now = Time.time;
        float dt = now - this.time;
        TimeSpan span = TimeSpan.FromMilliseconds(dt * 1000);
        this.t.text = string.Format("Current : {0}, Play : {1}\r\n{2:00} : {3:00}.{4:00}", now, dt, span.Minutes, span.Seconds, span.Milliseconds);
        this.time = now;
    }
}
