using UnityEngine;

using System.Collections;
using System.Linq;
using System;
using System.Collections.Generic;

using UnityExtensions;
using UnityExtensions.NodeSystem;

using Zaltabex.Core;
using Zaltabex.UI;
using Zaltabex.Lists;
using Zaltabex.Keepers;

using UnityExtensions.UniversalInputController;

namespace Zaltabex.Nodes
{
	/// <summary>
	/// Mediates between the NGUI front end (PediaUI and its library, queue, saves and tutorial
	/// sub-UIs) and the nodes that own playback and the queue; it only forwards button presses
	/// through the callbacks it was given.
	/// </summary>
	public class PediaUINode : NodeBase, iUserInputReceiver
	{
		private GameObject 	pediaUIGO;
		private GameObject 	pauseButtonGO;
		private PediaUI		pediaUI;
		
		// references to the subUIs
		private LibraryUI 	libraryUI;
		private QueueUI 	queueUI;
		private SavesUI		savesUI;
		private TutorialUI	tutorialUI;
		
		Camera cam;

		string 	lastAnimation = null;
		string 	lastSaveName = null;

		AnimationData[] currentQueue = new AnimationData[0];
		/// <summary>
		/// Index of the most recent status report; -1 means nothing has played yet, so the first
		/// report never purges queue highlights.
		/// </summary>
		int lastPlayedQueueIndex = -1;
		bool playingQueue = false;
	
		/// <summary>
		/// Set by AnimationPlayingStatusChanged; it decides whether the play button resumes or
		/// starts playback.
		/// </summary>
		bool lastKnownPauseState = false;
		// Global data and callbacks
		#region
		
		// timecale
		System.Action<float> onTimeScaleChange = null;
		// movement pause button
		System.Action<bool> 					onPauseButtonPressed= null;
		// back button
		System.Action 							onBackButtonPressed = null;
		System.Action<int>						onCutQueueFromIndexButtonPressed = null;
		// get saved games
		private Func<string[]>					getSaveGamesList;
		
		#endregion
		
		// Library block click callbacks
		private System.Action 					onClearQueueButtonPressed;
		private System.Action<string> 			onAddAnimationToQueueButtonPressed;
		private System.Action<string> 			onPlaySingleAnimationButtonPressed;
		private System.Action 					onPlayQueueButtonPressed;
		private System.Action<string> 			saveCurrentQueue;
		private System.Action<string>			loadSavedGame;
		private System.Action<string>			delSavedGame;
		private System.Action<UnityEngine.Rect> 	onVisibleAreaChangedInPixels;
		private System.Action					onShowGalleryButtonPressed;
		private System.Action					onRecordVideoButtonPressed;
		
		
		
		#region Initialization parameters
		AnimationData[] animationsAvailable;
		string 			animationToSelectByDefault;
		int? 			globalStartPose;
		bool 			canBeQueued;
		bool			useGroups;
		bool			showTutorial;
		bool			tutorialStartManually;
		string[]		tutorialAnimationIDs;
		bool 			useSHD;
		bool			showVideoPlayerControls;
		#endregion
		
		
		// for external initialization, used for deterministic behaviour
		internal void Initialize(	Action<string> onPlaySingleAnimationButtonPressed,
									Action<float> onTimeScaleChange,
									Action<bool> onPauseButtonPressed,
									System.Action onBackButtonPressed,
									Action<Rect> onVisibleAreaChangedInPixels,
									System.Action onShowGalleryButtonPressed,
									System.Action onRecordVideoButtonPressed,

									// available animations
									AnimationData[] animationsAvailable,
									// showcase purpose parameters
									string animationToSelectByDefault,
									// Animation engine settings
									int? globalStartPose, 
									// this is for the 'inFacebook' parameter version
									bool canBeQueued,
									bool useGroups,
									// should it show the tutorial and what animations to play in tutorial
									bool showTutorial, bool tutorialStartManually, string[] tutorialAnimationIDs, 
									// SHD/HD settings
									bool useSHD,
									// video player
									bool showVideoPlayerControls)
		{
			// TimeScale callback
			this.onTimeScaleChange = onTimeScaleChange;
			// Pause movement callback
			this.onPauseButtonPressed = onPauseButtonPressed;
			// back button callback
			this.onBackButtonPressed = onBackButtonPressed;
			// visible area callback - input overscan margins
			this.onVisibleAreaChangedInPixels = onVisibleAreaChangedInPixels;
			// Library block click callbacks
			this.onShowGalleryButtonPressed = onShowGalleryButtonPressed;
			this.onRecordVideoButtonPressed = onRecordVideoButtonPressed;
				
			this.onPlaySingleAnimationButtonPressed = onPlaySingleAnimationButtonPressed;
			
			// parameters
			this.animationsAvailable = animationsAvailable;
			this.animationToSelectByDefault = animationToSelectByDefault;
			
			// The library UI only exists after OnFinalGUIStart, so calling Initialize before that
			// just stores the default and OnFinalGUIStart applies it.
			if (libraryUI != null)
			{
				libraryUI.SelectLibraryBlock (animationToSelectByDefault);
			}
			
			this.globalStartPose = globalStartPose;
			this.canBeQueued = canBeQueued;
			this.useGroups = useGroups;
			
			this.showTutorial = showTutorial;
			this.tutorialStartManually = tutorialStartManually;
			this.tutorialAnimationIDs = tutorialAnimationIDs;
			
			this.useSHD = useSHD;
			
			this.showVideoPlayerControls = showVideoPlayerControls;
		}
		
