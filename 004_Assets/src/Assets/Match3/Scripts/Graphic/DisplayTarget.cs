/*
 * Shows one level target: its icon, a progress text and a completion marker. updateItem adopts the
 * target's icon and syncs the count. move flies a copy of a collected item to that icon and steps
 * the count only on landing, so the number advances with each arrival. Targets marked residue
 * count down instead of up, and they finish once complete falls to amount.
 */
using Assets.Match3.Scripts.Constants;
using Assets.Match3.Scripts.Events;
using Assets.Match3.Scripts.Managers;
using Assets.Match3.Scripts.StaticData;
using Assets.Match3.Scripts.Utilities;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.Match3.Scripts.Graphic
{
	public class DisplayTarget : DisplayObject
	{
		public GameObject container;
		public TMPro.TextMeshProUGUI textField;
		public NumTweenTextController tweenTextController;
		public GameObject complete;
		
		private TargetItem _item;
		private DisplayObject _renderer;
		private int _amount;
		private int _complete;
		private bool _finished;
		private bool _inMove;
		private bool _animationInProgress;

		public TargetItem item
		{
			get
			{
				return _item;
			}
			set
			{
				_item = value;
			}
		}

		/// <summary>
		/// Once finished, the view ignores changes. While a flight is in progress, the count is
		/// left for the landing to update.
		/// </summary>
		public void updateItem()
		{
			if( _finished )
			{
				return;
			}
			if( _renderer != item.icon )
			{
				for( int i = container.transform.childCount - 1; i >= 0; i-- )
				{
					GameObject child = container.transform.GetChild( i ).gameObject;
					Destroy( child );
				}
				_renderer = item.icon;
				_renderer.transform.SetParent( container.transform, false );
			}
			if( !_inMove )
			{
				setAmount( true );
			}
		}

		/// <summary>
		/// Runs only when amount or complete differs from the shown values. Forced calls copy
		/// complete from the item. Unforced calls move one unit, +1 normally or -1 for residue. For
		/// example, with 3 shown and the item at 5, two landings show 4 and then 5.
		/// </summary>
		private void setAmount( bool force = false )
		{
			if( item.amount != _amount || item.complete != _complete )
			{
				_amount = item.amount;
				_complete = force ? item.complete : _complete + ( !item.residue ? 1 : -1 );
				tweenTextController.setText( _complete, _amount );
				if( !item.residue )
				{
					_finished = item.complete >= item.amount;
				}
				else
				{
					_finished = item.complete <= item.amount;
				}
				if( _finished )
				{
					if( complete != null )
					{
						complete.SetActive( true );
					}
					if( textField != null )
					{
						textField.gameObject.SetActive( false );
					}
				}
			}
		}

		public void move( GameItem item )
		{
			// A target already finished gets no flight.
			if( !_item.residue ? _item.complete >= _item.amount : _item.complete <= _item.amount )
			{
				return;
			}
			DisplayObject renderer = null;
			_inMove = true;
			
			Timers.OnTimerHandler animationCompleteHandler = sender=>
			{
				_animationInProgress = false;
			};
			UnityEvent onComplete = new UnityEvent();
			// On landing, the handler steps the count and pulses the icon prefab at most once per
			// 0.5 seconds. It then clears the in-move flag and disposes the flying copy.
			UnityAction complete = ()=>
			{
				setAmount();
				if( !_animationInProgress )
				{
					Transition.targetReceive( ((DisplayItem)_renderer).prefab );
					_animationInProgress = true;
					Timers.addTimer( new SimpleTimer( 0.5f, animationCompleteHandler ), this );
				}
				_inMove = false;
				renderer.dispose();
			};
			UnityAction show = ()=>
			{
				renderer.gameObject.SetActive( true );
			};
			
			renderer = item.getRenderer( Catalogue.stage );
			renderer.gameObject.SetActive( false );
			// Uses the icon's world scale as the copy's local scale.
			renderer.transform.localScale = item.icon.transform.lossyScale;
			renderer.transform.position = new Vector3
			(
				item.icon.transform.position.x,
				item.icon.transform.position.y,
				item.icon.transform.position.z-15
			);
			onComplete.AddListener( complete );
			UnityEvent onStart = new UnityEvent();
			onStart.AddListener( show );
			// Free collectable actors use the collectable path instead of the plain move.
			if( item.staticObject.isSubtype( ItemSubtype.COLLECTABLE_FREE_ACTOR ) )
			{
				Transition.moveToTargetCollectable
				( 
					renderer, 
					_renderer.transform.position.x, 
					_renderer.transform.position.y, 
					EffectType.MOVE_TO_TARGET.init(item.data), 
					onComplete, 
					onStart 
				);
			}
			else
			{
				Transition.moveToTarget
				( 
					renderer, 
					_renderer.transform.position.x, 
					_renderer.transform.position.y, 
					EffectType.MOVE_TO_TARGET.init(item.data), 
					onComplete, 
					onStart 
				);
			}
		}

		/// <summary>
		/// Clears both references before the base disposal.
		/// </summary>
		public override void dispose()
		{
			_item = null;
			_renderer = null;
			base.dispose();
		}
	}
}
