/*
 * Drives an orbit camera around a focus transform. Initialize must run before the first Update: it
 * stores the view settings and view-change callback and creates the camera object this node moves.
 * Start subscribes the node to the input controller, whose HandleUserInputs calls turn mouse drag,
 * scroll wheel, one-finger drag and two-finger pinch into new pitch, yaw and distance, dropping
 * any proposed view that a raycast finds blocked. Update then places the camera each frame,
 * pulling it in front of obstacles, and reports how far the view changed.
 */
using UnityEngine;
using UnityExtensions.NodeSystem;
using UnityExtensions.UniversalInputController;
using Zaltabex.CustomEventArgs;
using Zaltabex.Lists;
using System.Collections.Generic;
using System;

namespace Zaltabex.Nodes
{
	public class CameraNode : NodeBase, iUserInputReceiver
	{
		Transform cameraFocusPoint;
		Action<CameraViewChanged> onCameraViewChanged;

		/// <summary>
		/// Pitch range in degrees; yaw is unbounded and wrapped into 0..360.
		/// </summary>
		const float maxXAngle = 80;
		const float minXAngle = -45;

		[Obsolete]
		const float dummyDistanceCorrector = 12;

		/// <summary>
		/// Viewport offsets are fractions of the screen, so dragging half the width with the mouse
		/// turns the yaw by 0.5 * 200 = 100 degrees.
		/// </summary>
		const float mouseCamSlideSpeed = 200;
		/// <summary>
		/// Each scroll unit scales distance by 1.01^-25, about 0.78, so one positive unit zooms in
		/// by about 22%.
		/// </summary>
		const float mouseCamZoomSpeed = 25;
		const float touchCamSlideSpeed = 150;

		/// <summary>
		/// Defaults until Initialize replaces them with the caller's limits.
		/// </summary>
		float minDistance = 1;
		float maxDistance = 10;

		float currentXAngle = 15;
		float currentYAngle = 30;
		float currentDistance = 5;
		Camera cameraInstance;
		Transform cameraTrasform;
		Vector2 cameraViewRectCenterOffset = Vector2.zero;

		/// <summary>
		/// Values from the last Update, used to measure the change reported to the callback.
		/// </summary>
		float previousXAngle;
		float previousYAngle;
		float previousDistance;
		Vector2 previousCameraViewRectCenterOffset = Vector2.zero;

		public byte UniversalInputSubscriberPriority
		{
			get
			{
				return 100;
			}
		}

		internal void Initialize(
			Transform cameraFocusPoint,
			Vector3 cameraAngle,
			float cameraDistance,
			float minCameraDistance,
			float maxCameraDistance,
			Action<CameraViewChanged> onCameraViewChanged)
		{
			this.cameraFocusPoint = cameraFocusPoint;
			this.currentXAngle = previousXAngle = cameraAngle.x;
			this.currentYAngle = previousYAngle = cameraAngle.y;
			this.currentDistance = previousDistance = cameraDistance;
			this.minDistance = minCameraDistance;
			this.maxDistance = maxCameraDistance;
			this.onCameraViewChanged = onCameraViewChanged;

			GameObject cameraInstance = new GameObject("SceneCamera");
			this.cameraTrasform = cameraInstance.transform;

			// The camera lives on its own GameObject, which OnDestroy removes along with this
			// node.
			this.cameraInstance = cameraInstance.AddComponent<Camera>();
			this.cameraInstance.depth = -5;
			this.cameraInstance.cullingMask = Layers.Mask_SceneCamera;
		}

		internal void OnViewRectChanged(Rect newRect)
		{
			// Pixel offset of the rect center from the screen center; for a 1920x1080 screen and a
			// rect centered at (1200, 540) it is (240, 0).
			cameraViewRectCenterOffset = newRect.center - new Vector2(Screen.width, Screen.height) * .5f;
		}

		protected override void Start()
		{
			base.Start();
			InputController.SubscribeMe(this);
		}

		protected override void Update()
		{
			base.Update();

			Quaternion rotation = Quaternion.Euler(currentXAngle, currentYAngle, 0);
			// The offset is scaled by tan(fov/2) * 2 / Screen.height, the size of one pixel at
			// unit distance, which tilts the look line so the focus point lands at the view rect's
			// center instead of the screen center.
			Vector3 rotatedDirectionVector
				= rotation *
				(Vector3.back - new Vector3(cameraViewRectCenterOffset.x, -cameraViewRectCenterOffset.y, 0)
				* Mathf.Tan(cameraInstance.fieldOfView * .5f * Mathf.Deg2Rad) * 2 / Screen.height);
			float targetDistance = currentDistance * dummyDistanceCorrector;

			RaycastHit hit;
			// On a hit the camera is pulled in to 95% of the hit distance, so it stays just in
			// front of the obstacle.
			if (Physics.Raycast(cameraFocusPoint.position, rotatedDirectionVector, out hit, targetDistance, Layers.Mask_CameraBlockGoThrough))
			{
				// The stored currentDistance is left as is, so the camera moves back out once the
				// obstacle clears.
				targetDistance = hit.distance * 0.95f;
			}

			cameraTrasform.rotation = rotation;
			cameraTrasform.position = cameraFocusPoint.position + (rotatedDirectionVector * targetDistance);

			// Reports relative zoom change (e.g. 5 to 10 gives 1) and angle change, with yaw
			// wrapped into 0..180 so 350 to 10 counts as 20. The previous values start as the
			// initial view, so the first frame reports no change.
			onCameraViewChanged(new CameraViewChanged((previousDistance > currentDistance ? previousDistance / currentDistance : currentDistance / previousDistance) - 1,
				Mathf.Abs(Mathf.Repeat(previousYAngle - currentYAngle - 180, 360) - 180) + Mathf.Abs(previousXAngle - currentXAngle)));

			previousYAngle = currentYAngle;
			previousXAngle = currentXAngle;
			previousDistance = currentDistance;
			previousCameraViewRectCenterOffset = cameraViewRectCenterOffset;
		}

