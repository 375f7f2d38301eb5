/*
 * Defines the enums and tuning values shared across the game, plus two lookups: the help page
 * address for the current language and the scene name for a scene type. LogClearResult,
 * LogMultiType, LogMultiRankAfter and LogADReward are passed to CommonAnalytics, which sends their
 * member names as strings, so renaming a member changes the reported values. The stat limits are
 * public static fields that any code can reassign at run time.
 */
namespace SelvaTec.Common {

	public class CommonData {
		#region ENUMS
	#region LOG ENUM

		public	enum	LogClearResult
		{
			RETIRE		=	0,
			STAR1		=	1,
			STAR2		=	2,
			STAR3		=	3,
			PERFECT		=	4,
		};
		public enum LogMultiType
		{
			RANK2		=	0,
			RANK4		=	1,
			FRIEND		=	2,
			PRACTICE	=	3,
		};
		public enum LogMultiRankAfter
		{
			NEW			=	0,
			ROBBY		=	1,
		};

		/// <summary>
		/// Its first four members share names and numbers with ADRewardType, so a cast between the
		/// two maps each one to its namesake. SHOP, STAGE and GOLDDRIVE have no counterpart there.
		/// </summary>
		public enum LogADReward
		{
			NONE		=	0,
			COINx2		=	1,
			COINx4		=	2,
			BOX			=	3,
			SHOP		=	4,
			STAGE		=	5,
			GOLDDRIVE	=	6,
		};
		public enum LogState
		{
			SUCCESS		=	0,
			CANCEL		=	1,
			FAIL		=	2,
		};
		#endregion
		public enum PurchaseType
		{
			GOLD		=	0,
			IN_APP		=	1,
			AD			=	2,
			ACHIEVEMENT	=	3,
		};
		public enum ADRewardType
		{
			NONE		=	0,
			COINx2		=	1,
			COINx4		=	2,
			BOX			=	3,
		};
		
		public enum Language
		{
			KOR	=	0,
			ENG	=	1,
		};
		public enum CONNECT_STATE
		{
			NONE		=	0,
			CONNECTING	=	1,
			CONNECTED	=	2,
		}
		
		public enum DIRECTION
		{
			RANDOM			=	0,
			DIRECTION_ARROW	=	1,
		}
		
		public enum BONUS_TYPE
		{
			COIN = 0,
			CAR,
		}
		
		public enum STAGE_TYPE
		{
			TARGET = 0,	//Target Gold
			DISTANCE,	//driving distance
			ITEM,		//get green stone
			TIMEATTACK,
		}
		
		public enum STAGE_STYLE
		{
			DESK = 0,
			KITCHEN,
			GROUND,
			BEACH,
			NONE
		}
		
		public enum SCENE_TYPE
		{
			NONE		=	0,
			INTRO		=	1,
			TITLE		=	2,
			STAGE		=	3,
			MAIN		=	4,
			SHOP		=	5,
			MULTI_ROBBY	=	6,
			MULTI_PLAY	=	7,
		};
		
		/// <summary>
		/// Members after NONE are numbered implicitly in listed order. Inserting a member therefore
		/// shifts the value of every later member.
		/// </summary>
		public enum GAME_STATE
		{
			NONE	=	0,
			INTRO,
			INTRO_CARPOSITION,
			INTRO_COMPLETE,
			READY,
			PLAY,
			PAUSE,
			HOLE_END,
			END,
			END_VIEW,
			END_WATCH,
			END_DELAY,
			COMPLETE,
			RETIRE,
			RESULT,
			IN_BIRDVIEW,
			OUT_BIRDVIEW,
			BIRDVIEWING,
			BOX,
			BOX_COMPLETE,
			CHAPTER,
			CHAPTER_COMPLETE,
			
			REVIEW,
		}
		
		/// <summary>
		/// Because None is explicitly 0, each CarN member equals N. For example, Car17 is 17,
		/// matching the number in model strings such as those used by CommonCarManager.
		/// </summary>
		public enum CAR_MODEL
		{
			None = 0,
			Car1,
			Car2, Car3, Car4, Car5, Car6, Car7, Car8, Car9, Car10,
			Car11, Car12, Car13, Car14, Car15, Car16, Car17, Car18, Car19, Car20,
			Car21, Car22, Car23, Car24, Car25, Car26, Car27, Car28, Car29, Car30,
			Car31, Car32, Car33, Car34, Car35, Car36, Car37, Car38, Car39, Car40,
			Car41, Car42, Car43, Car44, Car45, Car46, Car47, Car48, Car49, Car50,
			Car51, Car52, Car53, Car54, Car55, Car56, Car57, Car58,
		};
		
