/*
 * A test behaviour holding a camera, a car and a list of targets. Its only logic moves the camera
 * over the car.
 */
using UnityEngine;
using SelvaTec.Game;

public class DriveTest : MonoBehaviour {

    public Camera mainCam;

    public GameObject[] targetList;
    public CarManager car;
    private int targetIndex = 0;

    private bool isRun = true;
    private float speed = 5f;

	// Use this for initialization
	void Start () {
    }
	
	// Update is called once per frame
	void Update () {
	}

    /// <summary>
    /// Copies the car's x and y into the camera position but keeps the camera's own z. The camera
    /// follows the car across the plane without changing its depth.
    /// </summary>
    private void setCamFocus()
    {
        this.mainCam.transform.position = new Vector3(
            this.car.transform.position.x, 
            this.car.transform.position.y, 
            this.mainCam.transform.position.z);
    }
}
