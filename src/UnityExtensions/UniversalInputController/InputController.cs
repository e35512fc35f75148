/*
 * Collects keyboard actions and touches each frame and hands them to registered receivers in
 * priority order. Receivers subscribe with the action codes they handle, and each code maps to a
 * key through a shared 256-slot table. Every change to subscribers or keys re-sorts the list and
 * rebuilds the sets of actions and keys that are polled. Update moves all hits to End, returns
 * those still held to Hold, delivers them, then drops what stayed at End. ScreenHit stores
 * positions in viewport units and can average recent moves over a ring buffer sized by
 * ScreenHitsMovesSmoothSpan.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityExtensions.MonoBehaviourExtended;

namespace UnityExtensions.UniversalInputController
{
#region Singletone controller
	internal class InputController : Singletone<InputController>
	{
		#region Public interface

		internal static bool LockMouseCursor = false;
		internal static bool ShowDebugInfo = false;
		internal static byte ScreenHitsMovesSmoothSpan = 0;
		
		internal static void SubscribeMe(iUserInputReceiver subscriber, params byte[] handlingActions)
		{
			// Subscribing the same receiver again replaces its earlier entry and action list.
			instance.RegisterSubscriber(new Subscriber(subscriber, handlingActions));
		}

		internal static void UnsubscribeMe(iUserInputReceiver subscriber)
		{
			instance.UnregisterSubscriber(subscriber);
		}

		internal static void DefineActionKey(Enum actionCode, KeyCode key)
		{
			// Only the first byte is used, and Convert.ToByte throws for enum values outside
			// 0..255.
			DefineActionKey(EnumsToBytes(actionCode)[0],key);
		}

		internal static void DefineActionKey(byte actionCode, KeyCode key)
		{
			definedActionKeys[actionCode] = key;
			// Rebuilding the handling sets makes Update poll the new key from the next frame on.
			instance.SortSubscribersAndUpdateHandlingKeys();
		}

		internal static void DefineActionKeys(KeyCode[] keys)
		{
			definedActionKeys = keys;
			instance.SortSubscribersAndUpdateHandlingKeys();
		}

		internal static KeyCode DefinedActionKey(Enum actionCode)
		{
			return DefinedActionKey(Convert.ToByte(actionCode));
		}

		internal static KeyCode DefinedActionKey(byte actionCode)
		{
			return definedActionKeys[actionCode];
		}

		/// <summary>
		/// Returns a copy, so callers cannot change the table without going through the re-sort
		/// above.
		/// </summary>
		internal static KeyCode[] DefinedActionKeys { get { return (KeyCode[])definedActionKeys.Clone(); } }

		internal static byte[] EnumsToBytes(params Enum[] enums)
		{
			byte[] rtrn = new byte[enums.Length];
			for (int i = 0; i < enums.Length; i++)
			{
				rtrn[i] = Convert.ToByte(enums[i]);
			}
			return rtrn;
		}
		#endregion

		List<Subscriber> subscribers = new List<Subscriber>();

		HashSet<byte> handlingActions = new HashSet<byte>();

		HashSet<KeyCode> handlingKeyCodes = new HashSet<KeyCode>();

		/// <summary>
		/// Indexed by action byte, so 256 slots cover every possible code; slots never set hold
		/// KeyCode.None.
		/// </summary>
		static KeyCode[] definedActionKeys = new KeyCode[256];

		List<ScreenHit> currentScreenHits = new List<ScreenHit>();

		List<KeyboardHit> currentKeyboardHits = new List<KeyboardHit>();

		void Start()
		{
			DontDestroyOnLoad(gameObject);
		}

		void OnGUI()
		{
			// Draws only during repaint and only with ShowDebugInfo on; Y-reverted positions are
			// used because GUI coordinates start at the top.
			if (Event.current.type != EventType.Repaint || !ShowDebugInfo) return;
			GUI.skin = UnityExtensions.ProceduralAssets.ProceduralAssets.GUISkin;
			foreach (var hit in currentScreenHits)
			{
				GUI.Box(new Rect(hit.ScreenPositionYRevertedCurrent.x, hit.ScreenPositionYRevertedCurrent.y, 350, 40), hit.ToString());
			}
			int keyHitIndex = 0;
			foreach (var hit in currentKeyboardHits)
			{
				// Key hit boxes are stacked 30 pixels apart around mid-height: with 3 hits the
				// first box sits at half the screen height minus 45.
				GUI.Box(new Rect(10, Screen.height * .5f - currentKeyboardHits.Count * 15 + 30 * keyHitIndex, 200, 25), hit.ToString());
				keyHitIndex++;
			}
		}

		void Update()
		{
			if (Screen.lockCursor != LockMouseCursor) Screen.lockCursor = LockMouseCursor;
		
			#region Keyboard events
			// New phase for previous keyboard hits
			currentKeyboardHits.ForEach(x => x.SetNewPhase(HitPhases.End));
			// New phase for current hits
			// Store all current pressed keycodes
			var pressedKeys = new HashSet<KeyCode>(handlingKeyCodes);
			// Polls only keys some subscriber needs and keeps those held this frame.
			pressedKeys.RemoveWhere(x => !Input.GetKey(x));
		
			// Actions on previous hits
			var pressedActions = new HashSet<byte>(handlingActions);
			// An action counts as pressed when its mapped key is held, so several actions sharing
			// one key all fire together.
			pressedActions.RemoveWhere(x => !pressedKeys.Contains(definedActionKeys[x]));
			foreach (var action in pressedActions)
			{
				var hits = currentKeyboardHits.FindAll(x => x.ActionCode == action);
				// An action pressed for the first time gets a new KeyboardHit with no ID; an
				// existing one goes from End back to Hold, so only released actions are left at
				// End.
				if(hits.Count == 0)currentKeyboardHits.Add(new KeyboardHit(null, action));
				else hits.ForEach(x => x.SetNewPhase(HitPhases.Hold));
			}
			#endregion

			#region  Touch/mouse events
			// New phase for previous screen hits
			currentScreenHits.ForEach(x => x.SetNewPhase(HitPhases.End));
			// New phase for current hits
			foreach (var touch in Input.touches)
			{
				// Pixels are divided by the screen size, so (540, 960) on a 1080x1920 screen
				// becomes (0.5, 0.5).
				var pos = new Vector2(touch.position.x / Screen.width, touch.position.y / Screen.height);
				// A Began touch never matches, so a reused finger ID starts a fresh hit, while the
				// old hit with that ID stays at End and is dropped.
				var existingTouch = currentScreenHits.Find(x => x.HitID == touch.fingerId && touch.phase != TouchPhase.Began);
				if (existingTouch == null)
				{
					existingTouch = new ScreenHit((uint)touch.fingerId, pos, HitTypes.Touch);
					currentScreenHits.Add(existingTouch);
				}
				else
				{
					existingTouch.SetNewPhase(HitPhases.Hold);
					// The new position goes through the smoothing in SetNewPosition rather than
					// being stored raw.
					existingTouch.SetNewPosition(pos);
				}
			}
			#endregion

			#region Subscribers calls
			// Here it is decided wich subscriber object will receive the screen hits and wich keyboard hits
			// Object with highest priority recieves hits first, then resulted hits are grabbed from hits list,
			// and other objects receive remains. If near object grabbed one of the hit, it is marked as grabbed,
			// and so it is visible to objects with lower priority, which hit is grabbed by near object.
			// A copy is walked, so a receiver may subscribe or unsubscribe from inside its handler.
			foreach(var subscriber in subscribers.ToArray())
			{
				// Skips null entries and destroyed MonoBehaviours; Unity's overloaded == makes a
				// destroyed component compare equal to null.
				if (subscriber == null)
				{
					continue;
				}
				if ((subscriber.SubscriberInstance is MonoBehaviour) && ((subscriber.SubscriberInstance as MonoBehaviour) == null))
				{
					continue;
				}

				// Screen hits go to every subscriber unless another one grabbed them, while key
				// hits must also match one of this subscriber's actions.
				var grabbedScreenHits = currentScreenHits.FindAll(x => x.HitGrabber == subscriber.SubscriberInstance || x.HitGrabber == null);
				var grabbedKeyHits = currentKeyboardHits.FindAll(x => (x.HitGrabber == subscriber.SubscriberInstance || x.HitGrabber == null) && subscriber.HandlingActions.Contains(x.ActionCode));

				// HandleUserInputsNone is called on frames with nothing to deliver, so each live
				// receiver is called once per frame.
				if (grabbedScreenHits.Count > 0 || grabbedKeyHits.Count > 0) subscriber.SubscriberInstance.HandleUserInputs(grabbedScreenHits, grabbedKeyHits);
				else subscriber.SubscriberInstance.HandleUserInputsNone();
			}
			#endregion

			// Remove all hits, that are in "End" phase
			currentScreenHits.RemoveAll(x => x.HitPhase == HitPhases.End);
			// Removal comes after delivery, so subscribers still receive End-phase hits on the
			// frame a key or finger is released.
			currentKeyboardHits.RemoveAll(x => x.HitPhase == HitPhases.End);
		}

		void RegisterSubscriber(Subscriber subscriber)
		{
			// Unregister subscriber, if it was already contained, to add new Subscriber object with another handling keys, og something like it
			subscribers.RemoveAll(x => x.SubscriberInstance == subscriber.SubscriberInstance);
			subscribers.Add(subscriber);
			SortSubscribersAndUpdateHandlingKeys();
		}

		void UnregisterSubscriber(iUserInputReceiver subscriber)
		{
			subscribers.RemoveAll(x => x.SubscriberInstance == subscriber);
			SortSubscribersAndUpdateHandlingKeys();
		}

		void SortSubscribersAndUpdateHandlingKeys()
		{
			// Remove nullified (without references) subscribers
			subscribers.RemoveAll(x => (x.SubscriberInstance == null) || ((x.SubscriberInstance is MonoBehaviour) && ((x.SubscriberInstance as MonoBehaviour) == null)));
			
			// Sort uses Subscriber.CompareTo, ascending by priority byte, so a receiver with value
			// 0 is served before one with 5.
			subscribers.Sort();

			// Update universal handling keys list
			handlingKeyCodes = new HashSet<KeyCode>();
			handlingActions = new HashSet<byte>();
			string debstr = "UniversalInputController current state: ";
			foreach (var subscriber in subscribers)
			{
				foreach (var action in subscriber.HandlingActions)
				{
					handlingActions.Add(action);
					// An action whose key is KeyCode.None stays in the handled set but logs an
					// error and can never fire, because None is never polled.
					if (DefinedActionKeys[action] != KeyCode.None) handlingKeyCodes.Add(DefinedActionKeys[action]);
					else Debug.LogError(string.Format("action code {0} is not registered in defined actions", action));
				}
				
				debstr += string.Format("{0} (ord:{1}) => ", subscriber.SubscriberInstance.GetType(), subscriber.SubscriberPriority);
			}
			debstr += string.Format("| keys handling: {0}", handlingKeyCodes.Count);
			Debug.Log(debstr);
		}
	}

	#region Subscriber class
	/// <summary>
	/// Pairs a receiver with its own copy of the action codes; a null array becomes an empty list.
	/// </summary>
	internal class Subscriber : IComparable<Subscriber>
	{
		internal Subscriber(iUserInputReceiver SubscriberInstance, byte[] HandlingKeys)
		{
			this.SubscriberInstance = SubscriberInstance;
			HandlingActions = HandlingKeys == null ? new List<byte>() : new List<byte>(HandlingKeys);
		}
	
		internal iUserInputReceiver SubscriberInstance { get; private set; }
		internal byte SubscriberPriority { get { return SubscriberInstance.UniversalInputSubscriberPriority; } }
		internal List<byte> HandlingActions { get; private set; }
	
		public int CompareTo(Subscriber otherSubscriber)
		{
			// A null other, or one without an instance, gives -1 and ranks this first; a null own
			// instance gives 1; otherwise priority 2 against 7 compares negative.
			if (otherSubscriber == null) return 0.CompareTo(1);
			if (otherSubscriber.SubscriberInstance == null) return 0.CompareTo(1);
			if (SubscriberInstance == null) return (1).CompareTo(0);
			return SubscriberPriority.CompareTo(otherSubscriber.SubscriberPriority);
		}
	}
	#endregion
#endregion
	public class KeyboardHit : Hit
	{
		/// <summary>
		/// Keyboard hits always carry zero power and are told apart by action code.
		/// </summary>
		internal KeyboardHit(uint? HitID, byte ActionCode) : base(HitID, 0)
		{
			this.ActionCode = ActionCode;
		}
		internal byte ActionCode { get; private set; }
	
		public override string ToString()
		{
			return string.Format("[{0}] actionCode:{1}", HitID, ActionCode);
		}
	}
	public class ScreenHit : Hit
	{
		/// <summary>
		/// Ring buffer of recent raw positions; it stays empty until SetNewPosition sees a span
		/// that differs from zero.
		/// </summary>
		Vector2[] viewportPositionsHistory = new Vector2[0];
		byte screenHitsMovesSmoothSpan, nextHistoryIndexToWrite, historyOccupancy;
		internal ScreenHit(uint? HitID, Vector2 ViewportPositionStart, HitTypes HitType, float HitPower = 0) : base(HitID, HitPower)
		{
			this.ViewportPositionStart = ViewportPositionStart;
			ViewportPositionCurrent = ViewportPositionStart;
			ViewportPositionPrevious = ViewportPositionStart;
			this.HitType = HitType;
		}
	
		#region ScreenPosition & ScreenPositionYReverted
		internal Vector2 ViewportPositionPrevious { get; private set; }
		internal Vector2 ViewportPositionCurrent { get; private set; }
		internal Vector2 ViewportPositionStart { get; private set; }
		internal Vector2 ViewportPositionOffsetFromStart { get { return ViewportPositionCurrent - ViewportPositionStart; } }
		internal Vector2 ViewPortPositionOffsetFromPrevious { get { return ViewportPositionCurrent - ViewportPositionPrevious; } }
		
		internal Vector2 ScreenPositionPrevious { get { return new Vector2(ViewportPositionPrevious.x * Screen.width, ViewportPositionPrevious.y * Screen.height); } }
		internal Vector2 ScreenPositionCurrent { get { return new Vector2(ViewportPositionCurrent.x * Screen.width, ViewportPositionCurrent.y * Screen.height); } }
		internal Vector2 ScreenPositionStart { get { return new Vector2(ViewportPositionStart.x * Screen.width, ViewportPositionStart.y * Screen.height); } }
		internal Vector2 ScreenPositionOffsetFromStart { get { return new Vector2(ViewportPositionOffsetFromStart.x * Screen.width, ViewportPositionOffsetFromStart.y * Screen.height); } }
		internal Vector2 ScreenPositionOffsetFromPrevious { get { return new Vector2(ViewPortPositionOffsetFromPrevious.x * Screen.width, ViewPortPositionOffsetFromPrevious.y * Screen.height); } }

		/// <summary>
		/// Flips Y from input space, which starts at the bottom, to GUI space: on a 1920-high
		/// screen, y 300 becomes 1620.
		/// </summary>
		internal Vector2 ScreenPositionYRevertedPrevious { get { var pos = ScreenPositionPrevious; return new Vector2(pos.x, Screen.height - pos.y); } }
		internal Vector2 ScreenPositionYRevertedCurrent { get { var pos = ScreenPositionCurrent; return new Vector2(pos.x, Screen.height - pos.y); } }
		internal Vector2 ScreenPositionYRevertedStart { get { var pos = ScreenPositionStart; return new Vector2(pos.x, Screen.height - pos.y); } }
		internal Vector2 ScreenPositionYRevertedOffsetFromStart { get { var pos = ScreenPositionOffsetFromStart; return new Vector2(pos.x, Screen.height - pos.y); } }
		internal Vector2 ScreenPositionYRevertedOffsetFromPrevious { get { var pos = ScreenPositionOffsetFromPrevious; return new Vector2(pos.x, Screen.height - pos.y); } }
		#endregion

		internal HitTypes HitType { get; private set; }
		internal bool IsMouseButton { get { return HitType == HitTypes.MouseLeft || HitType == HitTypes.MouseRight || HitType == HitTypes.MouseMiddle; } }
		internal bool IsMouseButtonOrTouch { get { return IsMouseButton || HitType == HitTypes.Touch; } }

		internal void SetNewPosition(Vector2 ViewportPositionCurrent)
		{
			#region Create new positions array if ScreenHitsMovesSmoothSpan was changed (or at start)
			// The buffer is recreated and emptied whenever the static span differs from the one
			// captured here, so changing the span during a touch restarts smoothing.
			if (screenHitsMovesSmoothSpan != InputController.ScreenHitsMovesSmoothSpan)
			{
				screenHitsMovesSmoothSpan = InputController.ScreenHitsMovesSmoothSpan;
				viewportPositionsHistory = new Vector2[screenHitsMovesSmoothSpan];
				nextHistoryIndexToWrite = 0;
				historyOccupancy = 0;
			}
			#endregion

			#region Store previous position and store new position in history list
			// Previous takes the last smoothed value, not the last raw one.
			ViewportPositionPrevious = this.ViewportPositionCurrent;
			// Spans of 0 or 1 turn smoothing off, and the raw position is used.
			if (screenHitsMovesSmoothSpan > 1)
			{
				viewportPositionsHistory[nextHistoryIndexToWrite] = ViewportPositionCurrent;
				if (historyOccupancy < screenHitsMovesSmoothSpan) historyOccupancy += 1;
				// Wraps the write index, so with a span of 3 it runs 0, 1, 2, 0.
				nextHistoryIndexToWrite = (byte)(nextHistoryIndexToWrite + 1 == screenHitsMovesSmoothSpan ? 0 : nextHistoryIndexToWrite + 1);
			#endregion

				#region Calculate aritmetical avarage of history
				var posHistorySum = Vector2.zero;
				for (byte i = 0; i < historyOccupancy; i++) posHistorySum += viewportPositionsHistory[i];
				// Averages only filled slots: after two moves with a span of 4, slots 0 and 1 are
				// summed and divided by 2.
				this.ViewportPositionCurrent = posHistorySum / historyOccupancy;
				#endregion
			}
			else
			{
				this.ViewportPositionCurrent = ViewportPositionCurrent;
			}
		}

		public override string ToString()
		{
			return string.Format("[{0}] pos:{1} type:{4} pow:{2:f1}\ngrab:{3}", HitID, ScreenPositionCurrent, HitPower, HitGrabber == null ? "no" : HitGrabber.GetType().ToString(), this.HitType);
		}
	}
}