		/// <summary>
		/// Values follow listed order from 0, so SCORE_100 is 0 and SCORE_RESTART is 8.
		/// </summary>
		public enum SCORE
		{
			SCORE_100 = 0,
			SCORE_80,
			SCORE_80_1,
			SCORE_80_2,
			SCORE_60,
			SCORE_20,
			SCORE_0,
			SCORE_IN,
			SCORE_RESTART,
		};
		
		public enum BOX_STATE
		{
			NONE		=	0,
			LOCK		=	1,
			READY		=	2,
			TOUCH		=	3,
			COMPLETE	=	4,
		};
		
		public enum MINIBOX_TYPE
		{
			PAY = 0,
			BONUS,
			FREE,
		};

		/// <summary>
		/// NONE is 0, so each EMOn member has the value n.
		/// </summary>
		public enum EMOTION
		{
			NONE = 0,
			EMO1,
			EMO2,
			EMO3,
			EMO4,
			EMO5,
			EMO6,
			EMO7,
			EMO8,
			EMO9,
			EMO10,
			EMO11,
			EMO12,
			EMO13,
			EMO14,
			EMO15,
			EMO16,
			EMO17,
			EMO18,
			EMO19,
			EMO20,
			EMO21,
		};

		public enum CAR_STATE
		{
			IDLE = 0,
			JUMP_UP,
			JUMPING,
			JUMP_DOWN,
		}

		public enum GAME
		{
			GAME = 0,
			PRACTICE,
			MULTI,
		}
		
		public enum Rank
		{
			NONE = 0,
			FIRST,
			SECOND,
			THIRD,
		}


		/// <summary>
		/// NONE is 0, so ACHIEVEMENT_n has the value n, up to 109.
		/// </summary>
		public enum ACHIEVEMENT 
		{
			NONE = 0,
			
			ACHIEVEMENT_01,
			
			ACHIEVEMENT_02,
			ACHIEVEMENT_03,
			ACHIEVEMENT_04,
			ACHIEVEMENT_05,
			ACHIEVEMENT_06,
			ACHIEVEMENT_07,
			ACHIEVEMENT_08,
			ACHIEVEMENT_09,
			ACHIEVEMENT_10,
			
			ACHIEVEMENT_11,
			ACHIEVEMENT_12,
			ACHIEVEMENT_13,
			ACHIEVEMENT_14,
			ACHIEVEMENT_15,
			ACHIEVEMENT_16,
			ACHIEVEMENT_17,
			ACHIEVEMENT_18,
			ACHIEVEMENT_19,
			ACHIEVEMENT_20,
			
			ACHIEVEMENT_21,
			ACHIEVEMENT_22,
			ACHIEVEMENT_23,
			ACHIEVEMENT_24,
			ACHIEVEMENT_25,
			ACHIEVEMENT_26,
			ACHIEVEMENT_27,
			ACHIEVEMENT_28,
			ACHIEVEMENT_29,
			ACHIEVEMENT_30,
			
			ACHIEVEMENT_31,
			ACHIEVEMENT_32,
			ACHIEVEMENT_33,
			ACHIEVEMENT_34,
			ACHIEVEMENT_35,
			ACHIEVEMENT_36,
			ACHIEVEMENT_37,
			ACHIEVEMENT_38,
			ACHIEVEMENT_39,
			ACHIEVEMENT_40,
			
			ACHIEVEMENT_41,
			ACHIEVEMENT_42,
			ACHIEVEMENT_43,
			ACHIEVEMENT_44,
			ACHIEVEMENT_45,
			ACHIEVEMENT_46,
			ACHIEVEMENT_47,
			ACHIEVEMENT_48,
			ACHIEVEMENT_49,
			ACHIEVEMENT_50,
			
			ACHIEVEMENT_51,
			ACHIEVEMENT_52,
			ACHIEVEMENT_53,
			ACHIEVEMENT_54,
			ACHIEVEMENT_55,
			ACHIEVEMENT_56,
			ACHIEVEMENT_57,
			ACHIEVEMENT_58,
			ACHIEVEMENT_59,
			ACHIEVEMENT_60,
			
			ACHIEVEMENT_61,
			ACHIEVEMENT_62,
			ACHIEVEMENT_63,
			ACHIEVEMENT_64,
			ACHIEVEMENT_65,
			ACHIEVEMENT_66,
			ACHIEVEMENT_67,
			ACHIEVEMENT_68,
			ACHIEVEMENT_69,
			ACHIEVEMENT_70,
			