		internal void InitializeQueue( Action<int> onCutQueueFromIndexButtonPressed, Action onClearQueueButtonPressed, Action<string> onAddAnimationToQueueButtonPressed, Action onPlayQueueButtonPressed, 
		                   AnimationData[] currentQueue,
		                   Func<string[]> getSaveGamesList, Action<string> saveCurrentQueue, Action<string> loadSavedGame, Action<string> delSavedGame)
		{
			// Queue callbacks
			this.onCutQueueFromIndexButtonPressed = onCutQueueFromIndexButtonPressed;
			this.onClearQueueButtonPressed = onClearQueueButtonPressed;			
			this.onAddAnimationToQueueButtonPressed = onAddAnimationToQueueButtonPressed;

			this.onPlayQueueButtonPressed = onPlayQueueButtonPressed;

			this.currentQueue = currentQueue;

			this.getSaveGamesList = getSaveGamesList;
			this.saveCurrentQueue = saveCurrentQueue;
			this.loadSavedGame = loadSavedGame;
			this.delSavedGame = delSavedGame;
		}
		
		protected override void OnDebugGUI ()
		{}
		
		protected override void OnFinalGUIStart ()
		{
			SwitchAtlas(useSHD);
			
			// Subscribes with an empty modifier set; input is then delivered through
			// HandleUserInputs.
			InputController.SubscribeMe(this, new byte[] { }); // no modifier button parameters required
			
			// instantiate the PediaUI
			pediaUIGO = Instantiate(Zaltabex.Core.Engine.SharedResources.pediaUI);
			pediaUI = pediaUIGO.GetComponent<PediaUI>();
			
			// assign local links for easier access
			libraryUI = pediaUI.libraryUI;
			queueUI = pediaUI.queueUI;
			savesUI = pediaUI.savesUI;
			tutorialUI = pediaUI.tutorialUI;
			
			// store camera reference for selection
			cam = pediaUI.cam;
			
			// assign button callbacks that are available only inside of this class
			pediaUI.backButton.AddClickCallBack(() =>
			{
				// Ends any running tutorial before leaving so tutorial state does not carry over
				// to the next screen.
				tutorialUI.FinishTutorial();
				
				onBackButtonPressed();
			});
			
			pediaUI.playButton.AddClickCallBack(OnPlayButtonClick);
			
			pediaUI.timeScaleButtonListener.AddClickCallBack(() =>
			{
				onTimeScaleChange(pediaUI.timeScaleButton.animationSpeed);
			});
			
			pediaUI.pauseButton.AddClickCallBack(() =>
			{
				onPauseButtonPressed(true);
			});

			// the pause button is accessible only while something is playing
			pauseButtonGO = pediaUI.pauseButton.gameObject;
			pauseButtonGO.SetActive(false);
			
			
			// video player - record and gallery buttons
			if(showVideoPlayerControls)
			{
				pediaUI.SwitchVideoPlayer(true);

				pediaUI.recordButton.AddClickCallBack(() =>
				{
					// video can only be played outside of tutorial mode
					if (!tutorialUI.inTutorial)
					{
						onRecordVideoButtonPressed();
					}
				});
				
				pediaUI.galleryButton.AddClickCallBack(() =>
				{
					// video album can only be seen outside of tutorial mode
					if (!tutorialUI.inTutorial)
					{
						onShowGalleryButtonPressed();
					}
				});
			}
			else
			{
				pediaUI.SwitchVideoPlayer(false);
			}
			
			// queue usage stuff
			if(canBeQueued)
			{
				pediaUI.SwitchQueueOn();
				
				// Fetched again after SwitchQueueOn so the field refers to the queue UI as it
				// stands once the queue is switched on.
				queueUI = pediaUI.queueUI;
							
				// Queue behaviour
				queueUI.globalStartPose = globalStartPose;
				
				// add block behaviour
				queueUI.addBlockButton.AddClickCallBack(OnQueueAddButtonClick);
				
				queueUI.SetDeleteCallBack(onCutQueueFromIndexButtonPressed);
				
				// initialize queue
				queueUI.UpdateQueue(currentQueue);
				
				// since it is a new queue we want to see the add block
				queueUI.ResetAddBlock();
				
				// Save game behavoiur
				savesUI.SetUpdateFunc(getSaveGamesList);
				savesUI.SetClickCallback(OnSaveBlockClick);
				
				// save game callbacks to NodeExit system
				savesUI.saveButton.button.AddClickCallBack(() =>
				{
					// either if tutorial mode is active or we are in a debug build
					if(this.tutorialUI.inTutorial || Debug.isDebugBuild)
					{
						string savename = string.Format("Save {0}", DateTime.Now.ToString("hh:mm:ss MM-dd-yyyy"));
						saveCurrentQueue(savename);
						
						savesUI.input.value = string.Empty;
						
						savesUI.UpdateLocalization();
						
						// force update saves
						savesUI.UpdateSaves();

						// Tells the tutorial which save it just made.
						tutorialUI.tutorialSaveName = savename;

						// scroll to last added save
						savesUI.ScrollToSaveBlock(savename, true);
					}
					else
					{
						savesUI.input.value = string.Empty;
						savesUI.input.isSelected = true;
					}
				});

				savesUI.input.onSubmit.Add(new EventDelegate(()=>
				{
					// An empty name falls back to the same timestamped pattern, e.g. "Save
					// 03:15:42 06-01-2024"; because the clock is 12-hour with no AM/PM, two saves
					// twelve hours apart in the same day get the same name.
					string savename = (string.IsNullOrEmpty(savesUI.input.value))? string.Format("Save {0}", DateTime.Now.ToString("hh:mm:ss MM-dd-yyyy")) : savesUI.input.value;
					
					saveCurrentQueue(savename);

					savesUI.input.value = string.Empty ;
                    
					savesUI.UpdateLocalization();
                    
					// force update saves
					savesUI.UpdateSaves();
					
					// scroll to last added save
					savesUI.ScrollToSaveBlock(savename, false);
				}));
				
				// save load
				savesUI.loadButton.button.AddClickCallBack(() =>
				{
					// Load and delete act on the last save block clicked; they do nothing until
					// one has been chosen.
					if(!string.IsNullOrEmpty(lastSaveName))
					{
						loadSavedGame(lastSaveName);
					}
				});
				
				// save delete
				savesUI.deleteButton.button.AddClickCallBack(() =>
				{
					if(!string.IsNullOrEmpty(lastSaveName))
					{
						delSavedGame(lastSaveName);
						
						// Clears the selection so that a second press cannot delete the same name
						// again.
						lastSaveName = null;
						
						savesUI.lastSaveBlock = null;
						
						savesUI.DeactivateLoadDeleteButtons();
						// update saves
						savesUI.UpdateSaves();
					}
				});
				
				// Saving an empty queue is not offered; QueueUpdated keeps this rule after every
				// change.
				if(currentQueue.Length > 0)
				{
					savesUI.ActivateSaveButton();
				}
				else
				{
					savesUI.DeactivateSaveButton();
				}
				savesUI.DeactivateLoadDeleteButtons();
				savesUI.UpdateSaves();
			}
			else
			{
				pediaUI.SwitchQueueOff();
			}
			
			// one of the stopper callbacks
			pediaUI.hideButton.GetComponent<HideButton>().SetOnHideCallback((x) =>
			{				
				// The width grows by the hide offset x; 150 px is taken off the height for the
				// queue strip only when queuing is on.
				onVisibleAreaChangedInPixels(new Rect(0, 0, Screen.width + x, (canBeQueued)? Screen.height - 150f : Screen.height));
			});
			
			
			// Library behaviour
			libraryUI.SetClickCallback(OnLibraryBlockClick);
			
			// With queuing on, the library only shows moves that can follow the queue's end pose;
			// without it, moves are filtered by the global start pose.
			libraryUI.UpdateLibrary(animationsAvailable, useGroups, (canBeQueued)? queueUI.lastEndPose : globalStartPose);
			
			libraryUI.SelectLibraryBlock(animationToSelectByDefault);
			
			
			if(showTutorial)
			{
				if(canBeQueued)
				{
					// display empty queue
					onClearQueueButtonPressed ();
				}
				
				StartCoroutine(tutorialUI.StartTutorial(tutorialAnimationIDs, canBeQueued, showVideoPlayerControls, tutorialStartManually));
			}
			else
			{
				tutorialUI.Reset ();
			}

			// Initial visible area: 300 px on the right is left for the library panel, and 150 px
			// at the bottom for the queue strip when queuing is on.
			onVisibleAreaChangedInPixels(new Rect(0, 0, Screen.width - 300f, (canBeQueued)? Screen.height - 150f : Screen.height));	
		}
		
