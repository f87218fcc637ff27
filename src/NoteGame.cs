/*
 * Runs the play screen of a key-lane rhythm game. Awake reads the user's mode, auto-play, effect
 * and item settings. Start then builds lanes, touch particles, fever gauges and judgement sprites
 * from skin prefabs, and SetStartInfo either waits for a multiplayer opponent, shows a tutorial,
 * or begins the ready countdown. When the countdown ends, SetReadyStatus(false) hands this object
 * to the note controller through PlayNote. Update polls Escape, the opponent wait, the countdown,
 * touch input, the time bar and the judgement timeout. The callbacks ChangedKey, OnJudgement,
 * OnScore, OnLife, OnFever and OnEndGame redraw the UI. Release drops the cached scene references
 * once play ends.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class NoteGame : MonoBehaviour , TouchControllerDelegate, JudgementDelegate
{
	/// <summary>
	/// Seconds a judgement sprite stays up after the most recent OnJudgement before Update hides
	/// it, together with the combo number.
	/// </summary>
	private const float delayTimeJudgement							= 0.800f;
	/// <summary>
	/// Light sprites per side in a non-base fever gauge; OnFever also multiplies the fill ratio by
	/// it to get how many lights to colour.
	/// </summary>
	private const int FEVER_LIGHT_NUM 								= 16;
	private const int FEVER_GAUGE_NUM 								= 5;
	/// <summary>
	/// Seconds the ready countdown runs before Update calls SetReadyStatus(false), which starts or
	/// resumes the notes.
	/// </summary>
	private const float READY_DELAY_TIME 							= 3.0f;
	private const int _multiWaitCount 								= 3;

	public GameObject 							objNoteLine;
	
	/// <summary>
	/// Overwritten by SetStartInfo with the current music's BPM and passed on to PlayNote.
	/// </summary>
	public float								musicBPM;
	/// <summary>
	/// Read from the user's game speed setting in Start and passed to PlayNote.
	/// </summary>
	public int									playSpeed;
	public MultiLosePopup			            _multiLosePopup;

	public NoteController						_noteController;
	public tk2dSprite						    musicSprite;																			//곡명 Sprite

	private Dictionary<int, string> 			dicAudioName;
	private Dictionary<int, AudioClip> 			dicAudio;
	
	private TouchAction 						touchAction;
	/// <summary>
	/// Time.time of the latest judgement; 0 means no judgement is waiting to be hidden.
	/// </summary>
	private float 								startTimeJudgement;

	/// <summary>
	/// Per-track flags; with auto-play on, Awake sets every entry true, and UserInfo.game_autoTrack
	/// is given this same array reference.
	/// </summary>
	public bool[]		                        autoTrack;

	public FailPopup failPopup;
	public ImageNumber comboNumber;
	public Animation comboAnimation;
	public ComboView comboView;
	
	public GameObject lifeGaugeObj;			
	public GameObject stopBT;					

	public ImageNumber scoreNumber;
	
	public GameObject pausePopup;
	
	public GameObject warningAlarm;
	
	public tk2dSlicedSprite lifeSprite;
	public TextMesh lifeText;
	
	public GameObject lifeMask;
	public GameObject timeMask;
	
	public GameObject[] feverAnimations;
	public tk2dSprite feverSprite;

	public tk2dSprite[] noteSprites;

	public GameObject multiObj;				//멀티플레이 UI
	public TextMesh[] multiScoreText;
	public TextMesh[] multiRankText;
	public tk2dSprite[] multiFalgSprite;
	public tk2dSprite[] multiTiersSprite; 	//멀티 티어 이미지

	public GameObject tutorial;				//튜토리얼용 개체
	
	public GameObject consumable_item;				//나열이 길면 안되서 해놓음
	public GameObject consumable_life;				//소비 아이템 유무를 알려주는 UI
	public GameObject consumable_perfect;				//소비 아이템 유무를 알려주는 UI
	
	public TextMesh loding_text;			//멀티상대를 기다릴때 표시하는 메세지

	private tk2dSprite[] button;
	private GameObject[] keyLine;
	private GameObject[] touchEffect;
	private GameObject[] touchLine;
	private GameObject[] feverEffect;
	private tk2dSprite[] feverLeft;
	private tk2dSprite[] feverRight;
	private tk2dSlicedSprite[] feverGauges;
	private tk2dSlicedSprite[] feverGaugeBack;

	/// <summary>
	/// One inner list per touch-effect track, each pairing a particle system with the start size it
	/// had at setup; entry 0 is the effect root, which OnJudgement plays.
	/// </summary>
	private List<List<StartSizeAndValue>> startSizeAndValues;
	/// <summary>
	/// Counts long-middle judgements (0 to 2) so GetEffectSizeRatio can halve every third effect.
	/// </summary>
	private int longNoteEffectIdx;
	private List<GameObject> feverGaugeEffects = new List<GameObject>();
	private GameObject[] judgement;
	/// <summary>
	/// Time.time when the countdown started; 0 means no countdown is running.
	/// </summary>
	private float readyStartTime;
	public GameObject readyObject;
	public tk2dSpriteAnimator readyCountAnimator;
	
	/// <summary>
	/// Screen aspect divided by 16:9, used to stretch lane and gauge x scale and x positions; for
	/// example, 2400x1080 gives 2.222 / 1.778 = 1.25.
	/// </summary>
	float screenRate = (float)UnityEngine.Screen.currentResolution.width / (float)UnityEngine.Screen.currentResolution.height / ((float)16 / (float)9);

	private float targetLifePoint;
	private float feverProgress;
	/// <summary>
	/// Base fever skin only: rows of gauge lights indexed [row][fever level], filled in SpriteInit.
	/// </summary>
	private List<List<GameObject>> feverLights = new List<List<GameObject>>();
	private ModeInfo modeInfo;
	/// <summary>
	/// Fever level seen by the previous OnFever call, compared to detect a level change.
	/// </summary>
	private int curFeverlevel;

	/// <summary>
	/// Index into judgement of the sprite currently shown, hidden again by HideJudgement or OnStop.
	/// </summary>
	private int curJudgementIndex;
	private int curJudgementChangeIndex;

	private int _curWaitCount;
	/// <summary>
	/// Set once the local side has loaded in multiplayer; Update starts only when the opponent has
	/// loaded too.
	/// </summary>
	private bool isLoadComplete;
	/// <summary>
	/// Once true, Update stops running the multiplayer wait logic.
	/// </summary>
	private bool isMultiStart;
	/// <summary>
	/// Becomes true on the first PlayNote and is passed to the multiplayer lose popup.
	/// </summary>
	private bool _isGameStart;
	/// <summary>
	/// Seconds spent waiting for the opponent; at 30 the opponent is flagged as disconnected.
	/// </summary>
	private float _waitTime;

	private 	bool					isEffect						= true;		//이펙트 켜고 끄는 부분
	/// <summary>
	/// Skin-specific multiplier on touch particle sizes; it stays 1 for touch skins not listed in
	/// SpriteInit.
	/// </summary>
	private float effectStartSizeRatio = 1.0f;
	
	/// <summary>
	/// Keeps each particle system's original start size, so rescaling in OnJudgement always starts
	/// from the base value and never compounds.
	/// </summary>
	public	struct					StartSizeAndValue 
	{
		public	float 				baseStartSize;
		public	ParticleSystem		particleSystem;
	}

	/// <summary>
	/// Runs before Start. It applies the stored settings that later steps read, such as isEffect,
	/// autoTrack, modeInfo and the audio dictionaries, and switches on the multiplayer UI when that
	/// mode is active.
	/// </summary>
	void Awake()
	{
		if(CNetwork.I._bTestServer)
		{
			GameObject.Find("FPS").GetComponent<FPSDisplay>().Init();
			GameObject.Find("FPS").GetComponent<FPSDisplay>().SetCurrentOption();
		}
		NativeCall_GoogleAnalytics.Instance.SetScreen(NativeCall_GoogleAnalytics.SCREENTYPE.GAME);
		
		SetConsumableItemUI();
		SetisEffect();
	
		BRIVONOR.Singleton<ConsumableItemInfo>.I.SetReadStart(false);
		
		if(BRIVONOR.Singleton<UserInfo>.Instance.isAutoPlay)
		{
			for(int i=0; i<autoTrack.Length; i++)
			{
				autoTrack[i] = true;
			}
		}
		
		// Arrays are reference types, so later writes to autoTrack are also seen through
		// UserInfo.game_autoTrack.
		BRIVONOR.Singleton<UserInfo>.I.game_autoTrack = autoTrack;
		
		comboNumber.gameObject.SetActive(false);
		
		modeInfo = BRIVONOR.Singleton<UserInfo>.Instance.modeInfo;
		
		dicAudio = BRIVONOR.Singleton<UserInfo>.Instance.dicAudio;
		dicAudioName = BRIVONOR.Singleton<UserInfo>.Instance.dicAudioName;
		
		DEBUG.Log("[NoteGame.Awake][BPM{0}]", musicBPM);
		
		// Multiplayer hides the stop button, which matches OnStop and Escape ignoring pauses in
		// that mode, and resets the opponent's stored score.
		if(BRIVONOR.Singleton<UserInfo>.I._eCurrGameMode == GAME_MODE.MULTI)
		{
			multiObj.SetActive(true);
			stopBT.SetActive(false);
			BRIVONOR.Singleton<UserInfo>.I.enemyScore = 0;
		}
	}
	
	/// <summary>
	/// Called last in SpriteInit, after every skin object exists. In multiplayer it marks the local
	/// load done, shows the wait indicator and text, tells the opponent via the "LoadCompelete|"
	/// message and sets flag and tier sprites; Update starts the countdown later. In single play, a
	/// first game shows the tutorial and records that it was seen; otherwise the countdown starts
	/// at once.
	/// </summary>
	private void SetStartInfo(int iBPM)
	{
		musicBPM = iBPM;

		if(BRIVONOR.Singleton<UserInfo>.I._eCurrGameMode == GAME_MODE.MULTI)
		{
			isLoadComplete = true;
			
			Indicator.I.SetIndicatorTime(60);
			Indicator.Instance.Show(true);
			loding_text.gameObject.SetActive(true);
			
			NativeCall_MultiPlay.Instance.sendMessage("LoadCompelete|");
			
			multiFalgSprite[0].SetSprite(BRIVONOR.Singleton<UserInfo>.I.nationName);
			multiFalgSprite[1].SetSprite(BRIVONOR.Singleton<UserInfo>.I.enemyNationName);
			
			multiTiersSprite[0].SetSprite((BRIVONOR.Singleton<TiersInfo>.I.GetTires()).ToString().ToLower());	
			multiTiersSprite[1].SetSprite((BRIVONOR.Singleton<UserInfo>.I.enemyTiers));	
		}
		else
		{
			// When the tutorial is shown, the countdown only begins once CloseTutorial runs.
			if(BRIVONOR.Singleton<UserInfo>.I.GetFirstNoteGame())
			{
				ShwoTutorialUI();
				BRIVONOR.Singleton<UserInfo>.I.SetFirstNoteGame(1);
			}
			else
			{
				SetReadyStatus(true);
			}
		}

		DEBUG.Log("[MusicBPM:{0}]", musicBPM);
	}

	/// <summary>
	/// A graphic effect option of 0 enables effects; any other value turns off fever animations,
	/// gauge effects and fever particles.
	/// </summary>
	void SetisEffect()
	{
		if(BRIVONOR.Singleton<UserInfo>.I.GetGraphicEffect() == 0)
		{
			isEffect = true;
		}
		else
		{
			isEffect = false;
		}
	}
	/// <summary>
	/// Nothing is shown unless some consumable item is active; the life and perfect markers are
	/// then switched on independently.
	/// </summary>
	void SetConsumableItemUI()
	{
		if(!BRIVONOR.Singleton<ConsumableItemInfo>.I.GetIsItem())
		{
			return;
		}
		
		consumable_item.SetActive(true);
		
		if(BRIVONOR.Singleton<ConsumableItemInfo>.I.GetIsLIfe())
		{
			consumable_life.SetActive(true);
		}
		if(BRIVONOR.Singleton<ConsumableItemInfo>.I.GetIsPerfect())
		{
			consumable_perfect.SetActive(true);
		}
		
	}
	void ShwoTutorialUI()
	{
		tutorial.SetActive(true);
	}
	/// <summary>
	/// Closing the tutorial is what starts the ready countdown for a first game.
	/// </summary>
	void CloseTutorial()
	{
		tutorial.SetActive(false);
		SetReadyStatus(true);
	}
	/// <summary>
	/// Resets the slow rate to 1 and reads the speed before SpriteInit, which ends by calling
	/// SetStartInfo and may start the countdown.
	/// </summary>
	private void Start()
	{
		_isGameStart = false;

		BRIVONOR.Singleton<UserInfo>.I._iGameSlowRate = 1;
		playSpeed = BRIVONOR.Singleton<UserInfo>.I.GetGameSpeed();
		SpriteInit();
	}
	
	private void Update()
	{
		// Escape is ignored in multiplayer. A visible indicator swallows it, an open popup is
		// closed instead, an open tutorial is closed (starting the countdown), and running,
		// unpaused play is paused with the pause popup.
		if(Input.GetKeyDown(KeyCode.Escape) && BRIVONOR.Singleton<UserInfo>.I._eCurrGameMode != GAME_MODE.MULTI)
		{
			if(Indicator.I.CheckView())
			{
				return;
			}
			
			if(PopupManager.I.CheckPopup())
			{
				PopupManager.I.RemoveCurPopup();
				return;
			}
			
			if(tutorial.activeInHierarchy)
			{
				CloseTutorial();
			}
			
			if(!_noteController.IsPause && _noteController.isPlaying)
			{
				pausePopup.SetActive(true);
				_noteController.Pause();			
			}
		}
		// Runs each frame until isMultiStart is set, counting wait time toward the 30 second
		// disconnect limit.
		if(BRIVONOR.Singleton<UserInfo>.I._eCurrGameMode == GAME_MODE.MULTI && !isMultiStart)
		{
			_waitTime += Time.deltaTime;

			if(_waitTime >= 30f)
			{
				BRIVONOR.Singleton<UserInfo>.I.isEnemyDisconnect = true;
			}
			
			// Starts once both sides report loaded, or as soon as the opponent is flagged
			// disconnected, so a lost opponent never blocks the local game.
			if((isLoadComplete && BRIVONOR.Singleton<UserInfo>.I.isEnemyLoadComplete) || BRIVONOR.Singleton<UserInfo>.I.isEnemyDisconnect )
			{
				Indicator.Instance.Hide();
				
				loding_text.gameObject.SetActive(false);
				
				SetReadyStatus(true);
				
				isMultiStart = true;
			}
		}

		// Checked before the playing test so the countdown can expire while the note controller is
		// still idle or paused.
		if(readyStartTime != 0 && Time.time - readyStartTime > READY_DELAY_TIME)
		{
			SetReadyStatus(false);
		}
		
		// Touch input, the time bar and the judgement timeout only update while notes are playing
		// and not paused.
		if(!_noteController.isPlaying)
		{
			return;
		}
		else if(_noteController.IsPause)
		{
			return;
		}
		
		touchAction.UpdateTouch();
		
		// Progress is clamped to 0..1 so the time mask stays within its track.
		float progress = _noteController.GetGameProgress();
		
		if(progress < 0)
		{
			progress = 0;
		}
		else if(progress > 1)
		{
			progress = 1;
		}
		
		// Mask x runs from -180 at the start to +180 at the end; for example, progress 0.25 gives
		// -90.
		timeMask.transform.localPosition = new Vector3(-180f + 360f * progress, -2, -2);
		
		if(startTimeJudgement != 0 && Time.time - startTimeJudgement > delayTimeJudgement)
		{
			HideJudgement();
			startTimeJudgement = 0;
		}
	}
	
	/// <summary>
	/// Zero-pads to two digits: 7 gives "07" and 12 gives "12"; any value under 10, including a
	/// negative one such as -3, gets a leading "0", giving "0-3".
	/// </summary>
	private string GetTimeNumber(int num)
	{
		string retVal = string.Empty;
		
		if(num < 10)
		{
			retVal = "0" + num;
		}
		else
		{
			retVal = string.Empty + num;
		}
		
		return retVal;
	}

	/// <summary>
	/// Each skin part found in UserInfo.dicSkin is instantiated under this object, and its children
	/// are found by name paths built from the chart's key type, such as "&lt;keytype&gt;key/line".
	/// A part missing from the dictionary is skipped, so its arrays stay null.
	/// </summary>
	private void SpriteInit()
	{
		Dictionary<int, UnityEngine.Object> loadPrefabes 		= BRIVONOR.Singleton<UserInfo>.I.dicSkin;
		
		touchAction = GameObject.Find("TouchAction").GetComponent<TouchAction>();
		touchAction.Init(modeInfo.keyCount, this);
		
		UnityEngine.Object uobj = null;
		
		MusicInfo _musicinfocp = BRIVONOR.Singleton<UserInfo>.I._musicinfoCurrPlay;
		
		musicSprite.SetSprite(_musicinfocp.GetFileName());
		
		long lCurrPlayMusicNoteID = _musicinfocp._lCurrPlayMusicNoteID;
		MusicNoteData musicNoteData = MyGameInfo.I.GetMusicNoteData(lCurrPlayMusicNoteID); 
		// key_type picks which "<n>key" child group is activated, while modeInfo.keyCount sets how
		// many lanes are looked up.
		int keytype = musicNoteData.key_type;
		
		
		if(loadPrefabes.TryGetValue((int)SKIN_PARTS.NOTE_LINE, out uobj))
		{
			GameObject prefab_NoteLine = (GameObject)Instantiate(uobj);
			prefab_NoteLine.transform.parent = transform;
		
			keyLine = new GameObject[modeInfo.keyCount];
			button = new tk2dSprite[modeInfo.keyCount];
		
			prefab_NoteLine.transform.FindChild(keytype + "key").gameObject.SetActive(true);
			Transform lineTransform = prefab_NoteLine.transform.FindChild(keytype + "key/line");
			Transform buttonTransform = prefab_NoteLine.transform.FindChild(keytype + "key/button");
			
			for(int i=0; i<modeInfo.keyCount; i++)
			{
				// Each lane highlight stays hidden until ChangedKey reports a press.
				keyLine[i] = lineTransform.FindChild("line" + i).gameObject;
				keyLine[i].SetActive(false);
				button[i] = buttonTransform.FindChild("button" + i).GetComponent<tk2dSprite>();
				button[i].SetSprite("key" + Defines.KeyIndex(modeInfo.keyCount, i));
				button[i].gameObject.SetActive(true);
				// Lanes and buttons are widened by screenRate on x, and their x positions are
				// scaled too; for example, x 100 at rate 1.25 becomes 125.
				keyLine[i].transform.localScale = new Vector3(screenRate, 1f, 1f);
				
				Vector3 tmpPos = keyLine[i].transform.localPosition;
				tmpPos.x *= screenRate;
				keyLine[i].transform.localPosition = tmpPos;
				
				button[i].transform.localScale = new Vector3(screenRate, 1f, 1f);
				
				tmpPos = button[i].transform.localPosition;
				tmpPos.x *= screenRate;
				button[i].transform.localPosition = tmpPos;
			}
			
			for(int i=0; i<noteSprites.Length; i++)
			{
				// Note sprites take the first button's sprite collection, so notes draw from the
				// current note-line skin.
				noteSprites[i].Collection = button[0].Collection;	
			}
			
			uobj = null;
		}

		if(loadPrefabes.TryGetValue((int)SKIN_PARTS.TOUCH, out uobj))
		{			
			GameObject prefab_TouchEffect = (GameObject) Instantiate(uobj);
			prefab_TouchEffect.transform.parent = transform;
		
			touchEffect = new GameObject[modeInfo.keyCount];
			
			startSizeAndValues = new List<List<StartSizeAndValue>>();
			for(int i=0; i<modeInfo.keyCount; i++)
			{
				touchEffect[i] = prefab_TouchEffect.transform.FindChild(keytype + "key/effect" + i).gameObject;
				
				// The switch does not depend on i, so every pass writes the same ratio.
				switch(BRIVONOR.Singleton<UserInfo>.I.GetCurrSkin(SKIN_PARTS.TOUCH))
				{
				case SKIN_TYPE.BASE: effectStartSizeRatio = 2.9f; break;
				case SKIN_TYPE.DRAGON: effectStartSizeRatio = 1.6f; break;
				case SKIN_TYPE.RAINBOW: effectStartSizeRatio = 1.2f; break;
				case SKIN_TYPE.SNOW: effectStartSizeRatio = 2.1f; break;
				default: break;
				}
				
				ParticleSystem particleSystem = touchEffect[i].GetComponent<ParticleSystem>();
				// Only a root with a ParticleSystem adds the track's inner list, which the
				// children loop then appends to.
				if(particleSystem)
				{
					startSizeAndValues.Add(new List<StartSizeAndValue>());
					StartSizeAndValue startSizeAndValue;
					startSizeAndValue = new StartSizeAndValue();
					startSizeAndValue.particleSystem = particleSystem;
					startSizeAndValue.baseStartSize = particleSystem.startSize;
					startSizeAndValues[i].Add(startSizeAndValue);
				}
				
				// Passing true includes inactive children. The result also contains the root's own
				// Transform, so unless the root's name contains "note" its system is listed again;
				// rescaling it twice writes the same value.
				Transform[] transforms = touchEffect[i].GetComponentsInChildren<Transform>(true);
				for(int j=0; j<transforms.Length; j++)
				{
					// Children whose names contain "note" are skipped, so their particle sizes are
					// never rescaled.
					if(transforms[j].name.Contains("note")) continue;
					ParticleSystem childPS = transforms[j].GetComponent<ParticleSystem>();
					if(childPS)
					{
						StartSizeAndValue startSizeAndValue;
						startSizeAndValue = new StartSizeAndValue();
						startSizeAndValue.particleSystem = childPS;
						startSizeAndValue.baseStartSize = childPS.startSize;
						startSizeAndValues[i].Add(startSizeAndValue);
					}
				}
						
				// Hidden until OnJudgement activates it for a hit on this track.
				touchEffect[i].SetActive(false);
			}
			
			// The key-type group is activated only after its children have been cached.
			prefab_TouchEffect.transform.FindChild(keytype + "key").gameObject.SetActive(true);
			uobj = null;
		}
		
		if(loadPrefabes.TryGetValue((int)SKIN_PARTS.FEVER_TIME_AFTER, out uobj))
		{
			GameObject prefab_FeverEffect = (GameObject)Instantiate(uobj);
			prefab_FeverEffect.transform.parent = transform;
			
			// fever_fx1 is shown whenever fever starts; fever_fx2 is shown only at level 4 (see
			// StartFever).
			feverEffect = new GameObject[2];
			
			for(int i=0; i<feverEffect.Length; i++)
			{
				feverEffect[i] = prefab_FeverEffect.transform.FindChild("fever_effect/fever_fx" + (i + 1)).gameObject;
				feverEffect[i].SetActive(false);
			}
			
			Transform noteBg = prefab_FeverEffect.transform.FindChild("note_bg");
			
			uobj = null;
		}
		
		if(loadPrefabes.TryGetValue((int)SKIN_PARTS.FEVER_UI_AFTER, out uobj))
		{
			GameObject prefab_FeverGauge = (GameObject)Instantiate(uobj);
			prefab_FeverGauge.transform.parent = transform;
			
			// The base fever skin uses two sliding gauges with lit markers; other skins use rows
			// of 16 recoloured sprites.
			SKIN_TYPE skinType = BRIVONOR.Singleton<UserInfo>.I.GetCurrSkin(SKIN_PARTS.FEVER);
			
			if(skinType == SKIN_TYPE.BASE)
			{
				feverGauges = new tk2dSlicedSprite[2];
				feverGaugeBack = new tk2dSlicedSprite[2];
				
				Transform feverLeft = prefab_FeverGauge.transform.FindChild("fever_left");
				Transform feverRight = prefab_FeverGauge.transform.FindChild("fever_right");
				
				feverLeft.transform.localScale = new Vector3(screenRate, 1f, 1f);
				feverRight.transform.localScale = new Vector3(screenRate, 1f, 1f);
				
				Vector3 tmpPos = feverLeft.localPosition;
				tmpPos.x *= screenRate;
				feverLeft.localPosition = tmpPos;
				
				tmpPos = feverRight.localPosition;
				tmpPos.x *= screenRate;
				feverRight.localPosition = tmpPos;
				
				feverGauges[0] = feverLeft.GetComponent<tk2dSlicedSprite>();
				feverGauges[1] = feverRight.GetComponent<tk2dSlicedSprite>();

				List<GameObject> gaugeLights = new List<GameObject>();
				List<GameObject> gaugeLights2 = new List<GameObject>();
				
				// light0..light3 on each side match fever levels 0 to 3, which OnFever and
				// StartFever index by level.
				for(int i=0; i<4; i++)
				{
					GameObject gaugeLight = feverLeft.FindChild("lights/light" + i).gameObject;
					gaugeLight.SetActive(false);
					gaugeLights.Add(gaugeLight);
					// The same list object is added on every pass, so after both loops feverLights
					// holds eight entries: four referring to the left list and four to the right.
					feverLights.Add(gaugeLights);
				}
				
				for(int i=0; i<4; i++)
				{
					GameObject gaugeLight = feverRight.FindChild("lights/light" + i).gameObject;
					gaugeLight.SetActive(false);
					gaugeLights2.Add(gaugeLight);
					feverLights.Add(gaugeLights2);
				}

		

				feverGaugeBack[0] = prefab_FeverGauge.transform.FindChild("fever_left_back").GetComponent<tk2dSlicedSprite>();
				feverGaugeBack[1] = prefab_FeverGauge.transform.FindChild("fever_right_back").GetComponent<tk2dSlicedSprite>();
				
				for(int i=0; i<feverGaugeBack.Length; i++)
				{
					// Backgrounds are widened through the sliced sprite's scale property rather
					// than the transform, but their positions are still scaled on x.
					feverGaugeBack[i].scale = new Vector3(screenRate, 1f, 1f);
					
					tmpPos = feverGaugeBack[i].transform.localPosition;
					tmpPos.x *= screenRate;
					feverGaugeBack[i].transform.localPosition = tmpPos;
				}
			}
			else
			{
				// Non-base skin: fever_gauge0..2 are the level 1 to 3 gauge effects, and 16
				// numbered sprites per side form the light rows.
				feverLeft = new tk2dSprite[FEVER_LIGHT_NUM];
				feverRight = new tk2dSprite[FEVER_LIGHT_NUM];
				
				for(int i=0; i<3; i++)
				{
					GameObject effect = prefab_FeverGauge.transform.FindChild("fever_gauge" + i).gameObject;
					effect.SetActive(false);
					feverGaugeEffects.Add(effect);
				}
				
				Transform fever_left = prefab_FeverGauge.transform.FindChild("fever_left");
				Transform fever_right = prefab_FeverGauge.transform.FindChild("fever_right");
				
				for(int i=0; i<FEVER_LIGHT_NUM; i++)
				{
					feverLeft[i] = fever_left.FindChild(i.ToString()).GetComponent<tk2dSprite>();
					feverRight[i] = fever_right.FindChild(i.ToString()).GetComponent<tk2dSprite>();
				}
			}
			
			uobj = null;
		}
		
		if(loadPrefabes.TryGetValue((int)SKIN_PARTS.JUDGEMENT, out uobj))
		{
			GameObject prefab_Judgement = (GameObject)Instantiate(uobj);
			prefab_Judgement.transform.parent = transform;

			// Five sprites; OnJudgement indexes them by (int)judgeGrade, so grade values map
			// directly to judgement0..judgement4.
			judgement = new GameObject[5];
			
			for(int i=0; i<5; i++)
			{
				judgement[i] = prefab_Judgement.transform.FindChild("judgement" + i).gameObject;
				judgement[i].SetActive(false);
			}
		}
		
		// Lane dividers in objNoteLine: keyCount - 1 lines sit between lanes, and their x
		// positions are scaled like the lanes; a missing path is logged and skipped.
		int keyCount = modeInfo.keyCount;
		
		Transform keyTransform = objNoteLine.transform.Find(string.Format("{0}key", keyCount));
		if(keyTransform)
		{
			keyTransform.gameObject.SetActive(true);
			Transform[] lineTransform = new Transform[keyCount];
			
			for(int i=0; i<keyCount -1 ; i++)
			{
				var lineName = "line/line"+i;
				lineTransform[i] = keyTransform.Find(lineName);
				if(lineTransform[i])
				{
					Vector3 tmpPos = lineTransform[i].localPosition;
					tmpPos.x *= screenRate;
					lineTransform[i].localPosition = tmpPos;
				}
				else
				{
					DEBUG.LogError("don't found line by key. path: {0}", lineName);
				}
			}
		}
		else
		{
			DEBUG.LogError("note line object. dont found.");
		}

		// Called last so the start flow only runs once every skin object is in place.
		SetStartInfo(BRIVONOR.Singleton<UserInfo>.I._musicinfoCurrPlay.GetBPM());
	}

	/// <summary>
	/// Does nothing if the fail popup is already up. Otherwise it releases references, ends play
	/// and shows the lose popup, telling it whether play had started.
	/// </summary>
	public void SetMultiLose()
	{
		if(failPopup.gameObject.activeInHierarchy) return;

		Release();
		_noteController.EndPlay();

		_multiLosePopup.Init(_isGameStart);
		pausePopup.gameObject.SetActive(false);
	}

	private void REQ_GameStart()
	{
	}
	
	/// <summary>
	/// The note controller receives the key state first; visuals update only while the lane and
	/// button references still exist, since Release nulls them.
	/// </summary>
	public void ChangedKey(int index, bool isDown)
	{
		_noteController.SetKeyStatus(index, isDown);
		
		if(keyLine[index] != null && button[index] != null)
		{
			keyLine[index].SetActive(isDown);
			
			if(isDown)
			{
				button[index].SetSprite("key" + Defines.KeyIndex(modeInfo.keyCount, index) + "_press");
			}
			else
			{
				button[index].SetSprite("key" + Defines.KeyIndex(modeInfo.keyCount, index));
			}			
		}
	}
	
	public void OnEndGame(bool isGameOver)
	{
		StartCoroutine(GameEnd(isGameOver));
	}
	
	/// <summary>
	/// Ends play and stores the game-over flag, then waits for RemoveNoteAll to finish before
	/// Release clears references. Game over or quit shows the fail popup; any other end switches to
	/// the result prefab.
	/// </summary>
	private IEnumerator GameEnd(bool isGameOver)
	{
		if(CNetwork.I._bTestServer)
		{
			GameObject.Find("FPS").GetComponent<FPSDisplay>().isPlaying = false;
		}
		
		_noteController.EndPlay();

		BRIVONOR.Singleton<UserInfo>.I.game_isGameOver = isGameOver;
		
		yield return StartCoroutine(_noteController.RemoveNoteAll());	
		
		Release();
		
		if(BRIVONOR.Singleton<UserInfo>.I.game_isGameOver || BRIVONOR.Singleton<UserInfo>.I.game_isQuit)
		{
			failPopup.Init();
		}
		else
		{
			MainSystemManager.ChangePrefab(MainSystemManager.PREFAB_INDEX.RESULT);
		}
	}

	/// <summary>
	/// feverPoint carries the level in its hundreds and the fill in the remainder; for example, 250
	/// gives level 2 with fill 50 (ratio 0.5). An exact non-zero multiple such as 200 gives level 2
	/// with fill lifted from 0 to 100, so the gauge shows full.
	/// </summary>
	public void OnFever(float feverPoint, bool isReset)
	{
		int feverLevel = 	(int)(feverPoint / 100.0f);
		float fill = 		feverPoint % 100.0f;
		
		if(feverPoint != 0 && fill == 0)
		{
			fill = 100.0f;
		}
		
		float ratio = fill / 100.0f;
		
		SKIN_TYPE skinType = BRIVONOR.Singleton<UserInfo>.I.GetCurrSkin(SKIN_PARTS.FEVER);
		
		// At level 0 the fever badge is hidden and the level-0 light is kept on in every
		// feverLights row.
		if(feverLevel == 0)
		{
			feverSprite.gameObject.SetActive(false);
		
			for(int j=0; j<feverLights.Count; j++)
			{
				if(!feverLights[j][feverLevel].activeInHierarchy)
				{
					feverLights[j][feverLevel].SetActive(true);
				}
			}
		}
		else if(curFeverlevel != feverLevel)
		{
			// On a level change above 0, the gauge effect is shown for levels 1 to 3 on non-base
			// skins, and the level's animation is switched off then on to restart it.
			if(isEffect && skinType != SKIN_TYPE.BASE && feverLevel < 4)
			{
				feverGaugeEffects[feverLevel - 1].SetActive(true);
			}
			
			if(isEffect)
			{
				feverAnimations[feverLevel - 1].gameObject.SetActive(false);
				feverAnimations[feverLevel - 1].gameObject.SetActive(true);
			}
			
			feverSprite.gameObject.SetActive(true);
			feverSprite.SetSprite("fever_b_" + feverLevel);
		}
		
		// StartFever runs on any level change while points are positive; a reset requested in the
		// same call is applied after it, so the reset state wins.
		if(curFeverlevel != feverLevel && feverPoint > 0)
		{
			StartFever(skinType, feverLevel);
		}
		
		curFeverlevel = feverLevel;
		
		if(isReset)
		{
			ResetFever();
		}
		
		string spriteKey = null;
		
		if(skinType == SKIN_TYPE.BASE)
		{
			// Base skin: the gauge z slides from -976 at empty toward -30 at full; for example,
			// ratio 0.5 gives 946 * 0.5 = 473, so z = -503. The front takes the next level's
			// colour and the back the current one, which stop changing from level 4.
			float value = (950.0f - 4.0f) * ratio;
			
			for(int i=0; i<feverGauges.Length; i++)
			{
				Vector3 tmpPos = feverGauges[i].transform.localPosition;
				tmpPos.z = -976 + value;
				feverGauges[i].transform.localPosition = tmpPos;
				
				if(feverLevel < 4)
				{
					feverGauges[i].SetSprite("fever" + (feverLevel + 1));
					feverGaugeBack[i].SetSprite("fever" + feverLevel);
				}
			}
		}
		else
		{
			// Non-base light rows only cover levels 0 to 3.
			if(feverLevel >= 4) return;
			
			int index = (int)(ratio * FEVER_LIGHT_NUM);
			
			// Lifts the light count by one from 95 up to just under 100. With fill 96, ratio 0.96
			// times 16 gives 15.36, cut to 15, then bumped to 16, so the bar looks full before the
			// level actually changes.
			if(fill != 100.0f && fill >= 95.0f)
			{
				index++;
			}
			
			for(int i=0; i<feverLeft.Length; i++)
			{
				// Lights below the index take the next level's sprite and the rest the current
				// one; on a reset, all lights take the current level's sprite.
				if(i < index && !isReset)
				{
					spriteKey = "fever" + (feverLevel + 1);
				}
				else
				{
					spriteKey = "fever" + feverLevel;
				}
				
				feverLeft[i].SetSprite(spriteKey);
				feverRight[i].SetSprite(spriteKey);
			}
		}
	}
	
	/// <summary>
	/// Shows the fever particles when effects are on (adding the second one at level 4), lights the
	/// level's marker on the base skin, and plays the fever start sound.
	/// </summary>
	public void StartFever(SKIN_TYPE skinType, int feverLevel)
	{
		if(isEffect)
		{
			if(feverLevel == 4)
			{
				feverEffect[1].SetActive(true);
			}
			
			if(!feverEffect[0].activeInHierarchy)
			{
				feverEffect[0].SetActive(true);
			}
		}
		
		if(skinType == SKIN_TYPE.BASE && feverLevel < 4)
		{
			for(int i=0; i<feverLights.Count; i++)
			{
				if(!feverLights[i][feverLevel].activeInHierarchy)
				{
					feverLights[i][feverLevel].SetActive(true);
				}
			}
		}
		// sound start
		EffectSound.Instance.PlayEffectSound(SOUND_INDEX.FEVER_START);
	}
	
	/// <summary>
	/// Turns fever visuals off: all base-skin lights, or the non-base gauge effects and every light
	/// sprite set to "fever0", then both fever particles when effects are on.
	/// </summary>
	public void ResetFever()
	{
		SKIN_TYPE skinType = BRIVONOR.Singleton<UserInfo>.I.GetCurrSkin(SKIN_PARTS.FEVER);

		if(skinType == SKIN_TYPE.BASE)
		{
			for(int i=0; i < feverLights.Count; i++)
			{
				for(int j=0; j<feverLights[i].Count; j++)
				{
					feverLights[i][j].SetActive(false);
				}
			}
		}
		else
		{
			if(isEffect)
			{
				for(int i=0; i<feverGaugeEffects.Count; i++)
				{
					feverGaugeEffects[i].SetActive(false);
				}
			}
			
			for(int i=0; i<feverLeft.Length; i++)
			{
				feverLeft[i].SetSprite("fever0");
				feverRight[i].SetSprite("fever0");
			}
		}
		
		if(isEffect)
		{
			for(int i=0; i<feverEffect.Length; i++)
			{
				feverEffect[i].SetActive(false);
			}
		}
	}
	
	private void SetFeverGauge(float feverPoint, bool isFever)
	{	
	}
	
	/// <summary>
	/// The warning uses absolute life below 30, not the ratio. The mask moves from x -180 at empty
	/// to +180 at full, and the text is truncated to whole numbers; for example, 45.7 of 100 shows
	/// "45/100" with the mask at -15.48.
	/// </summary>
	public void OnLife(float lifePoint, float maxLifePoint)
	{
		float ratio = lifePoint / maxLifePoint;
		
		if(lifePoint < 30)
		{
			if(!warningAlarm.activeSelf)
			{
				warningAlarm.SetActive(true);
			}
		}
		else
		{
			if(warningAlarm.activeSelf)
			{
				warningAlarm.SetActive(false);
			}
		}
		
		lifeMask.transform.localPosition = new Vector3(-180f + 360f * ratio, 0, -1);
		
		System.Text.StringBuilder builder = new System.Text.StringBuilder(((int)lifePoint).ToString());
		builder.Append("/").Append(((int)maxLifePoint).ToString());
		
		lifeText.text = builder.ToString();
	}
	
	/// <summary>
	/// Every multiple of 100 triggers a combo view at index combo/100 - 1; for example, 100 gives 0
	/// and 500 gives 4. The sound index is capped at 2, so every combo from 300 up plays the same
	/// sound. A count of 0 also passes the check and gives index -1.
	/// </summary>
	public void OnScore(double totalScore, int comboCount)
	{
		scoreNumber.Value = (int)totalScore;
		
		comboNumber.gameObject.SetActive(true);
		comboNumber.Value = comboCount;
		
		comboAnimation.Stop();

		comboAnimation.Play();
		
		if(comboCount % 100 == 0)
		{
			int index = (comboCount / 100) - 1;
			comboView.View(index);
			if(index > 2)	index = 2;
			EffectSound.Instance.PlayEffectSound(SOUND_INDEX.COMBO_BEGINNER + index);				
		}

		if(BRIVONOR.Singleton<UserInfo>.I._eCurrGameMode == GAME_MODE.MULTI)
		{
			multiScoreText[0].text = ((int)totalScore).ToString();
			
			SetMultiRank();
			
			// The opponent receives the score as "Score|" followed by the truncated integer.
			NativeCall_MultiPlay.Instance.sendMessage("Score|" + (int)totalScore);
		}
	}
	/// <summary>
	/// Both ranks are parsed from the displayed score texts, so both must hold integers; a tie
	/// ranks the local player first.
	/// </summary>
	private void SetMultiRank()
	{
		int myScore = int.Parse(multiScoreText[0].text);
		int enemyScore = int.Parse(multiScoreText[1].text);
		
		if(myScore >= enemyScore)
		{
			multiScoreText[0].transform.localPosition = new Vector3(-25f, 47f, -1f);
			multiScoreText[0].transform.localScale = new Vector3(1.2f, 1.2f, 1f);
			
			multiScoreText[1].transform.localPosition = new Vector3(0f, -53f, -1f);
			multiScoreText[1].transform.localScale = new Vector3(1f, 1f, 1f);
			
			multiRankText[0].text = "1st";
			multiRankText[1].text = "2nd";
		}
		else
		{
			multiScoreText[0].transform.localPosition = new Vector3(0f, -53f, -1f);
			multiScoreText[0].transform.localScale = new Vector3(1f, 1f, 1f);
			
			multiScoreText[1].transform.localPosition = new Vector3(-25f, 47f, -1f);
			multiScoreText[1].transform.localScale = new Vector3(1.2f, 1.2f, 1f);
		
			multiRankText[1].text = "1st";
			multiRankText[0].text = "2nd";
		}
	}
	
	/// <summary>
	/// Outside multiplayer the opponent's score is ignored.
	/// </summary>
	public void SetEnemyScore(int score)
	{
		if(BRIVONOR.Singleton<UserInfo>.I._eCurrGameMode != GAME_MODE.MULTI) return;
		
		multiScoreText[1].text = score.ToString();
		
		SetMultiRank();
	}

	/// <summary>
	/// Size factor by grade: JAM 1, EXCELLENT 0.875, GREATE 0.75, GOOD 0.625, and 1 for any other
	/// grade.
	/// </summary>
	private float GetEffectSizeRatio(JUDGE_GRADE __judgeGrade, NOTE_TYPE __noteType)
	{
		float ratio = 1;
		switch(__judgeGrade)
		{
		case JUDGE_GRADE.JAM: 		ratio = 1; break;
		case JUDGE_GRADE.EXCELLENT: ratio = 0.875f; break;
		case JUDGE_GRADE.GREATE: 	ratio = 0.750f; break;
		case JUDGE_GRADE.GOOD: 		ratio = 0.625f; break;

		default: break;
		}

		// 롱노트 이펙트는 3개 그룹. 크기 조정. 줄이기.
		if(NOTE_TYPE.LONG_MIDDLE == __noteType)
		{
			// OnJudgement calls this once per recorded particle system, so the counter advances
			// per system rather than per judgement. Starting from 0, two calls return full size
			// and the third returns half and resets to 0.
			if(longNoteEffectIdx < 2)
			{
				longNoteEffectIdx++;
			}
			else
			{
				longNoteEffectIdx = 0;
				ratio *= 0.5f;
			}
		}


		return ratio;
	}

	/// <summary>
	/// Hits other than long-note ends activate the track's effect and reset each recorded system to
	/// base size * grade factor * skin ratio; for example, 1.0 * 0.875 * 2.9 = 2.5375 for EXCELLENT
	/// on the BASE touch skin. A miss hides the combo instead.
	/// </summary>
	public void OnJudgement(BaseNote note, JUDGE_GRADE judgeGrade, int judgeChangeIndex)
	{	
		int noteTrack = note._noteTrack;
		NOTE_TYPE noteType = note._noteInfo.type;

		
		if(judgeGrade != JUDGE_GRADE.MISS)
		{
			if(NOTE_TYPE.LONG_END != noteType)
			{
				if(null != touchEffect[noteTrack])
				{
					touchEffect[noteTrack].SetActive(true);

					for(int i=0; i<startSizeAndValues[noteTrack].Count; i++)
					{
						startSizeAndValues[noteTrack][i].particleSystem.startSize = startSizeAndValues[noteTrack][i].baseStartSize * GetEffectSizeRatio(judgeGrade, noteType) * effectStartSizeRatio;
					}
					startSizeAndValues[noteTrack][0].particleSystem.Play();
				}
			}
		}
		else
		{
			comboNumber.gameObject.SetActive(false);
			comboAnimation.Stop();
		}
		
		// Only a change index of -1 swaps the judgement sprite; any other value leaves the current
		// sprite but still restarts its hide timer.
		if(judgeChangeIndex == -1)
		{
			judgement[curJudgementIndex].gameObject.SetActive(false);

			judgement[(int)judgeGrade].gameObject.SetActive(true);
			
			curJudgementIndex = (int)judgeGrade;
		}
		
		startTimeJudgement = Time.time;
	}
	
	/// <summary>
	/// Hides the combo number together with the judgement, so both vanish 0.8 seconds after the
	/// last judgement.
	/// </summary>
	private void HideJudgement()
	{
		comboNumber.gameObject.SetActive(false);
		
		judgement[curJudgementIndex].gameObject.SetActive(false);
	}
	
	/// <summary>
	/// The stop button handler, ignored when play is idle, already paused or in multiplayer.
	/// </summary>
	public void OnStop()
	{
		if(!_noteController.isPlaying || _noteController.IsPause || BRIVONOR.Singleton<UserInfo>.I._eCurrGameMode == GAME_MODE.MULTI)
		{
			return;
		}
		
		judgement[curJudgementIndex].SetActive(false);
		
		_noteController.Pause();
		
		pausePopup.SetActive(true);
	}

	/// <summary>
	/// With true, it hides the combo, shows and restarts the countdown animation and timestamps it.
	/// With false, it stops the countdown and either resumes paused notes or, on a first start,
	/// clears the over and quit flags and calls PlayNote.
	/// </summary>
	public void SetReadyStatus(bool status)
	{
		if(status)
		{
			comboAnimation.Stop();
			comboNumber.gameObject.SetActive(false);

			readyObject.SetActive(true);

			readyCountAnimator.Stop();
			readyCountAnimator.Play();
			
			readyStartTime = Time.time;
		}
		else
		{
			readyCountAnimator.Stop();
			readyObject.SetActive(false);
			readyStartTime = 0;
		
			if(_noteController.IsPause)
			{
				_noteController.Resume();
			}
			else
			{
				BRIVONOR.Singleton<UserInfo>.I.game_isGameOver = false;
				BRIVONOR.Singleton<UserInfo>.I.game_isQuit = false;
			
				_isGameStart = true;
				
				_noteController.PlayNote(musicBPM, playSpeed, modeInfo, dicAudio, this, screenRate);
			
				if(CNetwork.I._bTestServer)
				{
					GameObject.Find("FPS").GetComponent<FPSDisplay>().SetIsPlaying();
				}
			}
		}
	}
	
	/// <summary>
	/// Nulls cached scene references and clears the lists. The button, keyLine, touchEffect,
	/// feverEffect and judgement arrays and startSizeAndValues are used without null checks, so it
	/// expects SpriteInit to have built them; the fever side arrays and gauges are checked first.
	/// </summary>
	public void Release()
	{
		startSizeAndValues.Clear();
		startSizeAndValues = null;
		
		for(int i=0; i<button.Length; i++)
		{
			button[i] = null;
		}
		
		for(int i=0; i<keyLine.Length; i++)
		{
			keyLine[i] = null;
		}
		
		for(int i=0; i<touchEffect.Length; i++)
		{
			touchEffect[i] = null;
		}
		
		for(int i=0; i<feverEffect.Length; i++)
		{
			feverEffect[i] = null;
		}
		
		if(feverLeft != null)
		{
			for(int i=0; i<feverLeft.Length; i++)
			{
				feverLeft[i] = null;
				feverRight[i] = null;
			}
		}

		for(int i=0; i<feverGaugeEffects.Count; i++)
		{
			feverGaugeEffects[i] = null;
		}
		feverGaugeEffects.Clear();
		
		if(feverGauges != null)
		{
			for(int i=0; i<feverGauges.Length; i++)
			{
				feverGauges[i] = null;
				feverGaugeBack[i] = null;
			}
			
			for(int i=0; i<feverLights.Count; i++)
			{
				for(int j=0; j<feverLights[i].Count; j++)
				{
					feverLights[i][j] = null;
				}
				feverLights[i].Clear();
				feverLights[i] = null;	
			}
			feverLights.Clear();
		}
		
		for(int i=0; i<judgement.Length; i++)
		{
			judgement[i] = null;
		}
	}
}
