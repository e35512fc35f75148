/*
 * Runs an in-game tutorial as a coroutine that steps through tutorialSteps, set in the Inspector,
 * and shows each step's localized text. StartTutorial skips queue or video steps when those
 * features are off, then starts one coroutine per step type and waits for it to end. Most steps
 * reset the overlays and wait a frame. They then lift a target button out of its hierarchy with
 * Select and wait until its ButtonListener reports a click. Other steps wait for
 * OnAnimationFinished, which outside code calls, or for enough camera rotation or zoom from
 * Engine.CameraViewChanged. FinishTutorial stops every coroutine and clears the overlays.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Zaltabex.Core;
using Zaltabex.Nodes;
using Zaltabex.UI;
using UnityEngine;
using UnityExtensions.GUIHelpers;
using UnityExtensions.NodeSystem;

namespace Zaltabex.UI
{
	public class TutorialUI : MonoBehaviour
	{
		/// <summary>
		/// Holds the intro key, step keys 0 through 25 and the finish key, 28 entries in all.
		/// </summary>
		[HideInInspector]
		public static string[] tutorialStepLocalizationIDs = new string[]
		{
			"tutorial_intro",
			
			"tutorial_step_0",
			"tutorial_step_1",
			"tutorial_step_2",
			"tutorial_step_3",
			"tutorial_step_4",
			"tutorial_step_5",
			"tutorial_step_6",
			"tutorial_step_7",
			"tutorial_step_8",
			"tutorial_step_9",
			"tutorial_step_10",
			"tutorial_step_11",
			"tutorial_step_12",
			"tutorial_step_13",
			"tutorial_step_14",
			"tutorial_step_15",
			"tutorial_step_16",
			"tutorial_step_17",
			"tutorial_step_18",
			"tutorial_step_19",
			"tutorial_step_20",
			"tutorial_step_21",
			"tutorial_step_22",
			"tutorial_step_23",
			"tutorial_step_24",
			"tutorial_step_25",
			
			"tutorial_finish"
		};

		/// <summary>
		/// The source of every button and list that the steps highlight.
		/// </summary>
		public PediaUI pediaUI;
		/// <summary>
		/// True while Select has a target lifted. Deselect only uses the selection fields when this
		/// is set.
		/// </summary>
		[HideInInspector]
		public bool selected;
		
		/// <summary>
		/// Parent that a selected target is moved under while it is highlighted.
		/// </summary>
		public Transform cam;

		/// <summary>
		/// Full overlay. Its ButtonListener is also the click target for CenterWaitForClick.
		/// </summary>
		public GameObject darkness;
		public GameObject perforatedDarkness;

		public UILabel centerLabel;
		public UILabel topLabel;
		
		public UISprite arrowSprite;
		public Transform arrowTransform;
		public UILabel arrowLabel;
		public Transform arrowLabelTransform;
		
		public Transform leftHand;
		public GameObject leftHandGO;
		public UISprite leftHandSprite;
		
		public Transform rightHand;
		public GameObject rightHandGO;
		public UISprite rightHandSprite;

		/// <summary>
		/// Array order is tutorial order, and each entry's type picks the coroutine that runs it.
		/// </summary>
		public TutorialStep[] tutorialSteps;
		
		[HideInInspector]
		public bool inTutorial;
		
		/// <summary>
		/// Original parent of the selected target, kept so Deselect can put the target back.
		/// </summary>
		private Transform selectionTransform;
		private Transform selectionParent;
		private UIPanel selectionPanel;

		/// <summary>
		/// Sum of absolute angle changes during a CameraMove step. The step ends at 30.
		/// </summary>
		private float cameraAngle = 0f;
		/// <summary>
		/// Sum of absolute zoom changes during a CameraZoom step. The step ends at 1.
		/// </summary>
		private float cameraDistance = 0f;

		/// <summary>
		/// Completion flag for the WaitForClick overload that takes an action. It is a field rather
		/// than a local, so that overload clears it before waiting.
		/// </summary>
		private bool stepFinished = false;

		private bool animateRightHand = false;

		private bool animateHands = false;

		/// <summary>
		/// Set by Pause and CenterWaitForAnimation and run through OnAnimationFinished. Both Reset
		/// overloads clear it.
		/// </summary>
		private Action animationFinishedCallback = null;
		
		/// <summary>
		/// Counts only the steps that actually run, so skipped steps take no number. Reset() sets
		/// it back to 0.
		/// </summary>
		private int currentStep = 0;
		private bool tutorialStartManually = false;
		/// <summary>
		/// Cleared when a tutorial starts or finishes. SavesBlock scrolls to the save with this
		/// name.
		/// </summary>
		internal string tutorialSaveName;

		public void Darkness()
		{
			Darkness(true);
		}
		
		public void Darkness(bool on)
		{
			darkness.SetActive(on);
		}
		
		public void PerforatedDarkness()
		{
			PerforatedDarkness(true);
		}
		
		public void PerforatedDarkness(bool on)
		{
			perforatedDarkness.SetActive(on);
		}

		/// <summary>
		/// Any earlier target is released first, so only one target is lifted at a time. The target
		/// is moved under cam, and its UIPanel is replaced by a new one at depth 200.
		/// ParentHasChanged makes the NGUI widgets bind to that new panel.
		/// </summary>
		public void Select(Transform selection, string text)
		{
			if (selected)
			{
				Deselect();
			}
			
			selectionTransform = selection;
			selectionParent = selection.parent;
			selection.parent = cam;
			UIPanel oldPanel = selection.GetComponent<UIPanel>();
			Destroy(oldPanel);
			selectionPanel = selection.gameObject.AddComponent<UIPanel>();
			selectionPanel.depth = 200;

			UIWidget[] widgets = selection.GetComponentsInChildren<UIWidget>();
			foreach (UIWidget widget in widgets)
			{
				widget.ParentHasChanged();
			}

			// The arrow sits on the side of the target that faces the center label. For a target
			// right of and above the label, the offset is (-100, -100) and the arrow turns 180
			// degrees about x. The text label is placed one more offset beyond the arrow.
			bool xInPositive = selection.position.x > centerLabel.transform.position.x;
			bool yInPositive = selection.position.y > centerLabel.transform.position.y;
			
			arrowSprite.enabled = true;
			Vector3 offset = new Vector3(xInPositive ? -100 : 100, yInPositive ? -100 : 100);
			arrowTransform.position = selection.position;
			arrowTransform.localRotation = Quaternion.Euler(yInPositive ? 180 : 0, xInPositive ? 0 : 180, 0);
			arrowTransform.localPosition += offset;

			arrowLabel.enabled = true;
			arrowLabel.text  = text;
			arrowLabelTransform.localPosition = arrowTransform.localPosition + offset;

			selected = true;
		}

		/// <summary>
		/// With nothing selected this only hides the arrow and its label. Otherwise the panel is
		/// hidden through alpha 0 first, because Unity's Destroy takes effect only at the end of
		/// the frame. The target then returns to its old parent and its widgets rebind.
		/// </summary>
		public void Deselect()
		{
			if (selected)
			{
				selectionPanel.alpha = 0;
				selectionTransform.parent = selectionParent;
				UIWidget[] widgets = selectionTransform.GetComponentsInChildren<UIWidget>();
				foreach (UIWidget widget in widgets)
				{
					widget.ParentHasChanged();
				}
				Destroy(selectionPanel);
			}
			
			arrowSprite.enabled = false;
			arrowLabel.text = string.Empty;
			arrowLabel.enabled = false;
			
			selectionPanel = null;
			selected = false;
		}

		public void SetCenterLabel(string text)
		{
			centerLabel.enabled = true;
			centerLabel.text = text;
		}
		
		public void ClearCenterLabel()
		{
			centerLabel.text = string.Empty;
			centerLabel.enabled = false;
		}
		
		public void SetTopLabel(string text)
		{
			topLabel.enabled = true;
			topLabel.text = text;
		}
		
		public void ClearTopLabel()
		{
			topLabel.text = string.Empty;
			topLabel.enabled = false;
		}
		
		/// <summary>
		/// Must be run through StartCoroutine, because each step coroutine is awaited in turn.
		/// animationIDIndex moves forward only on LibraryBlock steps, so the nth LibraryBlock step
		/// gets the nth animation ID, or null once the IDs run out. Any step type not handled in
		/// the switch throws ArgumentOutOfRangeException.
		/// </summary>
		public IEnumerator StartTutorial(string[] tutorialAnimationIDs, bool canBeQueued, bool showVideoPlayerControls, bool tutorialStartManually)
		{
			inTutorial = true;
			tutorialSaveName = null;
			Reset();

			int animationIDIndex = 0;
			foreach (TutorialStep step in tutorialSteps)
			{
				if (!canBeQueued && step.usesQueue)
				{
					continue;
				}

				if (!showVideoPlayerControls && step.usesVideoPlayer)
				{
					continue;
				}

				Dictionary<string, string> eventParams = new Dictionary<string, string>();
				// The number is read before the increment, so the first step that runs is number
				// 0.
				eventParams["stepNumber"] = currentStep.ToString();
				currentStep++;
				string text = LocalizationNode.GetTutorialString(step.localizationID);
				switch (step.type)
				{
					case StepType.LibraryBlock:
						if (tutorialAnimationIDs.Length > animationIDIndex)
						{
							yield return StartCoroutine(LibraryBlock(text, tutorialAnimationIDs[animationIDIndex]));	
						}
						else
						{
							yield return StartCoroutine(LibraryBlock(text, null));
						}

						animationIDIndex++;
						break;
					case StepType.AddToQueue:
						yield return StartCoroutine(AddToQueue(text));
						break;
					case StepType.QueueBlock:
						yield return StartCoroutine(QueueBlock(text));
						break;
					case StepType.DeleteQueueBlock:
						yield return StartCoroutine(DeleteQueueBlock(text));
						break;
					case StepType.Play:
						yield return StartCoroutine(Play(text));
						break;
					case StepType.TimeScale:
						yield return StartCoroutine(TimeScale(text));
						break;
					case StepType.Pause:
						yield return StartCoroutine(Pause(text));
						break;
					case StepType.SavesTab:
						yield return StartCoroutine(SavesTab(text));
						break;
					case StepType.Save:
						yield return StartCoroutine(Save(text));
						break;
					case StepType.LoadSave:
						yield return StartCoroutine(LoadSave(text));
						break;
					case StepType.DeleteSave:
						yield return StartCoroutine(DeleteSave(text));
						break;
					case StepType.SavesBlock:
						yield return StartCoroutine(SavesBlock(text));
						break;
					case StepType.CenterWaitForClick:
						yield return StartCoroutine(CenterWaitForClick(text));
						break;
					case StepType.CenterWaitForAnimation:
						yield return StartCoroutine(CenterWaitForAnimation(text));
						break;
					case StepType.CameraMove:
						yield return StartCoroutine(CameraMove(text));
						break;
					case StepType.CameraZoom:
						yield return StartCoroutine(CameraZoom(text));
						break;
					case StepType.Video:
						yield return StartCoroutine(Video(text));
						break;
					case StepType.Gallery:
						yield return StartCoroutine(Gallery(text));
						break;
					default:
						throw new ArgumentOutOfRangeException();
				}
			}

			// StopAllCoroutines inside FinishTutorial also ends this coroutine, which is why the
			// call comes last.
			FinishTutorial();
		}

		/// <summary>
		/// Used between steps: the flag shows exactly one of the two overlays. Unlike Reset(), it
		/// keeps the hand tweens and the step counter.
		/// </summary>
		public void Reset(bool perforated)
		{
			Darkness(!perforated);
			PerforatedDarkness(perforated);
			Deselect();
			ClearCenterLabel();
			ClearTopLabel();
			animationFinishedCallback = null;
			leftHandSprite.enabled = false;
			rightHandSprite.enabled = false;
		}
		
		/// <summary>
		/// Full reset used at start and finish. It hides both overlays, removes hand tweens and
		/// sets the counter back to 0.
		/// </summary>
		public void Reset()
		{
			Darkness(false);
			PerforatedDarkness(false);
			Deselect();
			ClearCenterLabel();
			ClearTopLabel();
			animationFinishedCallback = null;
			leftHandSprite.enabled = false;
			Destroy(leftHandGO.GetComponent<TweenAlpha>());
			Destroy(leftHandGO.GetComponent<TweenPosition>());
			rightHandSprite.enabled = false;
			Destroy(rightHandGO.GetComponent<TweenAlpha>());
			Destroy(rightHandGO.GetComponent<TweenPosition>());
			currentStep = 0;
		}

		public void FinishTutorial()
		{
			tutorialSaveName = null;
			inTutorial = false;
			StopAllCoroutines();
			Reset();
		}

		/// <summary>
		/// Does nothing when no step has set a callback.
		/// </summary>
		public void OnAnimationFinished()
		{
			if (animationFinishedCallback != null)
			{
				animationFinishedCallback();
			}
		}

		/// <summary>
		/// Polls once per frame until the listener calls the one-time callback and sets the
		/// captured local flag.
		/// </summary>
		private IEnumerator WaitForClick(ButtonListener buttonListener)
		{
			bool finished = false;
			buttonListener.SetOnetimeClickCallback(() =>
			{
				finished = true;
			});
			while (!finished)
			{	
				yield return null;
			}
		}
		
		/// <summary>
		/// Runs the action before the flag is set, so the action completes in the click callback
		/// before the waiting step can end.
		/// </summary>
		private IEnumerator WaitForClick(ButtonListener buttonListener, System.Action action)
		{
			stepFinished = false;
			buttonListener.SetOnetimeClickCallback(() =>
			{
				action();
				stepFinished = true;
			});
			while (!stepFinished)
			{	
				yield return null;
			}
		}
		
		private IEnumerator SelectButton(string text, Transform button)
		{
			Reset(false);
			yield return null;
			
			ButtonListener buttonListener = button.GetComponent<ButtonListener>();
			
			Select(button, text);
			yield return StartCoroutine(WaitForClick(buttonListener));
		}

		/// <summary>
		/// Targets the library block for the animation ID, or the first block when there is no ID
		/// or no match. If the library is empty, the step ends without highlighting anything.
		/// Dragging is turned off while the block is highlighted and turned back on by the click
		/// action.
		/// </summary>
		private IEnumerator LibraryBlock(string text, string animationID)
		{
			Reset(false);
			yield return null;

			ButtonListener buttonListener;
			if (!string.IsNullOrEmpty(animationID))
			{
				var selectedLibraryBlock = pediaUI.libraryUI.SelectLibraryBlock(animationID, true);
				if (selectedLibraryBlock != null)
				{
					buttonListener = selectedLibraryBlock.button;
				}
				else
				{
					if (pediaUI.libraryUI.libraryBlocks.Count > 0)
					{
						var libraryBlock = pediaUI.libraryUI.libraryBlocks[0];
						buttonListener = libraryBlock.button;
					}
					else
					{
						yield break;
					}

				}
			}
			else
			{
				if (pediaUI.libraryUI.libraryBlocks.Count > 0)
				{
					var libraryBlock = pediaUI.libraryUI.libraryBlocks[0];
					buttonListener = libraryBlock.button;
				}
				else
				{
					yield break;
				}
			}
			
			buttonListener.GetComponent<DragPanelContents>().enabled = false;
			Transform button = buttonListener.transform;
			
			Select(button, text);

			yield return StartCoroutine(WaitForClick(buttonListener, () => {
				buttonListener.GetComponent<DragPanelContents>().enabled = true;
			}));
		}

		private IEnumerator AddToQueue(string text)
		{
			Reset(true);
			yield return null;

			// If the add-block sprite is hidden, the step ends without waiting.
			if (!pediaUI.queueUI.addBlockSprite.enabled)
			{
				yield break;
			}
			
			ButtonListener buttonListener = pediaUI.queueUI.addBlockButton;
			Transform button = buttonListener.transform;
			
			Select(button, text);
			yield return StartCoroutine(WaitForClick(buttonListener));
		}

		private IEnumerator QueueBlock(string text)
		{
			Reset(false);
			yield return null;

			// Targets the second queue entry, so the queue needs at least two entries or the index
			// throws.
			ButtonListener buttonListener = pediaUI.queueUI.queue[1].button;
			buttonListener.GetComponent<DragPanelContents>().enabled = false;
			Transform button = pediaUI.queueUI.queue[1].transform;

			Select(button, text);
			yield return StartCoroutine(WaitForClick(buttonListener, () => {
				buttonListener.GetComponent<DragPanelContents>().enabled = true;
			}));
		}

		private IEnumerator DeleteQueueBlock(string text)
		{
			Reset(false);
			yield return null;

			ButtonListener buttonListener = pediaUI.queueUI.queue[1].deleteButton;
			Transform button = buttonListener.transform;

			Select(button, text);
			yield return StartCoroutine(WaitForClick(buttonListener));
		}

		private IEnumerator Play(string text)
		{
			Reset(false);
			yield return null;
			
			ButtonListener buttonListener = pediaUI.playButton;
			Transform button = buttonListener.transform;

			Select(button, text);
			yield return StartCoroutine(WaitForClick(buttonListener));
		}

		private IEnumerator TimeScale(string text)
		{
			Reset(false);
			yield return null;
			
			ButtonListener buttonListener = pediaUI.timeScaleButtonListener;
			Transform button = buttonListener.transform;

			Select(button, text);
			yield return StartCoroutine(WaitForClick(buttonListener));
		}

		/// <summary>
		/// Uses the perforated overlay. It calls OnPlayButtonClick at once and again each time
		/// OnAnimationFinished is called during this step.
		/// </summary>
		private IEnumerator Pause(string text)
		{
			Reset(true);
			yield return null;

			animationFinishedCallback = () => NodesController.GetExistingNode<PediaUINode>().OnPlayButtonClick();
			NodesController.GetExistingNode<PediaUINode>().OnPlayButtonClick();
			ButtonListener buttonListener = pediaUI.pauseButton;
			Transform button = buttonListener.transform;

			Select(button, text);
			yield return StartCoroutine(WaitForClick(buttonListener));
		}

		private IEnumerator SavesTab(string text)
		{
			Reset(false);
			yield return null;
			
			ButtonListener buttonListener = pediaUI.panelSwitcher.buttonToSaves;
			Transform button = buttonListener.transform;
			
			Select(button, text);
			yield return StartCoroutine(WaitForClick(buttonListener));
		}

		private IEnumerator Save(string text)
		{
			Reset(false);
			yield return null;
			
			ButtonListener buttonListener = pediaUI.savesUI.saveButton.GetComponent<ButtonListener>();
			Transform button = buttonListener.transform;
			
			Select(button, text);
			yield return StartCoroutine(WaitForClick(buttonListener));
		}

		private IEnumerator LoadSave(string text)
		{
			Reset(false);
			yield return null;
			
			ButtonListener buttonListener = pediaUI.savesUI.loadButton.GetComponent<ButtonListener>();
			Transform button = buttonListener.transform;

			Select(button, text);
			yield return StartCoroutine(WaitForClick(buttonListener));
		}

		private IEnumerator DeleteSave(string text)
		{
			Reset(false);
			yield return null;
			
			ButtonListener buttonListener = pediaUI.savesUI.deleteButton.GetComponent<ButtonListener>();
			Transform button = buttonListener.transform;

			Select(button, text);
			yield return StartCoroutine(WaitForClick(buttonListener));
		}

		private IEnumerator SavesBlock(string text)
		{
			Reset(false);
			yield return null;

			// Falls back to the first save block when ScrollToSaveBlock returns null. A further
			// frame passes after scrolling before Select places the arrow.
			SaveBlock saveBlock = pediaUI.savesUI.ScrollToSaveBlock(tutorialSaveName, true, false) ??  pediaUI.savesUI.saveBlocks[0];
			ButtonListener buttonListener = saveBlock.button;
			buttonListener.GetComponent<DragPanelContents>().enabled = false;
			Transform button = buttonListener.transform;
			
			yield return null;

			Select(button, text);

			yield return StartCoroutine(WaitForClick(buttonListener, () => {
					buttonListener.GetComponent<DragPanelContents>().enabled = true;
				}));
		}

		/// <summary>
		/// There is no frame wait here. A click on the darkness overlay itself ends the step.
		/// </summary>
		private IEnumerator CenterWaitForClick(string text)
		{
			Reset(false);

			ButtonListener buttonListener = darkness.GetComponent<ButtonListener>();
			SetCenterLabel(text);
			yield return StartCoroutine(WaitForClick(buttonListener));
		}
		
		/// <summary>
		/// Ends only when outside code calls OnAnimationFinished.
		/// </summary>
		private IEnumerator CenterWaitForAnimation(string text)
		{
			Reset(true);
			SetTopLabel(text);

			bool finished = false;
			animationFinishedCallback = () => {
				finished = true;
			};
			
			while (!finished)
			{
				yield return null;
			}
		}

		/// <summary>
		/// The back button's collider is turned off while the step waits and turned back on when it
		/// ends. The loop polls each frame: events of -12, 10 and 9 add up to 31 and end the step.
		/// </summary>
		private IEnumerator CameraMove(string text)
		{
			Reset(true);
			SetTopLabel(text);

			animateRightHand = true;
			StartCoroutine(AnimateRightHand());
			
			pediaUI.SetActive(false, pediaUI.backButton.GetComponent<Collider>());
			// The handler must be removed again; otherwise later camera moves keep adding to
			// cameraAngle. Each step counts from zero.
			cameraAngle = 0f;
			Engine.CameraViewChanged += UpdateCameraAngle;

			while (true)
			{
				if (cameraAngle >= 30)
				{
					animateRightHand = false;
					StopCoroutine("AnimateRightHand");
					pediaUI.SetActive(true, pediaUI.backButton.GetComponent<Collider>());
					Engine.CameraViewChanged -= UpdateCameraAngle;
					yield break;
				}
				
				yield return null;
			}
		}

		/// <summary>
		/// The absolute value makes rotation in either direction count toward the threshold.
		/// </summary>
		private void UpdateCameraAngle(object sender, Zaltabex.CustomEventArgs.CameraViewChanged e)
		{
			cameraAngle += Mathf.Abs(e.SummaryAngleChange);
			Debug.Log(string.Format("changed angle: {0}, zoom: {1}", e.SummaryAngleChange, e.SummaryZoomChange));
		}

		/// <summary>
		/// One cycle lasts 2.3 seconds: a 0.3-second fade-in at x 50, a 1-second slide to x -350,
		/// then a fade-out followed by a 1-second wait. The flag is checked once per cycle, so
		/// clearing it ends the loop only after the current cycle.
		/// </summary>
		private IEnumerator AnimateRightHand()
		{
			rightHandSprite.enabled = true;
			rightHandSprite.alpha = 0;

			while (animateRightHand)
			{
				rightHand.localPosition = new Vector3(50, 0, 0);
				
				TweenAlpha.Begin(rightHandGO, 0.3f, 1);
				yield return new WaitForSeconds(0.3f);

				Vector3 newPosition = rightHand.localPosition;
				newPosition.x -= 400;
				TweenPosition.Begin(rightHandGO, 1, newPosition);
				yield return new WaitForSeconds(1f);
				
				TweenAlpha.Begin(rightHandGO, 0.3f, 0);
				yield return new WaitForSeconds(1f);
			}
		}

		/// <summary>
		/// Same pattern as CameraMove, but it counts zoom and ends once the total reaches 1.
		/// </summary>
		private IEnumerator CameraZoom(string text)
		{
			Reset(true);
			SetTopLabel(text);

			animateHands = true;
			StartCoroutine(AnimateHands());

			pediaUI.SetActive(false, pediaUI.backButton.GetComponent<Collider>());
			cameraDistance = 0f;
			Engine.CameraViewChanged += UpdateCameraDistance;

			while (true)
			{
				if (cameraDistance >= 1)
				{
					animateHands = false;
					StopCoroutine("AnimateHands");
					pediaUI.SetActive(true, pediaUI.backButton.GetComponent<Collider>());
					Engine.CameraViewChanged -= UpdateCameraDistance;
					yield break;
				}

				yield return null;
			}
		}

		/// <summary>
		/// The absolute value lets zooming in or out both count toward the threshold.
		/// </summary>
		private void UpdateCameraDistance(object sender, Zaltabex.CustomEventArgs.CameraViewChanged e)
		{
			cameraDistance += Mathf.Abs(e.SummaryZoomChange);
			Debug.Log(string.Format("changed angle: {0}, zoom: {1}", e.SummaryAngleChange, e.SummaryZoomChange));
		}

		/// <summary>
		/// Turns off any existing tweens on both hands first, since Reset(true) does not remove
		/// them. Each cycle the two hands fade in, then move 200 units apart along opposite
		/// diagonals, like a pinch gesture, then fade out.
		/// </summary>
		private IEnumerator AnimateHands()
		{
			rightHandSprite.enabled = true;
			rightHandSprite.alpha = 0;
			TweenPosition rtp = rightHandGO.GetComponent<TweenPosition>();
			if (rtp != null)
			{
				rtp.enabled = false;
			}
			TweenAlpha rta = rightHandGO.GetComponent<TweenAlpha>();
			if (rta != null)
			{
				rta.enabled = false;
			}

			leftHandSprite.enabled = true;
			leftHandSprite.alpha = 0;
			TweenPosition ltp = leftHandGO.GetComponent<TweenPosition>();
			if (ltp != null)
			{
				ltp.enabled = false;
			}
			TweenAlpha lta = leftHandGO.GetComponent<TweenAlpha>();
			if (lta != null)
			{
				lta.enabled = false;
			}

			while (animateHands)
			{
				rightHand.localPosition = new Vector3(-50, 40, 0);
				TweenAlpha.Begin(rightHandGO, 0.3f, 1);
				leftHand.localPosition = new Vector3(-70, 0, 0);
				TweenAlpha.Begin(leftHandGO, 0.3f, 1);
				yield return new WaitForSeconds(0.3f);

				TweenPosition.Begin(rightHandGO, 1, rightHand.localPosition + new Vector3(200, 200));
				TweenPosition.Begin(leftHandGO, 1, leftHand.localPosition + new Vector3(-200, -200));
				yield return new WaitForSeconds(1);

				TweenAlpha.Begin(rightHandGO, 0.3f, 0);
				TweenAlpha.Begin(leftHandGO, 0.3f, 0);
				yield return new WaitForSeconds(1f);
			}
		}

		private IEnumerator Video(string text)
		{
			Reset(false);
			yield return null;
			
			ButtonListener buttonListener = pediaUI.recordButton;
			Transform button = buttonListener.transform;

			Select(button, text);
			yield return StartCoroutine(WaitForClick(buttonListener));
		}

		private IEnumerator Gallery(string text)
		{
			Reset(false);
			yield return null;
			
			ButtonListener buttonListener = pediaUI.galleryButton;
			Transform button = buttonListener.transform;

			Select(button, text);
			yield return StartCoroutine(WaitForClick(buttonListener));
		}
	}
}
