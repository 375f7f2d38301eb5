using UnityEngine;

namespace SelvaTec.Director{
	/// <summary>
	/// Has no behaviour of its own; both Unity messages are empty.
	/// </summary>
	public class BaseUI : MonoBehaviour {

		// Use this for initialization
		void Start () {
		
		}
		
		// Update is called once per frame
		void Update () {
		
		}
	}
}