			ACHIEVEMENT_71,
			ACHIEVEMENT_72,
			ACHIEVEMENT_73,
			ACHIEVEMENT_74,
			ACHIEVEMENT_75,
			ACHIEVEMENT_76,
			ACHIEVEMENT_77,
			ACHIEVEMENT_78,
			ACHIEVEMENT_79,
			ACHIEVEMENT_80,
			
			ACHIEVEMENT_81,
			ACHIEVEMENT_82,
			ACHIEVEMENT_83,
			ACHIEVEMENT_84,
			ACHIEVEMENT_85,
			ACHIEVEMENT_86,
			ACHIEVEMENT_87,
			ACHIEVEMENT_88,
			ACHIEVEMENT_89,
			ACHIEVEMENT_90,
			
			ACHIEVEMENT_91,
			ACHIEVEMENT_92,
			ACHIEVEMENT_93,
			ACHIEVEMENT_94,
			ACHIEVEMENT_95,
			ACHIEVEMENT_96,
			ACHIEVEMENT_97,
			ACHIEVEMENT_98,
			ACHIEVEMENT_99,
			ACHIEVEMENT_100,
			
			ACHIEVEMENT_101,
			ACHIEVEMENT_102,
			ACHIEVEMENT_103,
			ACHIEVEMENT_104,
			ACHIEVEMENT_105,
			ACHIEVEMENT_106,
			ACHIEVEMENT_107,
			ACHIEVEMENT_108,
			ACHIEVEMENT_109,
		}

		public enum LEADERBOARD
		{
			TOP_RACER = 0,

		}
		
		#endregion

	#region CONSTANT

		public const string CLOUD_NAME	= "STOP_MINICARS_CLOUD_DATA";

		public const	float			BOX_PROP	= 0.05f;
		
		public const	float			COIN_X4		= 0.2f;
		
		/// <summary>
		/// These are static fields rather than constants, so a change at run time is seen by every
		/// reader. Each stat comes as a default value with a minimum and a maximum.
		/// </summary>
		public static	int		HANDLE_DEFAULT	=	20;
		public static	int		HANDLE_MIN		=	10;
		public static	int		HANDLE_MAX		=	40;
		
		public static	float		GAS_DEFAULT	=	25;
		public static	float		GAS_MIN		=	5;
		public static	float		GAS_MAX		=	50;
		
		public static	float		SPEED_DEFAULT		=	8;
		public static	float		SPEED_MIN			=	5;
		public static	float		SPEED_MAX			=	20;
		
		public static	float		DEFENCE_DEFAULT	=	0.5f;
		public static float			DEFENCE_MIN		=	0.0f;
		public static	float		DEFENCE_MAX		=	1f;
		
		public static	float		MAGNET_DEFAULT	=	0.1f;
		public static	float		MAGNET_MIN		=	1f;
		public static	float		MAGNET_MAX		=	5f;

		public const string FACEBOOK_PAGE_URL = "http://links.example/page";
		
		/// <summary>
		/// Starts from the English address and switches only for KOR. Any other Language value gets
		/// English.
		/// </summary>
		public static string MULTI_HELP_URL
		{
			get
			{
				string	url	= "http://links.example/help-en";
				// Read on every access, so the address follows a language change without caching.
				Language	language	= CommonLanguage.Language;
				
				switch(language)
				{
				case Language.KOR:
					url	= "http://links.example/help-ko";
					break;
				}
				
				return url;
			}
		}
		#endregion

		/// <summary>
		/// Maps a scene type to a scene name string. NONE, and any value without a case, returns
		/// string.Empty.
		/// </summary>
		public static string SceneName(SCENE_TYPE st)
		{
			string	name	= string.Empty;
			
			switch(st)
			{
			case SCENE_TYPE.INTRO:
				name	= "GameIntro";
				break;
			case SCENE_TYPE.TITLE:
				name	= "GameTitle";
				break;
			case SCENE_TYPE.STAGE:
				name	= "GameStage";
				break;
			case SCENE_TYPE.MAIN:
				name	= "GameMain";
				break;
			case SCENE_TYPE.SHOP:
				name	= "GameShop";
				break;
			case SCENE_TYPE.MULTI_ROBBY:
				name	= "GameMultiRobby";
				break;
			case SCENE_TYPE.MULTI_PLAY:
				name	= "GameMultiPlay";
				break;
			}
			
			return name;
		}
	}
}
