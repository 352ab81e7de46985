/*
 * Drives the match-3 level HUD. init wires the named anchor pivots, rebuilds one target view per
 * level target, and fills the coins, steps or time, lightning and shovel widgets from the Level.
 * Item flights spawn a hidden renderer at the item's icon, show it when the transition starts and
 * dispose it on arrival. Tutorial steps are pulled one at a time, by step number, from the shared
 * tutorial store and shown through a single static window created on first use; Update adds
 * keyboard shortcuts for recording and editing them. Lightning fill values are queued and consumed
 * one per animateLightning call.
 */
using System;
using System.Collections.Generic;
using Assets.Match3.Scripts.Constants;
using Assets.Match3.Scripts.Events;
using Assets.Match3.Scripts.Graphic;
using Assets.Match3.Scripts.Managers;
using Assets.Match3.Scripts.StaticData;
using Assets.Match3.Scripts.Utilities;
using Assets.Match3.Scripts.Utilities.Tutorial;
using DG.Tweening;
using Math3Bridge;
using Math3Bridge.DataManagers;
using Math3Bridge.Utilities;
using Math3Bridge.Utilities.Helper;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.Match3.Scripts.Graphic
{
	public class DisplayLevelUI : MonoBehaviour
	{
		public const string ANCHOR_COIN = "ANCHOR_COIN";
		public const string ANCHOR_STEPS = "ANCHOR_STEPS";
		public const string ANCHOR_LIGHTNING = "ANCHOR_LIGHTNING";
		public const string ANCHOR_SHOVEL = "ANCHOR_SHOVEL";
		public const string ANCHOR_SETTINGS = "ANCHOR_SETTINGS";
		public const string ANCHOR_CELL = "ANCHOR_CELL";
		/// <summary>
		/// -1 means no tutorial step has been requested yet. nextTutorialStep pre-increments, so
		/// the first step looked up is number 0.
		/// </summary>
		private const int DEFAULT_STEP_NUMBER = -1;
		private int _tutorialStepNumber = DEFAULT_STEP_NUMBER;
		/// <summary>
		/// Holds the level's stepsNumber at the last tutorial lookup, so stepStarted asks for steps
		/// once per move count until stepsLeft resets it.
		/// </summary>
		private int _levelStep = DEFAULT_STEP_NUMBER;
		public GameObject targetItemPrefab;
		public GameObject targetsContainer;
		public LevelTasksContainer levelStartPanelTasks;
		public GameObject coinsContainer;
		public TextMeshProUGUI stepsField;
		public TextMeshProUGUI timeField;
		public TextMeshProUGUI levelField;
		public TextMeshProUGUI coinsField;
		public TextMeshProUGUI shovelField;
		public GameObject lightningContainer;
		public Image lightningBar;
		public GameObject stepsContainer;
		public GameObject timeContainer;
		public GameObject shovelCounter;
		public GameObject shovelContainer;
		public Transform topContainer;
		private Transform backContainer;
		public DisplayObject coinPivot;
		public DisplayObject stepsPivot;
		public DisplayObject lightningPivot;
		public DisplayObject shovelPivot;
		public DisplayObject settingsPivot;
		public Image timeBar;
		public SpriteRenderer shadow;
		public Transform infiniteSteps;
		private Level _level;
		private bool _shovelInUse;
		private bool _editTutorial;
		private SceneBounds _bounds;
		private TutorialStepMatch3 _tutorialStep;
		/// <summary>
		/// Static, so every DisplayLevelUI shares one window. The window is instantiated with no
		/// parent, so destroying this UI's GameObject does not destroy it.
		/// </summary>
		private static TutorialWindowMatch3 _tutorialWindow;
		private bool _ctrl;
		private bool _shift;
		private bool _alt;
		private GameObject _lightningRenderer;
		private bool _animationInProgress;
		
		/// <summary>
		/// Maps an anchor name to its pivot; init adds five entries. ANCHOR_CELL never has an entry
		/// and is only returned as the fallback of getAnchorByPosition.
		/// </summary>
		private Dictionary<string,DisplayObject> _anchors = new Dictionary<string,DisplayObject>();
		/// <summary>
		/// Pending lightning fill values in call order, each already clamped to at most 1.
		/// </summary>
		private List<float> _lightningQueue = new List<float>();

		/// <summary>
		/// Needs Awake to have run first, because it hands _bounds to the tutorial window. Setting
		/// success to false shows the target views and hides the coins. Target views are rebuilt
		/// from scratch on each call.
		/// </summary>
		public void init( Level level )
		{
			_anchors.Add( ANCHOR_COIN, coinPivot );
			_anchors.Add( ANCHOR_LIGHTNING, lightningPivot );
			_anchors.Add( ANCHOR_SETTINGS, settingsPivot );
			_anchors.Add( ANCHOR_SHOVEL, shovelPivot );
			_anchors.Add( ANCHOR_STEPS, stepsPivot );

			shadow = Catalogue.stage.shadow;

			_level = level;
			_tutorialStepNumber = DEFAULT_STEP_NUMBER;
			_levelStep = DEFAULT_STEP_NUMBER;
			levelNumber = level.number;
			success = false;
			_shovelInUse = false;
			
			// Children are removed from the last index down. Unity defers Destroy to the end of
			// the frame, so the old views still exist while the new ones are added.
			for( int i = targetsContainer.transform.childCount - 1; i >= 0; i-- )
			{
				GameObject child = targetsContainer.transform.GetChild( i ).gameObject;
				Destroy( child );
			}
			foreach( TargetItem target in _level.targets )
			{
				addTarget( target );
			}
			
			levelStartPanelTasks.InitForLevel(_level);

			lightningContainer.SetActive( _level.lightning > 0 );
			shovelContainer.SetActive( level.hasShovel );
			shovelCounter.SetActive( _level.lightning > 0 );
			coins = level.coins;
			useTime = level.useTime;
			// Shows shovelCounter only when the player owns shovels, replacing the visibility set
			// just above from the lightning value.
			updateShovel();
			
			tutorialWindow.init( _bounds );
		}

		/// <summary>
		/// Caches the SceneBounds on this GameObject and publishes it to Catalogue before init or
		/// the tutorial window use it. Here placeLightning does nothing unless a lightning object
		/// was already supplied.
		/// </summary>
		public void Awake()
		{
			_bounds = gameObject.GetComponent<SceneBounds>();
			Catalogue.bounds = _bounds;
			placeLightning();
		}

		public void Start()
		{
			// Only offsets above 40 move the top bar down. For example, yOffsetUI 60 puts
			// topContainer at local y -60, while 30 leaves it where it is.
			if( _bounds.yOffsetUI > 40 )
			{
				topContainer.localPosition = new Vector3( 0, -_bounds.yOffsetUI, 0 );
			}
			// Places the lightning again after any top-bar shift.
			placeLightning();
		}

		/// <summary>
		/// Empties Catalogue.stage.backContainer: DisplayObject children are disposed and other
		/// children destroyed. The given background is then reparented while keeping its local
		/// transform, and sprite masking is turned off on it. The background must carry a
		/// SpriteRenderer.
		/// </summary>
		public void setBackground( DisplayObject background )
		{
			backContainer = Catalogue.stage.backContainer;
			
			for( int i = backContainer.childCount - 1; i >= 0; i-- )
			{
				GameObject child = backContainer.GetChild( i ).gameObject;
				DisplayObject renderer = child.GetComponent<DisplayObject>();
				if( renderer != null )
				{
					renderer.dispose();
				}
				else
				{
					Destroy( child );
				}
			}
			background.gameObject.transform.SetParent( backContainer, false );
			background.GetComponent<SpriteRenderer>().maskInteraction = SpriteMaskInteraction.None;
		}

		/// <summary>
		/// Keyboard handling for tutorial authoring. T enters edit mode once, R toggles recording,
		/// Ctrl+V while recording pastes the clipboard as the step reference, and Delete removes
		/// the current step. Modifier flags follow key down and up events rather than polling held
		/// keys. Digits, backquote, plus, minus and the arrow keys act on the window without
		/// checking edit mode.
		/// </summary>
		public void Update()
		{
			if( Input.GetKeyDown( KeyCode.T ) && !_editTutorial )
			{
				_editTutorial = true;
				editTutorial();
			}
			if( Input.GetKeyDown( KeyCode.R ) && _editTutorial )
			{
				tutorialWindow.recording = !tutorialWindow.recording;
			}
			if( Input.GetKeyDown( KeyCode.LeftControl ) || Input.GetKeyDown( KeyCode.RightControl ) )
			{
				_ctrl = true;
			}
			if( Input.GetKeyUp( KeyCode.LeftControl ) || Input.GetKeyUp( KeyCode.RightControl ) )
			{
				_ctrl = false;
			}
			if( Input.GetKeyDown( KeyCode.LeftAlt ) || Input.GetKeyDown( KeyCode.RightAlt ) )
			{
				_alt = true;
			}
			if( Input.GetKeyUp( KeyCode.LeftAlt ) || Input.GetKeyUp( KeyCode.RightAlt ) )
			{
				_alt = false;
			}
			if( Input.GetKeyDown( KeyCode.LeftShift ) || Input.GetKeyDown( KeyCode.RightShift ) )
			{
				_shift = true;
				tutorialWindow.shift = _shift;
			}
			if( Input.GetKeyUp( KeyCode.LeftShift ) || Input.GetKeyUp( KeyCode.RightShift ) )
			{
				_shift = false;
				tutorialWindow.shift = _shift;
			}
			if( Input.GetKeyUp( KeyCode.V ) && _ctrl && _editTutorial && tutorialWindow.recording )
			{
				tutorialWindow.reference = GUIUtility.systemCopyBuffer;
			}
			if( Input.GetKeyUp( KeyCode.Delete ) && _editTutorial )
			{
				clearTutorial();
			}

			if( Input.GetKeyUp( KeyCode.Alpha1 ) || Input.GetKeyUp( KeyCode.Keypad1 ) )
			{
				tutorialWindow.highlightTarget( 0 );
			}
			if( Input.GetKeyUp( KeyCode.Alpha2 ) || Input.GetKeyUp( KeyCode.Keypad2 ) )
			{
				tutorialWindow.highlightTarget( 1 );
			}
			if( Input.GetKeyUp( KeyCode.Alpha3 ) || Input.GetKeyUp( KeyCode.Keypad3 ) )
			{
				tutorialWindow.highlightTarget( 2 );
			}
			if( Input.GetKeyUp( KeyCode.Alpha4 ) || Input.GetKeyUp( KeyCode.Keypad4 ) )
			{
				tutorialWindow.highlightTarget( 3 );
			}
			if( Input.GetKeyUp( KeyCode.BackQuote ) )
			{
				tutorialWindow.editMask();
			}
			if( Input.GetKeyUp( KeyCode.Plus ) || Input.GetKeyUp( KeyCode.KeypadPlus ) )
			{
				tutorialWindow.expandMask();
			}
			if( Input.GetKeyUp( KeyCode.Minus ) || Input.GetKeyUp( KeyCode.KeypadMinus ) )
			{
				tutorialWindow.contractMask();
			}
			if( Input.GetKeyUp( KeyCode.RightArrow ) )
			{
				// Shift gives coarse steps: the right arrow rotates by -22.5 instead of -5, and
				// the left arrow by the opposite amounts.
				tutorialWindow.rotateArrow( _shift ? -22.5f : -5 );
			}
			if( Input.GetKeyUp( KeyCode.LeftArrow ) )
			{
				tutorialWindow.rotateArrow( _shift ? 22.5f : 5 );
			}
		}
		
		/// <summary>
		/// Returns the pivot's world position with z replaced. It returns null for a null or
		/// unknown anchor name, including ANCHOR_CELL.
		/// </summary>
		public Vector3? getPositionByAnchor( string anchor, float z )
		{
			Vector3? result = null;
			if( anchor == null )
			{
				return result;
			}
			if( _anchors.ContainsKey( anchor ) )
			{
				Vector3 position = _anchors[anchor].transform.position;
				position.z = z;
				result = position;
			}
			return result;
		}

		/// <summary>
		/// Picks the pivot nearest to the position; a tie keeps the first one met. If even the
		/// nearest is farther than 1, or there are no anchors, the result is ANCHOR_CELL. For
		/// example, a nearest pivot at distance 0.4 returns that pivot's name, while one at 1.5
		/// returns ANCHOR_CELL.
		/// </summary>
		public string getAnchorByPosition( Vector2 position )
		{
			string result = null;
			float distance, minDistance;
			Point point = Point.vectorToPoint( position );
			distance = float.MaxValue;
			minDistance = distance;
			foreach( KeyValuePair<string,DisplayObject> anchor in _anchors )
			{
				distance = point.distance( anchor.Value.transform.position );
				if( distance < minDistance )
				{
					minDistance = distance;
					result = anchor.Key;
				}
			}
			if( minDistance > 1 )
			{
				result = ANCHOR_CELL;
			}
			return result;
		}

		/// <summary>
		/// Stores a supplied object, then moves the stored one to lightningPivot's x and y while
		/// keeping its own z. With nothing stored, it returns without changes.
		/// </summary>
		public void placeLightning( GameObject gameObject = null )
		{
			if( gameObject != null )
			{
				_lightningRenderer = gameObject;
			}
			if( _lightningRenderer == null )
			{
				return;
			}
			Vector3 position = lightningPivot.transform.position;
			_lightningRenderer.transform.position = new Vector3( position.x, position.y, _lightningRenderer.transform.position.z );
		}

		private void editTutorial()
		{
			Debug.Log( "Edit tutorial." );
			if( _tutorialStep == null )
			{
				nextTutorialStep( true );
			}
		}

		/// <summary>
		/// Looks up the next step for the current level and move count. If none exists, the counter
		/// steps back, so the same number is tried on the next call, the window is cleared and the
		/// level's add queue is checked. For example, the counter goes from -1 to 0, and if step 0
		/// is missing it returns to -1.
		/// </summary>
		private void nextTutorialStep( bool edit )
		{
			_tutorialStepNumber++;
			_levelStep = _level.stepsNumber;
			TutorialStepMatch3 step = StaticSingleton.tutorial.getTutorial( _level.number, _levelStep, _tutorialStepNumber, edit );
			_tutorialStep = step;
			if( _tutorialStep != null )
			{
				_editTutorial = true;
				tutorialWindow.setTutorialStep( _level, step, edit, tutorialStepHandler );
			}
			else
			{
				_tutorialStepNumber--;
				_editTutorial = false;
				tutorialWindow.setTutorialStep( null, null, false, null );
				_level.checkAddQueue();
			}
		}

		/// <summary>
		/// Only the step currently shown advances the sequence; completions from any other step are
		/// ignored.
		/// </summary>
		private void tutorialStepHandler( TutorialStepMatch3 step )
		{
			if( _tutorialStep == step )
			{
				nextTutorialStep( false );
			}
		}
		
		/// <summary>
		/// Deletes the step at this level, move count and step number from the store, then saves
		/// the store.
		/// </summary>
		private void clearTutorial()
		{
			tutorialWindow.hide();
			_editTutorial = false;
			tutorialWindow.recording = false;
			StaticSingleton.tutorial.removeTutorial( _level.number, _level.stepsNumber, _tutorialStepNumber );
			StaticSingleton.saveTutorial();
			// The removed step is let go, and its number is free again for the next step.
			_tutorialStep = null;
			_tutorialStepNumber--;
		}

		/// <summary>
		/// Created on first access from the stage prefab, inactive, at z -13, with no parent. init
		/// passes the bounds to it again later.
		/// </summary>
		public TutorialWindowMatch3 tutorialWindow
		{
			get
			{
				if( _tutorialWindow == null )
				{
					_tutorialWindow = Instantiate( Catalogue.stage.tutorialWindowPrefab, null );
					_tutorialWindow.gameObject.SetActive( false );
					_tutorialWindow.transform.position = new Vector3( 0, 0, -13 );
					_tutorialWindow.init( _bounds );
				}
				return _tutorialWindow;
			}
		}

		/// <summary>
		/// Reads the static field, not the lazy property, so the window must already exist.
		/// </summary>
		public bool tutorial
		{
			get { return _tutorialWindow.inProgress; }
		}

		/// <summary>
		/// Flies a renderer of the item from its icon to the steps pivot, with no completion
		/// handler.
		/// </summary>
		public void moveToSteps( GameItem item )
		{
			DisplayObject renderer = item.getRenderer( Catalogue.stage );
			moveTo
			( 
				item,
				renderer, 
				new Point( stepsPivot.transform.position.x, stepsPivot.transform.position.y ), 
				EffectType.MOVE_TO_TARGET 
			);
		}
		
		/// <summary>
		/// Flies a new empty DisplayObject, styled by the POP_COIN effect, to the coin pivot. On
		/// arrival, the coin pivot's receive effect plays at most once per 0.5 seconds:
		/// _animationInProgress blocks repeats until the timer clears it, so a burst of coins gives
		/// one pulse.
		/// </summary>
		public void moveToCoins( GameItem item )
		{
			Timers.OnTimerHandler animationCompleteHandler = sender=>
			{
				_animationInProgress = false;
			};
			DisplayObject renderer;
			UnityEvent completeHandler = new UnityEvent();
			UnityAction action = ()=>
			{
				if( !_animationInProgress )
				{
					Transition.targetReceive( coinPivot );
					_animationInProgress = true;
					Timers.addTimer( new SimpleTimer( 0.5f, animationCompleteHandler ), this );
				}
			};
			completeHandler.AddListener( action );
			renderer = new GameObject().AddComponent<DisplayObject>();
			moveTo
			( 
				item,
				renderer, 
				new Point( coinPivot.transform.position.x, coinPivot.transform.position.y ), 
				EffectType.POP_COIN.init(item.data), 
				completeHandler 
			);
		}

		/// <summary>
		/// The object starts hidden at the icon's x and y, with z 15 less than the icon's. It is
		/// shown when the transition starts, and on arrival it runs the caller's handler before
		/// disposing itself.
		/// </summary>
		private void moveTo( GameItem item, DisplayObject displayObject, Point position, EffectType effect, UnityEvent completeHandler = null ) 
		{
			UnityEvent complete = new UnityEvent();
			UnityAction onComplete = ()=>
			{
				if( completeHandler != null )
				{
					completeHandler.Invoke();
				}
				displayObject.dispose();
			};
			UnityAction show = ()=>
			{
				displayObject.gameObject.SetActive( true );
			};
			displayObject.gameObject.SetActive( false );
			displayObject.transform.position = new Vector3
			(
				item.icon.transform.position.x,
				item.icon.transform.position.y,
				item.icon.transform.position.z-15
			);
			complete.AddListener( onComplete );
			UnityEvent start = new UnityEvent();
			start.AddListener( show );
			Transition.moveToTarget( displayObject, position.x, position.y, effect.init(item.data), complete, start );
		}
		
		/// <summary>
		/// Time mode shows the time counter and hides the steps counter. In step mode, a step limit
		/// of 1000 or more shows infiniteSteps instead of the number; for example, 1000 shows
		/// infiniteSteps and 999 shows the count.
		/// </summary>
		public bool useTime
		{
			set
			{
				bool infinite = !value && _level.steps >= 1000;
				stepsField.gameObject.SetActive( !infinite );
				infiniteSteps.gameObject.SetActive( infinite );
				stepsContainer.gameObject.SetActive( !value );
				timeContainer.gameObject.SetActive( value );
			}
		}
		
		/// <summary>
		/// The counter is shown, with the owned count, only when that count is above zero.
		/// </summary>
		public void updateShovel()
		{
 			int amount = shovelsAmount;

			if( amount > 0 ) {
				shovelCounter.SetActive( true );
				shovelField.text = amount.ToString();
			}
			else {
				shovelCounter.SetActive( false );
			}
		}

		/// <summary>
		/// Read fresh from the items controller on every access; nothing is cached here.
		/// </summary>
		public int shovelsAmount
		{
			get
			{
				// The shovel item is queried from the shared item store.
				GameItemData itemData = new GameItemData();
				itemData.id = Catalogue.SHOVEL_ID;
				return Match3GameSingleton.itemsController.getItemsAmount( itemData );
			}
		}
		
		/// <summary>
		/// While a tutorial step is shown and no shovel is active, the tap goes to the tutorial
		/// window. Otherwise each call toggles shovel mode. Turning it off clears the shadow, and
		/// turning it on with shovels owned dims the board. Turning it on with none owned reverts
		/// the flag and requests 5 shovels, refreshing the counter on success or error. The level
		/// gets the final state at the end.
		/// </summary>
		public void useShovel() {
			if (!_shovelInUse && _tutorialStep != null) {
				tutorialWindow.click();
			}
			else {
				Match3Handler itemsChangeHandler = ()=> {
					updateShovel();
				};
				Match3Handler itemsChangeErrorHandler = ()=>
				{
					updateShovel();
				};
			
				_shovelInUse = !_shovelInUse;
				_level.renderer.useShovel = _shovelInUse;
			
				if( !_shovelInUse )
				{
					show();
				}
				else if( shovelsAmount > 0 ) 
				{
					hide();
				}
				else 
				{
					TargetItemData targetData = new TargetItemData();
					targetData.id = Catalogue.SHOVEL_ID;
					targetData.amount = 5;
					_shovelInUse = false;
					Match3GameSingleton.itemsController.addItem(targetData, itemsChangeHandler, itemsChangeErrorHandler);
				}
				_level.shovelInUse = _shovelInUse;
				Debug.Log("onShovel");
			}
		}

		/// <summary>
		/// During a tutorial step, the tap goes to the tutorial window and settings stay closed.
		/// </summary>
		public void openSettings()
		{
			if( _tutorialStep != null )
			{
				tutorialWindow.click();
				return;
			}
			Match3GameSingleton.game.openSettings();
		}
		
		public bool shovelInUse
		{
			get { return _shovelInUse; }
		}

		/// <summary>
		/// Writes the value to both fields and resets both tutorial counters, so stepStarted looks
		/// up steps again from number 0. Any shown step's window is hidden.
		/// </summary>
		public int stepsLeft
		{
			set
			{
				stepsField.text = value.ToString();
				timeField.text = value.ToString();
				_tutorialStepNumber = DEFAULT_STEP_NUMBER;
				_levelStep = DEFAULT_STEP_NUMBER;
				if( _tutorialStep != null )
				{
					tutorialWindow.hide();
				}
			}
		}
		
		/// <summary>
		/// Skips the lookup once the level is won, or when a lookup already ran for this move
		/// count.
		/// </summary>
		public void stepStarted()
		{
			if( _level.success || _levelStep == _level.stepsNumber )
			{
				return;
			}
			nextTutorialStep( false );
		}
		
		/// <summary>
		/// Clamps negatives to 0, divides by 1000 and rounds up. For example, 1500 shows 2, 1000
		/// shows 1 and -300 shows 0.
		/// </summary>
		public float timeLeft
		{
			set
			{
				if( value < 0 )
				{
					value = 0;
				}
				stepsField.text = Math.Ceiling( value / 1000 ).ToString();
				timeField.text = Math.Ceiling( value / 1000 ).ToString();
			}
		}

		public int levelNumber
		{
			set
			{
				levelField.text = value.ToString();
			}
		}
		
		public int coins
		{
			set
			{
				coinsField.text = value.ToString();
			}
		}
		
		/// <summary>
		/// True shows the coins and hides the targets, and false does the reverse; a missing
		/// container is skipped.
		/// </summary>
		public bool success
		{
			set
			{
				if( coinsContainer != null )
				{
					coinsContainer.SetActive( value );
				}
				if( targetsContainer != null )
				{
					targetsContainer.SetActive( !value );
				}
			}
		}

		/// <summary>
		/// Clamps the value to at most 1 and queues it. Immediate mode plays the oldest queued
		/// value, which is not always this one.
		/// </summary>
		public void setLightning( float value, bool immediate )
		{
			if( value > 1 )
			{
				value = 1;
			}
			_lightningQueue.Add( value );
			if( immediate )
			{
				animateLightning();
			}
		}
		
		/// <summary>
		/// Takes one queued value per call. DOKill(true) completes any running fill first. When the
		/// tween starts, lightningReady is set true only if the value reached 1, and an empty queue
		/// sets it false.
		/// </summary>
		public void animateLightning()
		{
			if( _lightningQueue.Count == 0 )
			{
				_level.lightningReady = false;
				return;
			}
			float value = _lightningQueue[0];
			TweenCallback callback = ()=>
			{
				_level.lightningReady = value >= 1;
			};
			_lightningQueue.RemoveAt( 0 );
			lightningBar.DOKill( true );
			lightningBar.DOFillAmount( value, 0.5f ).OnStart( callback );
		}

		/// <summary>
		/// Instantiates the prefab's DisplayTarget, parents it under targetsContainer keeping its
		/// local layout, and assigns it as the target's renderer.
		/// </summary>
		private void addTarget( TargetItem target )
		{
			DisplayTarget renderer = Instantiate(targetItemPrefab).GetComponent<DisplayTarget>();
			renderer.gameObject.name = "DisplayTarget";
			renderer.transform.SetParent( targetsContainer.transform, false );
			target.renderer = renderer;
		}
		
		/// <summary>
		/// Fades the shadow to black at about 0.39 alpha over 0.5 seconds.
		/// </summary>
		public void hide()
		{
			shadow.DOKill();
			shadow.DOColor( new Color(0, 0, 0, 0.39215687f), 0.5f );
		}
		
		/// <summary>
		/// Stops any running fade and clears the shadow at once.
		/// </summary>
		public void show()
		{
			shadow.DOKill();
			shadow.color = new Color( 0, 0, 0, 0 );
		}
		
		/// <summary>
		/// Drops the level and resets the counters, but leaves the static tutorial window alive.
		/// The this != null check uses Unity's overloaded comparison, so a destroyed component
		/// skips Destroy.
		/// </summary>
		public void dispose()
		{
			_level = null;
			_tutorialStepNumber = DEFAULT_STEP_NUMBER;
			_levelStep = DEFAULT_STEP_NUMBER;
			if( this != null && gameObject != null )
			{
				Destroy( gameObject );
			}
		}
	}
}