		protected override void OnFinalGUIFinish ()
		{
			// destroy itself and the left menu
			Destroy(pediaUIGO);
		}
		
		internal void Hide()
		{
			pediaUIGO.SetActive(false);
		}
		
		internal void Show()
		{
			pediaUIGO.SetActive(true);
		}
		
		internal void AvailableAnimationsForNextInQueueUpdate(AnimationData[] animations)
		{
			libraryUI.UpdateLibrary(animations, useGroups, queueUI.lastEndPose);
		}
		
		/// <summary>
		/// Receives the queue after every change from QueueNode and redraws it.
		/// </summary>
		internal void QueueUpdated(AnimationData[] newQueue)
		{
			currentQueue = newQueue;
			
			queueUI.UpdateQueue(currentQueue);
			
			if(currentQueue.Length > 0)
			{
				savesUI.ActivateSaveButton(); 
			}
			else
			{
			savesUI.DeactivateSaveButton();
			}
			
			// reset last animation so that we are not able to queue anymore animations until one is selected from library
			lastAnimation = null;
		}
		
		
		/// <summary>
		/// Updates the pause button, the queue highlights and tutorial progress from one playback
		/// state change. queueIndex refers to currentQueue, which includes connector animations.
		/// </summary>
		internal void AnimationPlayingStatusChanged(string animationID, int queueIndex, AnimationStates newState)
		{
			// if current index was already reached by playing animations
			if(lastPlayedQueueIndex >= queueIndex)
			{
				// purge proces
				queueUI.ResetAnimationStatus();
			}
			
			// if this is a lonely animation this case should be sufficient
			if(newState == AnimationStates.Playing || (newState == AnimationStates.Finished && queueIndex < currentQueue.Length - 1 && playingQueue))
			{
				if(pauseButtonGO.activeSelf != true)
				{
					pauseButtonGO.SetActive(true);
				}
			}
			else
			{
				if(pauseButtonGO.activeSelf != false)
				{
					pauseButtonGO.SetActive(false);
				}
			}
			
			// if this is playing as part of the queue, we should activate only actual queued elements
			if(playingQueue && currentQueue.Any(data => data.animationID == animationID && currentQueue.Length > queueIndex))
			{
				// A secondary (connector) element has no status of its own; its Playing state is
				// shown on the primary move that follows it.
				if(currentQueue[queueIndex].secondary)
				{
					if(newState == AnimationStates.Playing)
					{
						queueUI.UpdateAnimationStatus(queueIndex + 1, newState);
					}
				}
				else
				{
					queueUI.UpdateAnimationStatus(queueIndex, newState);
				}
			}
			
			if(tutorialUI.inTutorial && newState == AnimationStates.Finished)
			{
				if(playingQueue)
				{
					// In a queue, the tutorial moves on only once the last element is finished.
					if(queueIndex >= currentQueue.Length - 1)
					{
						tutorialUI.OnAnimationFinished();
					}
				}
				else
				{
					tutorialUI.OnAnimationFinished();
				}
			}
			
			// Only an explicit Paused state makes the play button resume; any later state clears
			// it.
			lastKnownPauseState = (newState == AnimationStates.Paused);
		
			lastPlayedQueueIndex = queueIndex;
		}
		