		protected override void OnDebugGUI()
		{

		}

		protected override void OnFinalGUIStart()
		{

		}

		protected override void OnFinalGUIFinish()
		{

		}

		public void HandleUserInputs(List<ScreenHit> ScreenHits, List<KeyboardHit> KeyboardHits)
		{
			float deltaAngleX = 0;
			float deltaAngleY = 0;
			float distanceChangeAbsolute = 0;
			float touchDistance = 1;

			// Only presses that begin this frame are claimed; a held button counts only if this
			// node grabbed it when it began.
			ScreenHits.FindAll(x => x.HitType == HitTypes.MouseLeft && x.HitPhase == HitPhases.Begin).ForEach(x => x.Grab(this));
			ScreenHit hit0Hold = ScreenHits.Find(x => x.HitType == HitTypes.MouseLeft && x.HitPhase == HitPhases.Hold && x.HitGrabber == this);

			if (hit0Hold != null)
			{
				deltaAngleX -= hit0Hold.ViewPortPositionOffsetFromPrevious.y * mouseCamSlideSpeed;
				deltaAngleY += hit0Hold.ViewPortPositionOffsetFromPrevious.x * mouseCamSlideSpeed;
			}

			ScreenHits.FindAll(x => x.HitType == HitTypes.MouseScrollWheel).ForEach(x => x.Grab(this));
			ScreenHits.FindAll(x => x.HitType == HitTypes.MouseScrollWheel && x.HitGrabber == this).
				ForEach(x => { distanceChangeAbsolute -= x.HitPower * mouseCamZoomSpeed; });

			ScreenHits.FindAll(x => x.HitType == HitTypes.Touch && x.HitPhase == HitPhases.Begin).ForEach(x => x.Grab(this));

			List<ScreenHit> fingerHits = ScreenHits.FindAll(x => x.HitType == HitTypes.Touch && x.HitGrabber == this && x.HitPhase != HitPhases.End);

			if (fingerHits.Count == 1)
			{
				deltaAngleX -= fingerHits[0].ViewPortPositionOffsetFromPrevious.y * touchCamSlideSpeed;
				deltaAngleY += fingerHits[0].ViewPortPositionOffsetFromPrevious.x * touchCamSlideSpeed;
			}
			else if (fingerHits.Count == 2)
			{
				float oldDistance = Vector2.Distance(fingerHits[0].ScreenPositionPrevious, fingerHits[1].ScreenPositionPrevious);
				float newDistance = Vector2.Distance(fingerHits[0].ScreenPositionCurrent, fingerHits[1].ScreenPositionCurrent);
				// Spreading the fingers from 100 to 200 pixels apart gives 0.5 and halves the
				// distance; pinching them together moves the camera out.
				touchDistance *= oldDistance / newDistance;
			}

			float x2 = Mathf.Clamp(currentXAngle + deltaAngleX, minXAngle, maxXAngle);
			// Wraps yaw, so 350 plus a 20 degree drag gives 10.
			float y2 = Mathf.Repeat(currentYAngle + deltaAngleY, 360);
			// The scroll and pinch factors multiply, and the result is clamped to the range given
			// to Initialize.
			float d2 = Mathf.Clamp(currentDistance * Mathf.Pow(1.01f, distanceChangeAbsolute) * touchDistance, minDistance, maxDistance);

			Quaternion rotation = Quaternion.Euler(x2, y2, 0);
			Vector3 rotatedDirectionVector
				= rotation
				* (Vector3.back - new Vector3(cameraViewRectCenterOffset.x, -cameraViewRectCenterOffset.y, 0)
				* Mathf.Tan(cameraInstance.fieldOfView * .5f * Mathf.Deg2Rad) * 2 / Screen.height);

			float corrected2 = d2 * dummyDistanceCorrector;

			RaycastHit hit;
			// Unlike Update, a blocked proposal is rejected outright: angles and distance all keep
			// their previous values for this input.
			if (Physics.Raycast(cameraFocusPoint.position, rotatedDirectionVector, out hit, corrected2, Layers.Mask_CameraBlockGoThrough))
			{
				return;
			}

			currentXAngle = x2;
			currentYAngle = y2;
			currentDistance = d2;
		}

		public void HandleUserInputsNone() { }

		protected override void OnDestroy()
		{
			base.OnDestroy();
			// Guards against Initialize never having run, when there is no camera object to
			// remove.
			if (cameraTrasform)
			{
				Destroy(cameraTrasform.gameObject);
			}
		}
	}
}
