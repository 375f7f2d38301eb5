/*
 * Drives one player car in a top-down pull-and-release game: in single play the player drags back
 * to charge the shared CommonState.Gauge, releases to launch, and FixedUpdate then burns that
 * gauge into forward speed while steering, jumps, water slides, oil skids, holes and bumps change
 * the car's motion. Score and pit trigger zones add entries to a list on enter and remove them on
 * exit, and getScore picks the best entry when the run ends. In multi play the car instead spends
 * its own multiGauge and is steered and braked through the public Set and Break methods, with
 * pointer input ignored. Init or UpdateInit must run first, because they find the child objects
 * and create the score list that the rest of the class uses. Events tell outside listeners about
 * pulls, starts, skids, holes, low gauge and the end of a run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using SelvaTec.Common;
using SelvaTec.Game.UI;
using SelvaTec.Player;

namespace SelvaTec.Game
{
	/// <summary>
	/// Per-frame input and jump animation run in Update, and all motion and gauge spending run in
	/// FixedUpdate; both return early while CommonState.IsPause is set.
	/// </summary>
	public class CarManager : MonoBehaviour
	{
		//Multi
		private bool isMultiCar = false;
		/// <summary>
		/// Fuel for multi play, drained by multiCarGauge and by bumps; while it stays above zero a
		/// multi car keeps moving.
		/// </summary>
		private float multiGauge = 0f;
		/// <summary>
		/// Set by carStart or SetRun and cleared when the gauge runs out or a brake finishes;
		/// FixedUpdate moves the car only while it is true.
		/// </summary>
		private bool isRun = false;
		/// <summary>
		/// Once set by Break, the next physics steps coast the car with falling speed instead of
		/// spending gauge.
		/// </summary>
		private bool isBreak = false;

		//Info
		[HideInInspector]
		public float MAX_SPEED		= 8f;
		[HideInInspector]
		public float HANDLING 		= 20f;
		[HideInInspector]
		public float GAS_MILEAGE	= 25f;
		[HideInInspector]
		public float DEFENSE		= 0.05f;

		/// <summary>
		/// Seconds the car stays fully enlarged between the jump's grow and shrink phases.
		/// </summary>
		private float jumpingTime = 0.25f;

		//Setting
		private GameObject carBody = null;
		private SkeletonAnimation carAni = null;

		//Bump
		private SkeletonAnimation bumpAni = null;

		private CommonData.SCORE score = CommonData.SCORE.SCORE_0;
		

		//pit
		private GameObject pitZone = null;
	
		/// <summary>
		/// Cycles 0, 1, 2 to choose which of three bump animations playBumpEffect plays next.
		/// </summary>
		private int bumpCount = 0;

		private GameObject wallChecker = null;
		private GameObject obsChecker = null;

		private bool JumpIgnoreWall = false;

		public AudioSource runSound;
		public AudioSource readySound;
		public AudioSource bumpSound;
		public AudioSource specialSound;

		/// <summary>
		/// When true, specialSound plays with the running animation and is paused, stopped or
		/// resumed alongside runSound.
		/// </summary>
		public bool IsSpecialSound	= false;

		/// <summary>
		/// While true, Slide triggers do not start a water slide.
		/// </summary>
		public bool IsWave		= false;

		private GameObject holeObj = null;

		public delegate void CarManagerDelegate();

		/// <summary>
		/// Raised on every physics step while a slide or an oil deceleration is still running, not
		/// once per hazard.
		/// </summary>
		public event CarManagerDelegate OnSkidEvent = null;
		public event CarManagerDelegate OnPullReadyEvent = null;
		public event CarManagerDelegate OnPullCancelEvent = null;
		public event CarManagerDelegate OnHoleEnterEvent = null;
		/// <summary>
		/// Raised once per run when the shared gauge falls to 2% of GaugeManager.MAX_GAUGE or less;
		/// InitCar re-arms it.
		/// </summary>
		public event CarManagerDelegate OnLastGaugeEvent = null;

		/// <summary>
		/// Jump state machine: IDLE, JUMP_UP, JUMPING, JUMP_DOWN, then back to IDLE. Only IDLE
		/// allows steering, and a new jump can only start from IDLE.
		/// </summary>
		private CommonData.CAR_STATE	carState		= CommonData.CAR_STATE.IDLE;
		private float					jumpStartTime	= 0f;


		public delegate void CarChargeDelegate();
		/// <summary>
		/// Raised after every gauge change so listeners can redraw the gauge: each single-play
		/// running step, each pull, a cancelled pull and StopCar.
		/// </summary>
		public event CarChargeDelegate OnChargeGague = null;

		//Multi play
		[HideInInspector]
		public bool DoubleGold = false;
		[HideInInspector]
		public int MultiIndex = 0;

		public string CAR_NAME_ENG = string.Empty;
		public string CAR_NAME_KOR = string.Empty;
		

		public enum CAR_TYPE
		{
		    DEFAULT = 0,
		    SPINE = 1,
		}

		public CAR_TYPE carType = CAR_TYPE.DEFAULT;

		public enum CAR_PAY
		{
		    INAPP = 0,
		    CONDITION = 1,
		}

		public CAR_PAY carPay = CAR_PAY.INAPP;

		public string CONDITION_KOR = string.Empty;
		public string CONDITION_ENG = string.Empty;

		/// <summary>
		/// Speed worked out from the gauge in this step; speedManager copies it into speed, and
		/// speed is what moves the car.
		/// </summary>
		private float	CurrentSpeed	= 0f;
		private float	speed			= 0f;
		/// <summary>
		/// Screen point where the current pull began. Vector2.zero means no pull is active, so
		/// pushMove and touch moves do nothing until a new press.
		/// </summary>
		private Vector2	pushPos			= Vector2.zero;

		private float               moveDistance    = 0f;

		private bool                useGauge        = true;

		private Vector3				initPos;
		/// <summary>
		/// Point the pull-back offset is measured from: initPos after Init or InitCar, or the pit
		/// position after RunReay.
		/// </summary>
		private Vector3				startPos;
		private Quaternion			initRotate;
		private Quaternion			initBodyRotate;

		public void InitHandling()
		{
			HANDLING = CommonData.HANDLE_DEFAULT;
		}

		/// <summary>
		/// Maps p from 0 to 1 linearly onto the handling range. With a range of 10 to 30, p = 0.5
		/// gives HANDLING = 10 + 20 * 0.5 = 20.
		/// </summary>
		public void UpdateHandling(float p)
		{
			float st = (CommonData.HANDLE_MAX - CommonData.HANDLE_MIN) * p;
			HANDLING = CommonData.HANDLE_MIN + st;
		}

		/// <summary>
		/// Inverse of UpdateHandling; with a range of 10 to 30 and HANDLING 20, it returns (20 -
		/// 10) / 20 = 0.5.
		/// </summary>
		public float GetHandlingPer()
		{
			float current = (HANDLING - CommonData.HANDLE_MIN);
			float max = (CommonData.HANDLE_MAX - CommonData.HANDLE_MIN);
			return current / max;
		}

		public void InitGasMileage()
		{
			GAS_MILEAGE = CommonData.GAS_DEFAULT;
		}

		/// <summary>
		/// Reversed mapping: a higher p gives a lower drain rate. With a range of 10 to 30 and p =
		/// 0.25, t = 20 and d = 5, so GAS_MILEAGE = 20 - 5 + 10 = 25; p = 1 gives the minimum.
		/// </summary>
		public void UpdateFuel(float p)
		{
			float t = CommonData.GAS_MAX - CommonData.GAS_MIN;
			
			float d = t * p;

			GAS_MILEAGE = t - d + CommonData.GAS_MIN;
		}

		/// <summary>
		/// Inverse of UpdateFuel; with a range of 10 to 30 and GAS_MILEAGE 25, v = 20 - 15 = 5 and
		/// the result is 0.25.
		/// </summary>
		public float GetFuelPer()
		{
			float m = CommonData.GAS_MAX - CommonData.GAS_MIN;
			float v = m - (GAS_MILEAGE - CommonData.GAS_MIN);
			return v / m;
		}

		public void InitMaxSpeed()
		{
			MAX_SPEED = CommonData.SPEED_DEFAULT;
		}

		/// <summary>
		/// Linear map of p onto the MAX_SPEED range; GetSpeedPer below reverses it.
		/// </summary>
		public void UpdateSpeed(float p)
		{
			float m = CommonData.SPEED_MAX - CommonData.SPEED_MIN;
			float sm = m * p;
			MAX_SPEED = sm + CommonData.SPEED_MIN;
		}

		public float GetSpeedPer()
		{
			float m = CommonData.SPEED_MAX - CommonData.SPEED_MIN;
			float sm = MAX_SPEED - CommonData.SPEED_MIN;

			return sm / m;
		}

		public void InitDefence()
		{
			DEFENSE = CommonData.DEFENCE_DEFAULT;
		}

		public void InitMagnetRange()
		{
			GameObject magnet = transform.FindChild("Magnet").gameObject;
			if(magnet != null)
			{
				SphereCollider c = magnet.GetComponent <SphereCollider>();
				c.radius = CommonData.MAGNET_DEFAULT;
			}
		}

		/// <summary>
		/// Sets the Magnet child's sphere radius to MAGNET_MIN plus r times the range, so r = 0
		/// gives the minimum radius and r = 1 the maximum.
		/// </summary>
		public void UpdateMagentRange(float r)
		{
			GameObject magnet = transform.FindChild("Magnet").gameObject;
			if(magnet != null)
			{
				float cst = CommonData.MAGNET_MAX - CommonData.MAGNET_MIN;
				SphereCollider c = magnet.GetComponent <SphereCollider>();
				c.radius = cst * r + CommonData.MAGNET_MIN;
			}	
		}

		public float GetMagnetValue()
		{
			float t = 0f;
			GameObject magnet = transform.FindChild("Magnet").gameObject;
			if(magnet != null)
			{
				SphereCollider c = magnet.GetComponent <SphereCollider>();
				t = c.radius;
			}
			
			return t;
		}

		public float GetMagnetPer()
		{
			float c = GetMagnetValue() - CommonData.MAGNET_MIN;
			float m = CommonData.MAGNET_MAX - CommonData.MAGNET_MIN;
			return c / m;
		}

		/// <summary>
		/// Uses the Korean name unless the current language is ENG; any other language also gets
		/// the Korean text.
		/// </summary>
		public string CarName
		{
			get
			{
				string rt = CAR_NAME_KOR;
				switch(CommonLanguage.Language)
				{
					case CommonData.Language.ENG:
						rt = CAR_NAME_ENG;
						break;
				}

				return rt;
			}
		}

		public string Condition
		{
			get
			{
				string rt = CONDITION_KOR;
				switch(CommonLanguage.Language)
				{
					case CommonData.Language.ENG:
						rt = CONDITION_ENG;
						break;
				}

				return rt;
			}
		}

		/// <summary>
		/// Finds the CarBody, ObstacleChecker and WallChecker children, creates an empty score list
		/// and stores the starting pose that InitCar and RunReay return to. It does not load the
		/// bump effect, so LoadBump must also run before the first collision or landing.
		/// </summary>
		public void Init()
		{
			scores = new List<CommonData.SCORE>();

			carBody = gameObject.transform.FindChild("CarBody").gameObject;
			obsChecker = gameObject.transform.FindChild("ObstacleChecker").gameObject;
			wallChecker = gameObject.transform.FindChild("WallChecker").gameObject;

			if(carType == CAR_TYPE.SPINE)
			{
				carAni = carBody.GetComponent <SkeletonAnimation>();
				SetAnimation(CAR_ANI.DEFAULT);
			}
			
			initPos = transform.position;
			initRotate = transform.localRotation;
			initBodyRotate = carBody.transform.localRotation;

			startPos = initPos;

			useGauge = true;

			score = CommonData.SCORE.SCORE_0;
		}

		/// <summary>
		/// Creates the shared bump effect object whose animation playBumpEffect moves and replays.
		/// </summary>
		public void LoadBump()
		{
			GameObject obj = Resources.Load<GameObject>("SpineAni/Bump/BumpEffect");
			GameObject b = Instantiate(obj);
			bumpAni = b.GetComponent <SkeletonAnimation>();
		}

		public Vector3 InitPosition
		{
			get
			{
				return initPos;
			}
		}

		public Quaternion InitRotate
		{
			get
			{
				return initRotate;
			}
		}

		public Quaternion InitBodyRotate
		{
			get
			{
				return initBodyRotate;
			}
		}

		public void SetCurrentState(Vector3 pos, Quaternion rot)
		{
			transform.position = pos;
			transform.rotation = rot;
		}

		/// <summary>
		/// Rebuilds the car state from positions supplied by the caller instead of reading the
		/// transform. Unlike Init, it also loads the bump effect.
		/// </summary>
		public void UpdateInit(Vector3 ip, Quaternion ir, Quaternion ibr)
		{
			// Runs the same setup as Init plus LoadBump, but takes the pose as arguments and
			// leaves startPos, useGauge and score unchanged.
			scores = new List<CommonData.SCORE>();

			carBody = gameObject.transform.FindChild("CarBody").gameObject;
			obsChecker = gameObject.transform.FindChild("ObstacleChecker").gameObject;
			wallChecker = gameObject.transform.FindChild("WallChecker").gameObject;

			//Bump
			GameObject obj = Resources.Load<GameObject>("SpineAni/Bump/BumpEffect");
			GameObject b = Instantiate(obj);
			bumpAni = b.GetComponent <SkeletonAnimation>();


			if(carType == CAR_TYPE.SPINE)
			{
				carAni = carBody.GetComponent <SkeletonAnimation>();
				SetAnimation(CAR_ANI.DEFAULT);
			}

			initPos = ip;
			initRotate = ir;
			initBodyRotate = ibr;
		}

		public GameObject GetPitZone()
		{
			return pitZone;
		}
		
		/// <summary>
		/// Does nothing unless the car is inside a pit zone. Otherwise it puts the car on the pit,
		/// restores the stored rotations, makes the pit the new pull origin and switches the game
		/// back to READY.
		/// </summary>
		public void RunReay()
		{
			if(pitZone != null)
			{
				CommonState.PlayState = CommonData.GAME_STATE.READY;
				transform.position = pitZone.transform.position;
				transform.localRotation = initRotate;
				carBody.transform.localRotation = initBodyRotate;

				useGauge = true;
				
				startPos = pitZone.transform.position;
			}
		}
		

		private bool isAcceleration		= false;

		private bool leftPushed = false;
		private bool rightPushed = false;

		/// <summary>
		/// Makes OnPullReadyEvent fire only once per pull; pushStart clears it and the first valid
		/// drag in pushMove sets it.
		/// </summary>
		private bool pullChecker = false;

		//slide
		private bool isSlide = false;
		private bool isSliding = false;

		private float slideRotateSpeed	= 0f;
		private float slideDelayTime = 0.2f;
		private float startSlideTime = 0f;
		private float slidePlayTime = 1f;
		private float SlideDegree = 60f;

		/// <summary>
		/// The slide turns the car body toward endSlide, which is the car's rotation when the slide
		/// began plus a turn of up to SlideDegree about z.
		/// </summary>
		private Quaternion startSlide = new Quaternion();
		private Quaternion endSlide = new Quaternion();
		private Vector3 lastBumpPos;

		//decelerate
		private float DecelerateSpeed = 10f;
		private bool isDecelerate = false;
		private bool isDecelerating = false;
		private float decelerateDelayTime = 0.3f;
		private float deceleratePlayTime = 2f;
		private float startDecelerateTime = 0f;

		/// <summary>
		/// Latch that keeps OnLastGaugeEvent from firing again in the same run.
		/// </summary>
		private bool lastGaugeChecker = false;

		/// <summary>
		/// Pointer input can start, move or end a pull only while this is true; SetControllState
		/// switches it.
		/// </summary>
		private bool isControll = false;
		
		public void ControlRotate(ControllerManager.ROTATE r, bool isSet)
		{
			switch(r)
			{
				case ControllerManager.ROTATE.LEFT:
					leftPushed = isSet;
					break;
				case ControllerManager.ROTATE.RIGHT:
					rightPushed = isSet;
					break;
			}
		}

		/// <summary>
		/// Spends multiGauge at GAS_MILEAGE per second and scales MAX_SPEED by the fraction left.
		/// Any fraction above 0.8 counts as full, so a car at 90% runs at MAX_SPEED and one at 50%
		/// runs at half of it.
		/// </summary>
		private void multiCarGauge()
		{
			multiGauge -= GAS_MILEAGE * Time.fixedDeltaTime;
			
			float p = multiGauge / GaugeManager.MAX_GAUGE;

			if(p > 0.8f)
			{
				p = 1f;
			}

			float cs = MAX_SPEED * p;

			// While an oil deceleration runs, the speed ends at a fixed 1 and OnSkidEvent fires
			// each step until deceleratePlayTime has passed.
			if(isDecelerating)
			{
				cs -= DecelerateSpeed * p;
				if(cs < 0f)
				{
					cs = 0.01f;
				}
				cs = 1f;
				if(Time.time - startDecelerateTime > deceleratePlayTime)
				{
					isDecelerate = false;
					isDecelerating = false;
				}else{
					if(OnSkidEvent != null)
					{
						OnSkidEvent();
					}
				}	
			}

			CurrentSpeed = cs;
		}

		/// <summary>
		/// Single-play version of the gauge drain: it spends the shared CommonState.Gauge, so the
		/// pull charge from pushMove and the bump losses in OnTriggerEnter all act on the same
		/// value.
		/// </summary>
		private void playCarGuage()
		{
			CommonState.Gauge -= GAS_MILEAGE * Time.fixedDeltaTime;

			float p = CommonState.Gauge / GaugeManager.MAX_GAUGE;

			// Above 80% counts as full speed; for example, at 50% of MAX_GAUGE and MAX_SPEED 8 the
			// car moves at 4.
			if(p > 0.8f)
			{
				p = 1f;
			}
			
			float cs = MAX_SPEED * p;
			
			// The check uses the fraction after the 0.8 clamp, which cannot affect this low
			// threshold.
			if(lastGaugeChecker == false)
			{
				if(p <= 0.02f)
				{
					lastGaugeChecker = true;
					
					if(OnLastGaugeEvent != null)
					{
						OnLastGaugeEvent();
					}
				}	
			}

			
			// Same deceleration handling as multi play, except that the speed ends at a fixed 2
			// while the oil effect lasts.
			if(isDecelerating)
			{
				cs -= DecelerateSpeed * p;
				if(cs < 0f)
				{
					cs = 0.01f;
				}
				cs = 2f;
				if(Time.time - startDecelerateTime > deceleratePlayTime)
				{
					isDecelerate = false;
					isDecelerating = false;
				}else{
					if(OnSkidEvent != null)
					{
						OnSkidEvent();
					}
				}	
			}
			
			CurrentSpeed = cs;
			// Engine volume follows the gauge fraction, so it stays at full volume above 80% and
			// fades out as the gauge empties.
			runSound.volume = p;
		}

		/// <summary>
		/// The speed worked out in this step is used for movement in the next step, because the
		/// translate call runs before the gauge update.
		/// </summary>
		private void speedManager()
		{
			speed = CurrentSpeed;
		}

		/// <summary>
		/// Pointer input and jump animation run every rendered frame; the jump grow and shrink are
		/// per-frame lerps, so they take less time at higher frame rates.
		/// </summary>
		private void Update()
		{
			if(CommonState.IsPause == true)
			{
				return;	
			}else{
				mouseControl();
				touchControl();

				switch(carState)
				{
					case CommonData.CAR_STATE.JUMP_UP:
						JumpUpAct();
						break;
					case CommonData.CAR_STATE.JUMPING:
						JumpingAct();
						break;
					case CommonData.CAR_STATE.JUMP_DOWN:
						JumpDownAct();
						break;
				}
			}
		}

		private void JumpStart()
		{
			if(carState == CommonData.CAR_STATE.IDLE)
			{
				obsChecker.SetActive(false);
				carState = CommonData.CAR_STATE.JUMP_UP;
			}
		}

		/// <summary>
		/// Each frame moves the body scale 10% of the way toward 2 (1 to 1.1 to 1.19 and so on);
		/// once past 1.95 it snaps to 2 and the timed JUMPING phase begins.
		/// </summary>
		private void JumpUpAct()
		{
			float jst = carBody.transform.localScale.x;
			// The obstacle checker was turned off in JumpStart, so obstacles are not detected
			// until landing turns it back on.
			float t = Mathf.Lerp(jst, 2f, 0.1f);

			if(t > 1.95f)
			{
				t = 2f;
				jumpStartTime = Time.time;
				carState = CommonData.CAR_STATE.JUMPING;
			}

			carBody.transform.localScale = new Vector3(t, t, t);
		}

		private void JumpingAct()
		{
			if((Time.time - jumpStartTime) >= jumpingTime)
			{
				carState = CommonData.CAR_STATE.JUMP_DOWN;
			}
		}

		/// <summary>
		/// Shrinks toward 1 the same way. Below 1.05 it lands: state goes back to IDLE, both
		/// checkers turn on again and the landing bounce starts.
		/// </summary>
		private void JumpDownAct()
		{
			float jst = carBody.transform.localScale.x;
			float t = Mathf.Lerp(jst, 1f, 0.1f);

			if(t < 1.05f)
			{
				t = 1f;
				carState = CommonData.CAR_STATE.IDLE;
				obsChecker.SetActive(true);
				wallChecker.SetActive(true);

				// The coroutine is started by its name, so renaming JumpDownEffect means changing
				// this string as well.
				StartCoroutine("JumpDownEffect");
			}
			
			carBody.transform.localScale = new Vector3(t, t, t);
		}

		/// <summary>
		/// Landing feedback: optional bump sound, the bump effect at the car, then a 1.1 then 1.05
		/// scale bounce in 0.1 second steps.
		/// </summary>
		private IEnumerator JumpDownEffect()
		{

			if(CommonState.EFFECTState)
			{
				bumpSound.Play();
			}
			playBumpEffect(null);
			yield return new WaitForSeconds(0.1f);
			carBody.transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);
			yield return new WaitForSeconds(0.1f);
			carBody.transform.localScale = new Vector3(1f, 1f, 1f);
			yield return new WaitForSeconds(0.1f);
			carBody.transform.localScale = new Vector3(1.05f, 1.05f, 1.05f);
			yield return new WaitForSeconds(0.1f);
			carBody.transform.localScale = new Vector3(1f, 1f, 1f);
		}

		/// <summary>
		/// Runs on physics steps. Multi play reads only this car's own flags and multiGauge, while
		/// single play is driven by the shared CommonState.PlayState.
		/// </summary>
		private void FixedUpdate()
		{
			if(CommonState.IsPause == true)
			{
				return;	
			}else{
				if(isMultiCar)
				{
					if(isRun)
					{
						if(multiGauge > 0f)
						{
							// Braking coasts on CurrentSpeed, taking 0.1 off each step; when it
							// reaches zero or below, the gauge is emptied and the run ends.
							if(isBreak == true)
							{
								transform.Translate(new Vector3 (0f, CurrentSpeed * Time.fixedDeltaTime, 0f)); 
							
								if(CurrentSpeed > 0f)
								{
									CurrentSpeed -= 0.1f;
								}else{
									multiGauge = 0f;
									isRun = false;
									isBreak = false;
									SetAnimation(CAR_ANI.DEFAULT);
								}
							}else{
								transform.Translate(new Vector3 (0f, speed * Time.fixedDeltaTime, 0f));
							
								// Turn rate is speed times HANDLING in degrees per second, so
								// speed 4 with HANDLING 20 turns 80 degrees per second, and a
								// stopped car cannot turn.
								if(leftPushed == true)
								{
									transform.Rotate(Vector3.forward * (speed * HANDLING * Time.fixedDeltaTime));
								}
								else if(rightPushed == true)
								{
									transform.Rotate(Vector3.forward * ((speed * -HANDLING) * Time.fixedDeltaTime));
								}
								
								multiCarGauge();
								speedManager();
							}
						}else{
							isRun = false;
						}
					}
				}else{
					switch(CommonState.PlayState)
					{
						case CommonData.GAME_STATE.READY:
							break;
						case CommonData.GAME_STATE.PAUSE:
							break;
						case CommonData.GAME_STATE.PLAY:
							// A run goes on while the shared gauge is above zero; when it runs
							// out, the else branch below moves the game to END.
							if(isRun)
							{
								if(CommonState.Gauge > 0f)
								{
									if(isBreak == true)
									{
										transform.Translate(new Vector3 (0f, speed * Time.fixedDeltaTime, 0f)); 
									
										if(speed > 0f)
										{
											speed -= 0.1f;
										}else{
											isRun = false;
											isBreak = false;
											CommonState.Gauge = 0f;
											SetAnimation(CAR_ANI.DEFAULT);
										}
									}else{
										// During any jump phase the car moves at a fixed 10
										// whatever the gauge gives.
										if(carState != CommonData.CAR_STATE.IDLE)
										{
											speed = 10f;
										}
										transform.Translate(new Vector3 (0f, speed * Time.fixedDeltaTime, 0f));

										// Steering comes from the arrow keys or the on-screen
										// buttons, and only while idle on the ground. During a
										// slide, steering input is ignored and the body is turned
										// toward endSlide instead.
										if(isSliding == false)
										{
											if((Input.GetKey(KeyCode.LeftArrow) || leftPushed == true) &&
												carState == CommonData.CAR_STATE.IDLE)
											{
												transform.Rotate(Vector3.forward * (speed * HANDLING * Time.fixedDeltaTime));
											}
											else if((Input.GetKey(KeyCode.RightArrow) || rightPushed == true) &&
												carState == CommonData.CAR_STATE.IDLE)
											{
												transform.Rotate(Vector3.forward * ((speed * -HANDLING) * Time.fixedDeltaTime));
											}
										}else{
											// slideRotateSpeed is 0.01 to 0.05 per second, so the
											// slerp moves only a small fraction toward the target
											// on each step.
											carBody.transform.rotation = Quaternion.Slerp(carBody.transform.rotation, endSlide, slideRotateSpeed * Time.fixedDeltaTime);
										
											if(Time.time - startSlideTime > slidePlayTime)
											{
												slideExit();
											}else{
												if(OnSkidEvent != null)
												{
													OnSkidEvent();
												}
											}	
										}
				
										// The gauge is spent after moving, so this step's speed
										// only takes effect on the next physics step.
										playCarGuage();
										speedManager();

										if(OnChargeGague != null)
										{
											OnChargeGague();
										}
									}
								}else{
									// The gauge has run out: going to END starts the completion
									// sequence on the next physics step.
									if(carType == CAR_TYPE.SPINE)
									{
										SetAnimation(CAR_ANI.DEFAULT);
									}
									isRun = false;
									CommonState.PlayState = CommonData.GAME_STATE.END;
								
								}
							}
							break;
						// Falling into a hole: each step moves the car 5% of the way toward the
						// hole, raises the raw rotation z value and shrinks the scale by 0.01.
						// From InitCar's scale of 0.65 that takes 65 steps before the state
						// becomes END.
						case CommonData.GAME_STATE.HOLE_END:
							float rt = transform.rotation.z;
							rt += 0.05f;
							transform.rotation = new Quaternion(transform.rotation.x, transform.rotation.y, rt, transform.rotation.w);
							
							Vector3 to = new Vector3(holeObj.transform.position.x, holeObj.transform.position.y, 0f);
							Vector3 from = new Vector3(transform.position.x, transform.position.y, 0f);
							Vector3 v = Vector3.Lerp(from, to, 0.05f);
							
							transform.position = new Vector3(v.x, v.y, transform.position.z);
							
							//Scale
							float x = transform.localScale.x;
							x -= 0.01f;
							if(x <= 0f)
							{
								x = 0f;
								CommonState.PlayState = CommonData.GAME_STATE.END;
							}
							transform.localScale = new Vector3(x, x, x);
							break;
						// END is changed to END_WATCH at once, so the completion coroutine starts
						// exactly once.
						case CommonData.GAME_STATE.END:
							CommonState.PlayState = CommonData.GAME_STATE.END_WATCH;
							StartCoroutine(CarMoveComplete(true));
							break;
					}
				}
			}
		}

		/// <summary>
		/// Pauses only sounds that are playing; physics and input stop by themselves through the
		/// CommonState.IsPause checks.
		/// </summary>
		public void Pause()
		{
			if(runSound.isPlaying == true)
			{
				runSound.Pause();
			}

			if(IsSpecialSound == true)
			{
				if(specialSound.isPlaying == true)
				{
					specialSound.Pause();
				}
			}
		}

		public void UnPause()
		{
			runSound.UnPause();
			if(IsSpecialSound == true)
			{
				specialSound.UnPause();
			}
		}

		/// <summary>
		/// Score and pit zones the car is inside right now; each entry is added on trigger enter
		/// and removed on exit, so the list never holds duplicates.
		/// </summary>
		private List<CommonData.SCORE> scores;

		public delegate void CarManagerCompleteDelegate(bool moveToTarget, CommonData.SCORE score);
		public event CarManagerCompleteDelegate OnPlayCompleteEvent = null;
		public event CarActionDelegate OnCarStartEvent = null;
		public event CarActionDelegate OnCarEndEvent = null;

		public delegate void CarActionDelegate();

		
		/// <summary>
		/// Waits half a second, then reports the score from the zones the car rests in at that
		/// moment.
		/// </summary>
		private IEnumerator CarMoveComplete(bool moveToTarget)
		{
			yield return new WaitForSeconds(0.5f);

			if(OnPlayCompleteEvent != null)
			{
				OnPlayCompleteEvent(moveToTarget, getScore());
			}
		}

		/// <summary>
		/// Picks the best zone in a fixed order. SCORE_80_1 and SCORE_80_2 both report as SCORE_80,
		/// and a car inside both Score80 and Score100 gets SCORE_100. With no entries, or after
		/// TimeOver clears them, it returns SCORE_0. scores is null until Init or UpdateInit runs.
		/// </summary>
		public CommonData.SCORE getScore()
		{
			CommonData.SCORE sc = CommonData.SCORE.SCORE_0;

			if(scores.Contains(CommonData.SCORE.SCORE_100))
			{
				sc = CommonData.SCORE.SCORE_100;
			}else if(scores.Contains(CommonData.SCORE.SCORE_80))
			{
				sc = CommonData.SCORE.SCORE_80;
			}else if(scores.Contains(CommonData.SCORE.SCORE_80_1))
			{
				sc = CommonData.SCORE.SCORE_80;
			}else if(scores.Contains(CommonData.SCORE.SCORE_80_2))
			{
				sc = CommonData.SCORE.SCORE_80;
			}else if(scores.Contains(CommonData.SCORE.SCORE_60))
			{
				sc = CommonData.SCORE.SCORE_60;
			}else if(scores.Contains(CommonData.SCORE.SCORE_20))
			{
				sc = CommonData.SCORE.SCORE_20;
			}else if(scores.Contains(CommonData.SCORE.SCORE_IN))
			{
				sc = CommonData.SCORE.SCORE_IN;
			}else if(scores.Contains(CommonData.SCORE.SCORE_RESTART))
			{
				sc = CommonData.SCORE.SCORE_RESTART;
            }

			return sc;
		}

		/// <summary>
		/// Mouse input goes through the same pull handlers as touch; multi-player cars ignore
		/// pointer input.
		/// </summary>
		private void mouseControl()
		{
			if(isMultiCar == false)
			{
				if(Input.GetMouseButtonDown(0))
				{
					pushStart(Input.mousePosition);
				}
				else if(Input.GetMouseButtonUp(0))
				{
					pushEnd(Input.mousePosition);
				}
				if(Input.GetMouseButton(0))
				{
					pushMove(Input.mousePosition);
				}
			}
			
		}

		private void touchControl()
		{
			if(isMultiCar == false)
			{				
				if(Input.touchCount > 0)
				{
					if(Input.touches[0].phase == TouchPhase.Began)
					{
						pushStart(Input.touches[0].position);
					}
					else if(Input.touches[0].phase == TouchPhase.Moved)
					{
						// A drag counts only after a press that pushStart accepted, because that
						// press is what sets pushPos.
						if(pushPos != Vector2.zero)
						{
							pushMove(Input.touches[0].position);
						}
					}else if(Input.touches[0].phase == TouchPhase.Ended)
					{
						pushEnd(Input.touches[0].position);
					}		
				}
			}

		}

		/// <summary>
		/// A press records the pull origin only in READY before the car has launched; otherwise it
		/// just resets the pull-ready latch.
		/// </summary>
		private void pushStart(Vector2 p)
		{
			if(isControll == true)
			{
				pullChecker = false;
				if(CommonState.PlayState == CommonData.GAME_STATE.READY && isRun == false)
				{
					useGauge = false;
					moveDistance = 0f;
					pushPos = p;
				}
			}

		}
		

		/// <summary>
		/// Pulling means dragging downward on screen. Only the world-space vertical distance
		/// counts, so sideways drags add nothing.
		/// </summary>
		private void pushMove(Vector2 p)
		{
			if((isControll == true) && (CommonState.PlayState == CommonData.GAME_STATE.READY && 
				isRun == false && pushPos != Vector2.zero))
			{
				Vector3 v1 = Camera.main.ScreenToWorldPoint(pushPos);
				Vector3 v2 = Camera.main.ScreenToWorldPoint(p);
				Vector3 v3 = new Vector3(0f, v1.y, 0f);
				Vector3 v4 = new Vector3(0f, v2.y, 0f);
				// If the pointer has not moved, the magnitude is zero and dividing by it gives
				// NaN, so the check below fails and nothing changes.
				Vector3 v5 = v3 - v4;
				float m = v5.magnitude;
				Vector3 vf = v5 / m;

				// A positive y means the current point is below the press point, which is a pull
				// backward.
				if(vf.y > 0f)
				{
					float preRate = CommonState.Gauge / GaugeManager.MAX_GAUGE;
					StartCoroutine(readyPlayDelay());
					// The gauge is set, not added to: dragging 2 world units gives a gauge of 100
					// and moves the car 0.2 units behind startPos.
					CommonState.Gauge = m * 50f;
					
					drawGauge();

					transform.position = new Vector3(startPos.x, startPos.y - (m * 0.1f), 0f);
					if(pullChecker == false)
					{
						pullChecker = true;

						//Call Event
						if(OnPullReadyEvent != null)
						{
							OnPullReadyEvent();
						}
					}
				}
			}
		}

		private IEnumerator readyPlayDelay()
		{
			if(CommonState.EFFECTState)
			{
				readySound.Play();
			}
			yield return new WaitForSeconds(0.1f);
		}

		/// <summary>
		/// On release in READY, a gauge of at least 10% of MAX_GAUGE launches the car; anything
		/// less cancels the pull, empties the gauge and raises OnPullCancelEvent.
		/// </summary>
		private void pushEnd(Vector2 p)
		{
			if((isControll == true) && (CommonState.PlayState == CommonData.GAME_STATE.READY))
			{
				float g = CommonState.Gauge / GaugeManager.MAX_GAUGE;
				if(g >= 0.1f)
				{
					readySound.Stop();
					carStart();
				}else{
					pushPos = Vector2.zero;

					CommonState.Gauge = 0f;
					drawGauge();

					pullChecker = false;
					
					//Call Event
					if(OnPullCancelEvent != null)
					{
						OnPullCancelEvent();
					}
				}
				
				// Cleared on both paths so that a later touch move cannot continue a finished
				// pull.
				pushPos = Vector2.zero;

			}
			
		}

		private IEnumerator carStartDelay()
		{
			yield return new WaitForSeconds(0.1f);
			carStart();
		}

		private void carStart()
		{
			if(carType == CAR_TYPE.SPINE)
			{
				SetAnimation(CAR_ANI.RUNNING);
			}

			useGauge = true;
			isRun = true;
			isAcceleration = true;

			if(CommonState.EFFECTState)
			{
				runSound.Play();
			}

			CommonState.PlayState = CommonData.GAME_STATE.PLAY;

			//Call Event
			if(OnCarStartEvent != null)
			{
				OnCarStartEvent();
			}
		}
		
		private void drawGauge()
		{
			if(OnChargeGague != null)
			{
				OnChargeGague();
			}
		}

		/// <summary>
		/// Full reset for a new attempt: stored pose, fixed 0.65 scale, zero rotation on both car
		/// and body, no pit, stopped Rigidbody, re-armed latches, then StopCar. The score list is
		/// not cleared here.
		/// </summary>
		public void InitCar()
		{
			Debug.Log("초기화..");
			if(carType == CAR_TYPE.SPINE)
			{
				carAni.timeScale = 1f;
				SetAnimation(CAR_ANI.DEFAULT);
			}
			lastGaugeChecker = false;
			pullChecker = false;

			startPos = initPos;

			transform.position = initPos;
			transform.localRotation = Quaternion.Euler(Vector3.zero);
			float s = 0.65f;
			transform.localScale = new Vector3(s, s, s);
			carBody.transform.localRotation = Quaternion.Euler(Vector3.zero);

			pitZone = null;

			Rigidbody rig = gameObject.GetComponent <Rigidbody>();
			
			rig.velocity = Vector3.zero;
			rig.angularVelocity = Vector3.zero;
			
			StopCar();
		}

		/// <summary>
		/// Stops motion, input and sounds and empties the shared gauge, then raises OnChargeGague
		/// so the gauge display shows zero.
		/// </summary>
		public void StopCar()
		{
			if(carType == CAR_TYPE.SPINE)
			{
				SetAnimation(CAR_ANI.DEFAULT);
			}
			isRun = false;
			CommonState.Gauge = 0f;
			CurrentSpeed = 0f;
			speed = 0f;
			leftPushed = false;
			rightPushed = false;
			isSlide = false;
			runSound.Stop();
			readySound.Stop();
			drawGauge();
		}

		/// <summary>
		/// isDecelerate blocks further oil triggers until the gauge update clears it at the end of
		/// deceleratePlayTime.
		/// </summary>
		private void decelerateEnter(Obstacle.Oil o)
		{
			isDecelerate = true;
			StartCoroutine(decelerateDelay(o));
		}

		private IEnumerator decelerateDelay(Obstacle.Oil o)
		{
			o.PlayEffect();
			startDecelerateTime = Time.time;
			isDecelerating = true;
			yield return new WaitForSeconds(decelerateDelayTime);
		

		}

		private void slideEnter(Obstacle.Water w)
		{
			isSlide = true;
			StartCoroutine(slideDelay(w));
		}

		/// <summary>
		/// After a 0.2 second delay the buttons are released and the slide target is chosen: RANDOM
		/// gives plus or minus SlideDegree (60) with even odds, DIRECTION_ARROW always gives plus
		/// 60, and any other direction gives no turn.
		/// </summary>
		private IEnumerator slideDelay(Obstacle.Water w)
		{
			yield return new WaitForSeconds(slideDelayTime);

			leftPushed = false;
			rightPushed = false;
			float sd = 0f;
			if(w == null || w.Direction == CommonData.DIRECTION.RANDOM)
			{
				int div = UnityEngine.Random.Range(0, 100);
				sd = (div < 50) ? SlideDegree : -SlideDegree;
			}else if(w.Direction == CommonData.DIRECTION.DIRECTION_ARROW)
			{
				sd = SlideDegree;
			}

			startSlide = this.transform.localRotation;
			// Multiplying on the right adds the z turn in the car's local frame on top of its
			// rotation when the slide began.
			endSlide = startSlide * Quaternion.Euler(0f, 0f, sd);
			w.PlayEffect();
			slideRotateSpeed = UnityEngine.Random.Range(0.01f, 0.05f);
			slidePlayTime = UnityEngine.Random.Range(0.3f, 0.8f);
			startSlideTime = Time.time;
			isSliding = true;
		}

		/// <summary>
		/// Moves the body's final world rotation onto the car itself and zeroes the body, so the
		/// car keeps driving in the direction it slid to.
		/// </summary>
		private void slideExit()
		{
			isSlide = false;
			isSliding = false;
			this.transform.localRotation = carBody.transform.rotation;
			carBody.transform.rotation = new Quaternion();
		}

		/// <summary>
		/// Stops all engine sounds and switches to HOLE_END; FixedUpdate then pulls the car into
		/// holeObj and shrinks it.
		/// </summary>
		private void holeEnter(GameObject ho)
		{
			if(OnHoleEnterEvent != null)
			{
				OnHoleEnterEvent();
			}

			PlayerDataManager.Instance.AddHoleCount();

			runSound.Stop();
			readySound.Stop();

			if(IsSpecialSound == true)
			{
				specialSound.Stop();
			}

			holeObj = ho;
			
			CommonState.PlayState = CommonData.GAME_STATE.HOLE_END;
		}

		/// <summary>
		/// Dispatches on the collider tag. Score and pit zones feed the score list, hazards start
		/// jumps, slides, deceleration or holes, a StopZone sets the gauge, and any tag not listed
		/// counts as a bump.
		/// </summary>
		private void OnTriggerEnter(Collider col)
		{
			if(col.CompareTag("Score") == true)
			{
				if(isMultiCar == false)
				{
					onScoreCheck(col.gameObject, true);
				}
			}
			else if(col.CompareTag("Pit") == true)
			{
				onPitCheck(col.gameObject, true);
			}
			else if(col.CompareTag("Coin") == true)
			{
				return;
			}
			else if(col.CompareTag("Jump") == true)
			{
				// Jumps also work in multi play, though JumpStart ignores them unless the car is
				// idle.
				JumpStart();
				EffectSoundManager.Instance.PlayJump();
				PlayerDataManager.Instance.AddJumpCount();
			}
			else if(col.CompareTag("TIRE") == true)
			{
				
			}
			else if(col.CompareTag("Slide") == true)
			{
				if(isMultiCar == false && IsWave == false )
				{
					if(isSlide == false)
					{
						Obstacle.Water water = col.gameObject.transform.parent.gameObject.GetComponent <Obstacle.Water>();
						if(water != null)
						{
							PlayerDataManager.Instance.AddWaterCount();
							slideEnter(water);
						}
					}	
				}
			}
			else if(col.CompareTag("Decelerate") == true)
			{
				if(isMultiCar == false)
				{
					if(isDecelerate == false)
					{
						Obstacle.Oil oil = col.gameObject.transform.parent.gameObject.GetComponent <Obstacle.Oil>();
						decelerateEnter(oil);
	
						PlayerDataManager.Instance.AddOilCount();
					}	
				}
			}
			else if(col.CompareTag("Hole") == true)
			{
				if(isMultiCar == false)
				{
					holeEnter(col.gameObject);
				}
			}
			else if(col.CompareTag("StopZone") == true)
			{
				if(isMultiCar == false)
				{
					// Puts the shared gauge at a fixed 50 instead of reducing it.
					CommonState.Gauge = 50f;
				}
				return;
			}
			else if(col.CompareTag("Sensor") == true)
			{
				return;
			}
			else
			{
				// Any contact with another tag counts as a bump, except while falling into a hole.
				if(CommonState.PlayState != CommonData.GAME_STATE.HOLE_END)
				{
					if(isMultiCar == false)
					{
						if(CommonState.EFFECTState)
						{
							bumpSound.Play();
						}
	
						// The bump takes 5% of the gauge reduced by DEFENSE: with DEFENSE at its
						// initial 0.05 and a gauge of 100, loss is 5, then 0.25 - 5 = -4.75,
						// leaving 95.25.
						float loss = CommonState.Gauge * 0.05f;
						loss = loss * DEFENSE - loss;
						CommonState.Gauge += loss;
	
						lastBumpPos = col.gameObject.transform.position;
						playBumpEffect(col.gameObject);
					}else{
						float loss = multiGauge * 0.05f;
						loss = loss * DEFENSE - loss;
						multiGauge += loss;
					}
				}
			}

						

		}

		/// <summary>
		/// Plays the next of three bump animations in turn. With an obstacle, the effect sits 30%
		/// of the way from the car to it in the z = 0 plane; without one (on landing), it sits at
		/// the car at z 0.3.
		/// </summary>
		private void playBumpEffect(GameObject obj)
		{
			string ac = string.Empty;
			switch(bumpCount)
			{
				case 0:
					ac = "bump_ani_1";
					break;
				case 1:
					ac = "bump_ani_2";
					break;
				case 2:
					ac = "bump_ani_3";
					break;
			}

			if(obj != null)
			{
				Vector3 carPos = new Vector3(transform.position.x, transform.position.y, 0f);
				Vector3 obstaclePos = new Vector3(obj.transform.position.x, obj.transform.position.y, 0f);
				Vector3 mp = Vector3.Lerp(carPos, obstaclePos, 0.3f);

				bumpAni.gameObject.transform.position = mp;
			}else{
				bumpAni.gameObject.transform.position = new Vector3(this.transform.position.x, this.transform.position.y, 0.3f);
			}

			// After bumpCount 2 plays bump_ani_3, the count wraps back to 0.
			bumpAni.state.SetAnimation(0, ac, false);
			bumpCount++;
			if(bumpCount == 3)
			{
				bumpCount = 0;
			}

		}

		
		/// <summary>
		/// Only score and pit zones need exit handling, so that the score list matches the zones
		/// the car still overlaps.
		/// </summary>
		private void OnTriggerExit(Collider col)
		{
			if(isMultiCar == false)
			{
				if(col.CompareTag("Score") == true)
				{
					onScoreCheck(col.gameObject, false);
				}
				else if(col.CompareTag("Pit") == true)
				{
					onPitCheck(col.gameObject, false);
				}
				else if(col.CompareTag("Coin") == true)
				{
					return;
				}
				else if(col.CompareTag("TIRE") == true)
				{
					
				}
				else if(col.CompareTag("Slide") == true)
				{
					return;
				}
				else if(col.CompareTag("Decelerate") == true)
				{
					return;
				}
				else if(col.CompareTag("Hole") == true)
				{
					return;
				}
				else if(col.CompareTag("Sensor") == true)
				{
					return;
				}
			}

			

		}

		/// <summary>
		/// Only one pit is tracked at a time: entering a second pit while SCORE_RESTART is present
		/// keeps the first as pitZone, and leaving any pit clears both.
		/// </summary>
		private void onPitCheck(GameObject obj, bool isEnter)
		{
			if(isEnter == true)
			{
				if(scores.Contains(CommonData.SCORE.SCORE_RESTART) == false)
				{
					scores.Add(CommonData.SCORE.SCORE_RESTART);
					pitZone = obj;
				}
			}else{
				if(scores.Contains(CommonData.SCORE.SCORE_RESTART) == true)
				{
					scores.Remove(CommonData.SCORE.SCORE_RESTART);
					pitZone = null;
				}
			}
		}

		/// <summary>
		/// Chooses the score entry by the zone object's exact name; a Score-tagged object with any
		/// other name changes nothing.
		/// </summary>
		private void onScoreCheck(GameObject obj, bool isEnter)
		{
			string cn = obj.name;
			if(cn.Equals("Score100"))
			{
				if(isEnter == true)
				{
					if(scores.Contains(CommonData.SCORE.SCORE_100) == false)
					{
						scores.Add(CommonData.SCORE.SCORE_100);	
					}
				}else{
					if(scores.Contains(CommonData.SCORE.SCORE_100) == true)
					{
						scores.Remove(CommonData.SCORE.SCORE_100);	
					}
				} 
			}
			else if(cn.Equals("Score80"))
			{
				if(isEnter == true)
				{
					if(scores.Contains(CommonData.SCORE.SCORE_80) == false)
					{
						scores.Add(CommonData.SCORE.SCORE_80);	
					}
				}else{
					if(scores.Contains(CommonData.SCORE.SCORE_80) == true)
					{
						scores.Remove(CommonData.SCORE.SCORE_80);	
					}
				}
			}
			else if(cn.Equals("Score80_1"))
			{
				if(isEnter == true)
				{
					if(scores.Contains(CommonData.SCORE.SCORE_80_1) == false)
					{
						scores.Add(CommonData.SCORE.SCORE_80_1);	
					}
				}else{
					if(scores.Contains(CommonData.SCORE.SCORE_80_1) == true)
					{
						scores.Remove(CommonData.SCORE.SCORE_80_1);	
					}
				}
			}
			else if(cn.Equals("Score80_2"))
			{
				if(isEnter == true)
				{
					if(scores.Contains(CommonData.SCORE.SCORE_80_2) == false)
					{
						scores.Add(CommonData.SCORE.SCORE_80_2);	
					}
				}else{
					if(scores.Contains(CommonData.SCORE.SCORE_80_2) == true)
					{
						scores.Remove(CommonData.SCORE.SCORE_80_2);	
					}
				}
			}
			else if(cn.Equals("Score60"))
			{
				if(isEnter == true)
				{
					if(scores.Contains(CommonData.SCORE.SCORE_60) == false)
					{
						scores.Add(CommonData.SCORE.SCORE_60);	
					}
				}else{
					if(scores.Contains(CommonData.SCORE.SCORE_60) == true)
					{
						scores.Remove(CommonData.SCORE.SCORE_60);	
					}
				}
			}
			else if(cn.Equals("Score20"))
			{
				if(isEnter == true)
				{
					if(scores.Contains(CommonData.SCORE.SCORE_20) == false)
					{
						scores.Add(CommonData.SCORE.SCORE_20);	
					}
				}else{
					if(scores.Contains(CommonData.SCORE.SCORE_20) == true)
					{
						scores.Remove(CommonData.SCORE.SCORE_20);	
					}
				}
			}
			else if(cn.Equals("HitArea"))
			{
				if(isEnter)
				{
					if(scores.Contains(CommonData.SCORE.SCORE_IN) == false)
					{
						scores.Add(CommonData.SCORE.SCORE_IN);	
					}
				}else{
					if(scores.Contains(CommonData.SCORE.SCORE_IN) == true)
					{
						scores.Remove(CommonData.SCORE.SCORE_IN);	
					}
				}
			}
		}


		//Multi
		public void SetMultiPlayer(bool isMulti)
		{
			// Changes the Magnet child's tag to Ghost for multi-player cars, so that objects
			// looking for the normal tag do not react to it.
			isMultiCar = isMulti;

			if(isMultiCar)
			{
				GameObject m = transform.FindChild("Magnet").gameObject;
				m.tag = "Ghost";	
			}
		}

		public void Running()
		{
			if(carType == CAR_TYPE.SPINE)
			{
				SetAnimation(CAR_ANI.RUNNING);
			}
		}

		public void Stop()
		{
			if(carType == CAR_TYPE.SPINE)
			{
				SetAnimation(CAR_ANI.DEFAULT);
			}
			
		}

		/// <summary>
		/// Sets the fuel for a multi-player run; the car only moves while this is above zero and
		/// isRun is set.
		/// </summary>
		public void SetGauge(float g)
		{
			multiGauge = g;
		}

		public void SetPosition(float x, float y)
		{
			gameObject.transform.localPosition = new Vector3(x, y, gameObject.transform.localPosition.z);
		}

		public void SetRun()
		{
			isBreak = false;
			isRun = true;
		}

		public void SetLeft(bool isOn)
		{
			leftPushed = isOn;
		}

		public void SetRight(bool isOn)
		{
			rightPushed = isOn;
		}

		/// <summary>
		/// Starts the coasting stop handled in FixedUpdate. The engine sound is stopped here, and
		/// the default animation stops any special sound.
		/// </summary>
		public void Break()
		{
			isBreak = true;
			SetAnimation(CAR_ANI.DEFAULT);

			if(runSound.isPlaying)
			{
				runSound.Stop();
			}
		}

		public enum CAR_ANI
		{
			DEFAULT = 0,
			RUNNING = 1
		}

		/// <summary>
		/// Does nothing for non-Spine cars. Setting the default pose stops specialSound, and the
		/// looping running animation starts it when effects are on.
		/// </summary>
		public void SetAnimation(CAR_ANI ani)
		{
			if(carType == CAR_TYPE.SPINE)
			{
				switch(ani)
				{
					case CAR_ANI.DEFAULT:
						carAni.state.SetAnimation(0, "default", false);
						if(IsSpecialSound == true)
						{
							specialSound.Stop();
						}
						break;
					case CAR_ANI.RUNNING:
						carAni.state.SetAnimation(0, "running", true);
						if(IsSpecialSound == true && CommonState.EFFECTState)
						{
							specialSound.Play();
						}
						break;
				}
			}
			
		}

		/// <summary>
		/// Tints the Spine skeleton black for a shadow or back to white; cars without a Spine
		/// animation are left as they are.
		/// </summary>
		public void SetShadow(bool isShadow)
		{
			if(carAni != null)
			{
				carAni.skeleton.SetColor(isShadow ? Color.black : Color.white);
			}
		}

		/// <summary>
		/// Ends a run by time: it empties the shared gauge, so the next physics step moves to END,
		/// and clears the score list, so getScore then returns SCORE_0.
		/// </summary>
		public void TimeOver()
		{
			CommonState.Gauge = 0f;
			
			if(runSound.isPlaying)
			{
				runSound.Stop();
			}

			scores.Clear();
		}

		/// <summary>
		/// Returns the stored score field, which the shown methods set only in Init; the zone-based
		/// result comes from getScore.
		/// </summary>
		public CommonData.SCORE Score
		{
			get
			{
				return score;
			}
		}

		/// <summary>
		/// Turns pointer control of the pull on or off; steering buttons and multi-player setters
		/// do not depend on it.
		/// </summary>
		public void SetControllState(bool isCan)
		{
			isControll = isCan;
		}

		public void Show()
		{
			gameObject.SetActive(true);
		}

		public void Hide()
		{
			gameObject.SetActive(false);
		}

	}
}