		void SwitchAtlas(bool shd)
		{					
			Zaltabex.Core.Engine.SharedResources.pediaUIReferenceAtlas.replacement = (shd) ? Zaltabex.Core.Engine.SharedResources.pediaUISHDAtlas : Zaltabex.Core.Engine.SharedResources.pediaUIHDAtlas;
		}
		
		/// <summary>
		/// Editor-only: Space toggles between the SHD and HD atlases to preview both.
		/// </summary>
		protected override void Update ()
		{
			if(Application.isEditor)
			{
				if(Input.GetKeyDown(KeyCode.Space))
				{
					useSHD = !useSHD;
					
					SwitchAtlas(useSHD);
				}
			}
		}
		
		#region iUserInputReceiver Members
		/// <summary>
		/// Priority this node reports to the input controller when it subscribes.
		/// </summary>
		const byte _UniversalInputSubscriberPriority = 50;
		public byte UniversalInputSubscriberPriority 
		{
			get
			{
				return _UniversalInputSubscriberPriority;
			}
		}

		
		/// <summary>
		/// Grabs beginning clicks, touches and scroll-wheel events whose ray from the UI camera
		/// hits layer 8 (mask 256) within 100 units, so they reach the UI and not the views
		/// underneath; other hits are left as they are.
		/// </summary>
		public void HandleUserInputs (List<ScreenHit> ScreenHits, List<KeyboardHit> KeyboardHits)
		{
			//let's not handle this completly, we just care about one UI detector
			ScreenHits.FindAll(x => (x.HitType == HitTypes.MouseLeft 
				|| x.HitType == HitTypes.Touch 
				|| x.HitType == HitTypes.MouseScrollWheel)
				&& x.HitPhase == HitPhases.Begin).ForEach(x => 
				{
					if (Physics.Raycast(cam.ScreenPointToRay(x.ScreenPositionCurrent),100f, Layers.Mask_GUI))
					{
						x.Grab(this);
					}
				});	
		}
		
