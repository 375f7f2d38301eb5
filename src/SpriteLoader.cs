/*
 * Drives one player's avatar slot in the race view. It downloads the avatar picture by URL, caches
 * it in CommonState under the owner index, shows distance or status text, and pops up emotion
 * images with sounds. Init must run first so that PlayerEmotionManager's completion event is
 * hooked. That event starts a 1.5 second timer, which Update checks each frame to hide the emotion
 * again. After HideDistance marks the slot as the local player, SetDistance no longer changes its
 * text.
 */
using UnityEngine;
using System.Collections;
using SelvaTec.Common;
using UnityEngine.UI;
using SelvaTec.MultiPlay.UI;

public class SpriteLoader : MonoBehaviour {

	public Image img;
	public Text distance;
	public PlayerEmotionManager EmotionView;
	public Image EmotionImage;
	public AudioSource sound;
	public AudioClip[] clips;

	/// <summary>
	/// Set by the completion event and cleared by SetEmotion and Update; startTime only counts
	/// while this is true.
	/// </summary>
	private bool showEmotion = false;
	private float startTime;
	private bool isMe = false;
	private int ownerIdx;

	public void Init() {
		this.EmotionView.OnShowCompleteEvent += EmotionView_OnShowCompleteEvent;
		CommonLanguage.Instance.SetText(this.distance,CommonLanguage.WORD.MULTI_DISTANCE_READY);
	}


	void EmotionView_OnShowCompleteEvent () {
		this.startTime = Time.time;
		this.showEmotion = true;
	}


	/// <summary>
	/// ownerIdx is stored now but read only when the download ends. If Load is called again before
	/// the first download finishes, both pictures are cached under the later index.
	/// </summary>
	public void Load(int idx, string path) {
		ownerIdx = idx;
		StartCoroutine(loadProc(path));
	}

	public void SetDistance(string str) {
		if(!isMe) {
			this.distance.text = str;
		}
	}

	public void HideDistance() {
		CommonLanguage.Instance.SetText(this.distance,CommonLanguage.WORD.MULTI_DISTANCE_ME);
		this.isMe = true;
	}

	/// <summary>
	/// Unlike SetDistance this ignores isMe, so the local player's slot also shows the disconnect
	/// text.
	/// </summary>
	public void SetDisconnected() {
		this.distance.text = CommonLanguage.Instance.Message(CommonLanguage.WORD.MULTI_PLAY_DISCONNECTED);
	}

	public Sprite GetSprite() {
		return this.img.sprite;
	}

	/// <summary>
	/// The coroutine waits on the WWW request. On failure only a log line is written, and the image
	/// keeps its earlier sprite and visibility.
	/// </summary>
	private IEnumerator loadProc(string path) {
		var www = new WWW(path);

		yield return www;

		if(www.error == null) {
			// Only the 90 by 90 pixel area starting at the texture's bottom-left corner is used,
			// and new Vector2() puts the pivot at that corner (0,0).
			Sprite sprite = Sprite.Create(www.texture, new Rect(0, 0, 90, 90),new Vector2());
			img.sprite = sprite;
			img.SetNativeSize();
			this.img.gameObject.SetActive(true);

			CommonState.AddPicture(this.ownerIdx , sprite);
		} else {
			Debug.Log("아바타 에러 : " + www.error);
		}
		www.Dispose();
	}

	public void SetEmotionVisible(bool isShow) {
		EmotionView.gameObject.SetActive(isShow);
	}

