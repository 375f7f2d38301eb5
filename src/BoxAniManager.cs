/*
 * Drives the box's Animator and sound. Show activates the object, and SetTouch plays the opening
 * clip with a delayed sound. The animation event OnShowComplete raises OnShowCompleteEvent.
 */
using UnityEngine;
using System.Collections;
using SelvaTec.Common;

public class BoxAniManager : MonoBehaviour
{

	public delegate void BoxAniManagerDelegate();
	public AudioSource unboxingSound;


	public event BoxAniManagerDelegate OnShowCompleteEvent;
	Animator anim;

	void Start()
	{
		anim = GetComponent<Animator>();
	}

	public void Show()
	{
		gameObject.SetActive(true);
	}
	public void SetTouch()
	{
      StartCoroutine(playOpenSound());
		anim.Play("minicarbox_3");
	}
   /// <summary>
   /// Waits 0.2 s so the sound lags the start of the clip, and plays it only while the effect
   /// setting is on.
   /// </summary>
   IEnumerator playOpenSound(){
      yield return new WaitForSeconds (0.2f);
      if(CommonState.EFFECTState){
         unboxingSound.Play ();
      }
   }

	//ani Event
	public void OnOpenBox()
	{
	}

	public void OnShowComplete()
	{
		if (OnShowCompleteEvent != null)
			OnShowCompleteEvent();
	}

	public void OnTouchComplete()
	{
	}
}