		public void HandleUserInputsNone ()
		{
		}
		#endregion
		
		#region Callbacks
		/// <summary>
		/// Choosing a library block plays it on its own and makes it the candidate for the queue's
		/// add button.
		/// </summary>
		private void OnLibraryBlockClick(string animation)
		{
			playingQueue = false;
			
			// behaviour stuff
			onPlaySingleAnimationButtonPressed(animation);
			queueUI.UpdateAddBlock(animation);
			
			// to see which animations should be added/played (those that have same end/start) pose
			lastAnimation = animation;			
		}
		
		private void OnSaveBlockClick(string save)
		{
			// to see which save game file should be used with the buttons
			lastSaveName = save;
			
			savesUI.ActivateLoadDeleteButtons();
		}
		
		private void OnQueueAddButtonClick()
		{
			// can only add things when we actually have a library callback last active
			if(!string.IsNullOrEmpty(lastAnimation))
			{
				// Adds the last library selection; the queue node may still refuse it if the poses
				// do not connect.
				onAddAnimationToQueueButtonPressed(lastAnimation);
				// need to clear search so that name is not displayed
				pediaUI.search.Clear();
			}
		}


		/// <summary>
		/// Order of priority: resume if paused, else play the queue if it has elements, else replay
		/// the last library selection.
		/// </summary>
		public void OnPlayButtonClick()
		{
			if(lastKnownPauseState)
			{
				onPauseButtonPressed(false); // unpause
			}
			else
			{
				if(currentQueue.Length > 0)
				{
					playingQueue = true;
					onPlayQueueButtonPressed();
				}
				else
				{	
					if(lastAnimation != null)
					{
						playingQueue = false;
						onPlaySingleAnimationButtonPressed(lastAnimation);
					}
				}
			
			}
		}

		#endregion
	}
}
