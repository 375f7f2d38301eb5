/*
 * Loads a tab-separated text table into a map from WORD to one string per language when the lazy
 * single instance is first accessed. It serves texts and per-language sprites for the saved
 * language. The constructor reads the saved language from PlayerPrefs and parses Data/Language.
 * Message picks the column that matches the language's integer value and falls back to the KOR
 * column. SetText, SetImage and SetSprite write results directly into UI components, so
 * ChangeLanguage affects only texts and images set after it is called.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SelvaTec.Common
{
	/// <summary>
	/// The game's texts in Korean and English, read from the data file Data/Language (one word a
	/// line: name, Korean, English), and the language-dependent images. The language is saved.
	/// </summary>
	public class CommonLanguage
	{
		/// <summary>
		/// PlayerPrefs key that holds the chosen language as its enum integer.
		/// </summary>
		private const string LANGUAGE = "LANGUAGE";
		private const string DATA_PATH = "Data/Language";
		private const string IMAGE_PATH = "Image/Language/";

		/// <summary>
		/// Member names must match the data file's first column exactly, because each row is parsed
		/// with Enum.Parse.
		/// </summary>
		public enum WORD
		{
			ACHIEVEMENET_04,
			ACHIEVEMENET_09,
			ACHIEVEMENET_14,
			ACHIEVEMENET_58,
			ACHIEVEMENET_80,
			ACHIEVEMENET_85,
			ACHIEVEMENET_87,
			ACHIEVEMENT_103,
			ACHIEVEMENT_104,
			ACHIEVEMENT_105,
			ACHIEVEMENT_106,
			ACHIEVEMENT_107,
			ALERT_TITLE_CONFIRM,
			ALERT_TITLE_MESSAGE,
			ALERT_TITLE_PROGRESS,
			ALL_CLEAR,
			CANCEL,
			CAR_04,
			CAR_09,
			CAR_103,
			CAR_104,
			CAR_105,
			CAR_106,
			CAR_107,
			CAR_14,
			CAR_58,
			CAR_80,
			CAR_85,
			CAR_87,
			COMMON_EXIT,
			COMMON_NOT_READY_AD,
			EXTRACT_ALREADY_HAS,
			EXTRACT_CONFIRM,
			EXTRACT_MORE,
			EXTRACT_USE,
			GAME_ADREWARD_BOX,
			GAME_ADREWARD_COIN_X2,
			GAME_ADREWARD_COIN_X4,
			GAME_CONTINUE,
			GAME_LOBBY,
			GAME_RETRY_TIP,
			GAME_TITLE,
			LATE,
			LOBBY_AUTH_MAIN,
			LOBBY_AUTH_MESSAGE,
			LOBBY_AUTH_SIGNIN,
			LOBBY_AUTH_SIGNING,
			LOBBY_AUTH_TITLE,
			LOBBY_CHOOSE_YOUR_CAR,
			LOBBY_CONN_WAIT,
			LOBBY_FRIEND_CREATE,
			LOBBY_FRIEND_JOIN,
			LOBBY_FRIEND_MATCH_TITLE,
			LOBBY_GAME_CANCEL,
			LOBBY_NOT_SUPPORT_MULTI,
			LOBBY_PRACTICE,
			LOBBY_RANK_2PLAY,
			LOBBY_RANK_4PLAY,
			LOBBY_RANK_POINT,
			LOBBY_RANK_TITLE,
			LOBBY_STAGE_SELECT,
			LOBBY_TITLE,
			LOBBY_WAIT,
			MULTI_ALL_DISCONNECTED,
			MULTI_CLIENT_NO_RESPONSE,
			MULTI_DISCONNECTED,
			MULTI_DISTANCE_ME,
			MULTI_DISTANCE_READY,
			MULTI_GAME_END,
			MULTI_NOT_RESPONSE,
			MULTI_PLAY_DISCONNECTED,
			MULTI_READY,
			MULTI_RESULT_DISTANCE,
			MULTI_RESULT_FRIEND_TITLE,
			MULTI_RESULT_GOLD,
			MULTI_RESULT_NAME,
			MULTI_RESULT_NEW_MATCH,
			MULTI_RESULT_RANK,
			MULTI_RESULT_RANKPOINT,
			MULTI_RESULT_RANK_TITLE,
			MULTI_RESULT_RE_MATCH,
			MULTI_RESULT_RP_ACCUMULATE_TITLE,
			MULTI_WAIT_FOR_PLAYER,
			MULTI_WAIT_HOST,
			NONE,
			OK,
			PRACTICE_COMPLETE_TITLE,
			PRACTICE_DISTANCE,
			PRACTICE_PAUSE_TITLE,
			REVIEW,
			REVIEW_MESSAGE,
			SHOP_ALREADY_NOAD,
			SHOP_ALREADY_PURCHASED,
			SHOP_GOLDDRIVING,
			SHOP_IAPING,
			SHOP_NOT_ENOUGH_GOLD,
			SHOP_PURCHASE_CONFIRM,
			SINGLE_PAUSE_TITLE,
			SINGLE_RETIRE_TITLE,
			SKIP,
			STAGE_CLEAR_BEACH_CAR,
			STAGE_CLEAR_BEACH_MESSAGE,
			STAGE_CLEAR_BEACH_TITLE,
			STAGE_CLEAR_DESK_CAR,
			STAGE_CLEAR_DESK_MESSAGE,
			STAGE_CLEAR_DESK_TITLE,
			STAGE_CLEAR_GROUND_CAR,
			STAGE_CLEAR_GROUND_MESSAGE,
			STAGE_CLEAR_GROUND_TITLE,
			STAGE_CLEAR_TABLE_CAR,
			STAGE_CLEAR_TABLE_MESSAGE,
			STAGE_CLEAR_TABLE_TITLE,
			STAGE_OPEN_BOX,
			STAGE_TITLE,
			STAGE_UNLOCK_INFO,
			START,
			TITLE_BGM,
			TITLE_CLOUD_LAST_SAVE_MESSAGE,
			TITLE_CLOUD_LAST_TIME_CHECK,
			TITLE_CLOUD_LAST_TIME_CHECK_FAIL,
			TITLE_CLOUD_LOAD,
			TITLE_CLOUD_LOADING,
			TITLE_CLOUD_LOAD_COMPLETE,
			TITLE_CLOUD_LOAD_ERROR,
			TITLE_CLOUD_LOAD_OVERWRITE,
			TITLE_CLOUD_MESSAGE,
			TITLE_CLOUD_NO_DATA,
			TITLE_CLOUD_SAVE,
			TITLE_CLOUD_SAVE_COMPLETE,
			TITLE_CLOUD_SAVE_ERROR,
			TITLE_CLOUD_SAVING,
			TITLE_CLOUD_TITLE,
			TITLE_EFFECT,
			TITLE_MORE,
			TITLE_MORE_TITLE,
			TITLE_MULTI_PLAY,
			TITLE_RESTORE,
			TITLE_RESTORE_COMPLETE,
			TITLE_RESTORE_FAIL,
			TITLE_RESTORE_MESSAGE,
			TITLE_SHOP,
			TITLE_SINGLE_PLAY,
			TITLE_SYSTEM_TITLE,
		}

		/// <summary>
		/// Each member names a sprite file inside the current language's folder; see imagePath.
		/// </summary>
		public enum Image
		{
			TITLE_WOB,
			TITLE_CHEF,
			TITLE_PAGE,
			SHOP_TOUCHBOX,
			SHOP_CONGRATULATION,
			SHOP_NOAD_POP,
			GOLD_SPEED,
			LOBBY_ALLCHECK,
			LOBBY_ALLRELEASE,
		}

		private static CommonLanguage _instance;

		private CommonData.Language language;
		/// <summary>
		/// Each array holds the Korean column at index 0 and the English one at index 1. Message
		/// indexes it with the language's integer value, so that value must follow the same column
		/// order.
		/// </summary>
		private readonly Dictionary<WORD, string[]> texts = new Dictionary<WORD, string[]>();

		public static CommonLanguage Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new CommonLanguage();
				}
				return _instance;
			}
		}

		/// <summary>
		/// Korean until another language is saved.
		/// </summary>
		private CommonLanguage()
		{
			// The language is stored as an int, and an unset key defaults to KOR.
			language = (CommonData.Language)PlayerPrefs.GetInt(LANGUAGE, (int)CommonData.Language.KOR);

			TextAsset data = Resources.Load<TextAsset>(DATA_PATH);
			// Splitting on newline and trimming a trailing carriage return accepts both Unix and
			// Windows line endings.
			foreach (string line in data.text.Split('\n'))
			{
				string[] cols = line.TrimEnd('\r').Split('\t');
				// Rows with fewer than three tab-separated columns, such as blank lines, are
				// skipped; any columns past the third are ignored.
				if (cols.Length < 3)
					continue;
				// Enum.Parse throws ArgumentException for a name that is not in WORD. The whole
				// constructor then fails and _instance stays null, so the next Instance access
				// tries to load again.
				WORD w = (WORD)Enum.Parse(typeof(WORD), cols[0]);
				// A literal backslash followed by n in the file becomes a real line break, and a
				// repeated word name keeps its later row.
				texts[w] = new string[] { cols[1].Replace("\\n", "\n"), cols[2].Replace("\\n", "\n") };
			}
		}

		public static CommonData.Language Language
		{
			get { return Instance.language; }
		}

		/// <summary>
		/// Saved at once, but texts and sprites already on screen keep the old language until they
		/// are set again.
		/// </summary>
		public void ChangeLanguage(CommonData.Language l)
		{
			language = l;
			PlayerPrefs.SetInt(LANGUAGE, (int)l);
			PlayerPrefs.Save();
		}

		/// <summary>
		/// The text in the current language; a text missing in it falls back to Korean, and a
		/// word missing altogether reads as its own name.
		/// </summary>
		public string Message(WORD w)
		{
			string[] t;
			// A word with no row reads as its enum name, so WORD.OK without a row shows "OK".
			if (!texts.TryGetValue(w, out t))
				return w.ToString();
			// A language value beyond the row's columns yields an empty string, which falls back
			// to Korean below. Likewise, with English selected and an empty English cell, the
			// Korean text is returned.
			string s = (int)language < t.Length ? t[(int)language] : string.Empty;
			return string.IsNullOrEmpty(s) ? t[(int)CommonData.Language.KOR] : s;
		}

		public void SetText(UnityEngine.UI.Text text, WORD w)
		{
			text.text = Message(w);
		}

		public void SetImage(UnityEngine.UI.Image image, Image key)
		{
			// Resources.Load returns null for a missing path, which leaves the image without a
			// sprite.
			image.sprite = Resources.Load<Sprite>(imagePath(key));
		}

		public void SetSprite(SpriteRenderer renderer, Image key)
		{
			renderer.sprite = Resources.Load<Sprite>(imagePath(key));
		}

		private string imagePath(Image key)
		{
			// Concatenating the enums uses their names, so ENG with TITLE_WOB gives
			// Image/Language/ENG/TITLE_WOB.
			return IMAGE_PATH + language + "/" + key;
		}
	}
}