	/// <summary>
	/// Any current emotion is hidden and its countdown cancelled first, so a new emotion replaces
	/// the old one instead of overlapping it. The hide timer restarts only when the emotion view
	/// raises its completion event again.
	/// </summary>
	public void SetEmotion(CommonData.EMOTION emo) {
		this.showEmotion = false;
		SetEmotionVisible(false);

		string emoPath = string.Empty;
		AudioClip clip = null;

		// clips needs at least seven entries because indices 0 to 6 are used. EMO13 to EMO21 load
		// from a per-language folder through LangEmo.
		switch(emo) {
		case CommonData.EMOTION.EMO1:
			emoPath = "Image/Multi/Emotion/Emo1";
			clip = clips[0];
			break;
		case CommonData.EMOTION.EMO2:
			emoPath = "Image/Multi/Emotion/Emo2";
			clip = clips[0];
			break;
		case CommonData.EMOTION.EMO3:
			emoPath = "Image/Multi/Emotion/Emo3";
			clip = clips[0];
			break;
		case CommonData.EMOTION.EMO4:
			emoPath = "Image/Multi/Emotion/Emo4";
			clip = clips[1];
			break;
		case CommonData.EMOTION.EMO5:
			emoPath = "Image/Multi/Emotion/Emo5";
			clip = clips[2];
			break;
		case CommonData.EMOTION.EMO6:
			emoPath = "Image/Multi/Emotion/Emo6";
			clip = clips[2];
			break;
		case CommonData.EMOTION.EMO7:
			emoPath = "Image/Multi/Emotion/Emo7";
			clip = clips[3];
			break;
		case CommonData.EMOTION.EMO8:
			emoPath = "Image/Multi/Emotion/Emo8";
			clip = clips[0];
			break;
		case CommonData.EMOTION.EMO9:
			emoPath = "Image/Multi/Emotion/Emo9";
			clip = clips[4];
			break;
		case CommonData.EMOTION.EMO10:
			emoPath = "Image/Multi/Emotion/Emo10";
			clip = clips[5];
			break;
		case CommonData.EMOTION.EMO11:
			emoPath = "Image/Multi/Emotion/Emo11";
			clip = clips[6];
			break;
		case CommonData.EMOTION.EMO12:
			emoPath = "Image/Multi/Emotion/Emo12";
			clip = clips[0];
			break;
		case CommonData.EMOTION.EMO13:
			emoPath = LangEmo("Emo13");
			clip = clips[0];
			break;
		case CommonData.EMOTION.EMO14:
			emoPath = LangEmo("Emo14");
			clip = clips[0];
			break;
		case CommonData.EMOTION.EMO15:
			emoPath = LangEmo("Emo15");
			clip = clips[0];
			break;
		case CommonData.EMOTION.EMO16:
			emoPath = LangEmo("Emo16");
			clip = clips[0];
			break;
		case CommonData.EMOTION.EMO17:
			emoPath = LangEmo("Emo17");
			clip = clips[0];
			break;
		case CommonData.EMOTION.EMO18:
			emoPath = LangEmo("Emo18");
			clip = clips[0];
			break;
		case CommonData.EMOTION.EMO19:
			emoPath = LangEmo("Emo19");
			clip = clips[0];
			break;
		case CommonData.EMOTION.EMO20:
			emoPath = LangEmo("Emo20");
			clip = clips[0];
			break;
		case CommonData.EMOTION.EMO21:
			emoPath = LangEmo("Emo21");
			clip = clips[0];
			break;
		}

		// An emotion value outside EMO1 to EMO21 leaves the path empty, so nothing is shown or
		// played.
		if(!string.Empty.Equals(emoPath)) {
			this.EmotionImage.sprite = Resources.Load<Sprite>(emoPath);
			EmotionImage.SetNativeSize();
			SetEmotionVisible(true);

			// A null entry in clips still shows the image, just without sound.
			if(clip != null) {
				sound.clip = clip;
				sound.Play();
			}
		}
	}

	/// <summary>
	/// For example, with language ENG and n "Emo13", the path is Image/Multi/Emotion/ENG/Emo13.
	/// </summary>
	private string LangEmo(string n) {
		return string.Format("Image/Multi/Emotion/{0}/{1}",CommonLanguage.Language,n);
	}


	/// <summary>
	/// If the timer started at Time.time 10.0, the emotion is hidden on the first frame where
	/// Time.time reaches 11.5 or more.
	/// </summary>
	void Update() {
		if(showEmotion && (Time.time - startTime >= 1.5f)) {
			SetEmotionVisible(false);
			this.showEmotion = false;
		}
	}
}
