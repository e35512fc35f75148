using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System;
using UnityExtensions.NodeSystem;
using UnityExtensions.MonoBehaviourExtended;
using Zaltabex.Keepers;
using Zaltabex.Nodes;
using Zaltabex.Lists;
using Zaltabex.CustomEventArgs;


namespace Zaltabex.Core
{
    public partial class Engine : Singletone<Engine>
    {
        private const int SHDResolutionCutOff = 2048;
        private const float MaxWaitTimeForTexturesReplacer = 10f; // if replacer can't reply or finish his job - it's okay, stop him after this amount of time
        public LocalizationListKeeper LocalizationListKeeper;
        public SeparatedKeeper SeparatedKeeper;
        public SharedKeeper SharedKeeper;
        
        Discipline currentlyLoadedDiscipline = null;
        DataStorageNode dataStorageNode;
        bool _tutorialStartManually = false;

        public static SharedKeeper SharedResources
        {
            get
            {
                return Singletone<Engine>.instance.SharedKeeper;                
            }
        }

        public static SeparatedKeeper SeparatedResources
        {
            get
            {
                return Singletone<Engine>.instance.SeparatedKeeper;
            }
        }

        public static LocalizationListKeeper LocalizationResources
        {
            get
            {
                return Singletone<Engine>.instance.LocalizationListKeeper;
            }
        }

        bool UseSHD { get { return Screen.width >= SHDResolutionCutOff; } }


        void Start()
        {
            
            string[] disciplineTagsArray = Array.ConvertAll<Discipline, string>(SeparatedKeeper.disciplines, d => d.disciplineTag);
            string[] localizationTagsArray = Array.ConvertAll<LocalizationInfo, string>(LocalizationListKeeper.Localizations, l => l.LocalizationID);
            
            var saveLoadNode = NodesController.GetExistingNodeOrCreateNew<SaveLoadNode>();
            saveLoadNode.Initialize(disciplineTagsArray);
            GameData loadedData = saveLoadNode.LoadAllData();
            dataStorageNode = NodesController.GetExistingNodeOrCreateNew<DataStorageNode>();
            dataStorageNode.Initialize(localizationTagsArray, loadedData);
             // social metrics
            var flurryNode = NodesController.GetExistingNodeOrCreateNew<SocialMetricsNode>();
            string flurryKey = string.Empty;
            #if UNITY_IOS
            flurryKey = SeparatedKeeper.FlurryAppKeyiOS;
            #elif UNITY_ANDROID
            flurryKey = SeparatedKeeper.FlurryAppKeyAndroid;
            #endif
            flurryNode.Initialize(flurryKey, SeparatedKeeper.FacebookAppId);

            f_ShowMainMenu(true);
            DontDestroyOnLoad(gameObject);
            
        }



        void OnApplicationPause(bool isPaused)
        {   
            Debug.Log("Flurry - " + (isPaused ? "end" : "start") + " session");
            // a paused app may be killed without OnApplicationQuit: keep the data on disk now
            if (isPaused)
            {
                RemeberUnsavedQueue();
                SaveGameData();
                PlayerPrefs.Save();
            }
        }

        void OnApplicationQuit()
        {
            RemeberUnsavedQueue();
            SaveGameData();
            Debug.Log("Flurry - end session!");
        }

        void RemeberUnsavedQueue()
        {
            if (currentlyLoadedDiscipline != null)
            {
                var queueNode = NodesController.GetExistingNode<QueueNode>();
                dataStorageNode.SetUnsavedQueue(currentlyLoadedDiscipline.disciplineTag, queueNode != null && queueNode.Queue != null ? queueNode.QueueStrings : new string[0]);
            }
                
        }

        void SaveGameData()
        {
            string[] disciplineTagsArray = Array.ConvertAll<Discipline, string>(SeparatedKeeper.disciplines, d => d.disciplineTag);
            var saveLoadNode = NodesController.GetExistingNodeOrCreateNew<SaveLoadNode>();
            saveLoadNode.Initialize(disciplineTagsArray);
            saveLoadNode.SaveAllData(dataStorageNode.GameData);
        }


        void f_ShowMainMenu(bool isFirstStart)
        {
            if (!isFirstStart) 
            {
                SaveGameData();   
                Resources.UnloadUnusedAssets();
            
            }
            
            currentlyLoadedDiscipline = null;
            NodesController.SetStateAndCloseAllOptionalNodes(NodesControllerStates.MainMenuScreen);
            
            //localization
            var localizationNode = NodesController.GetExistingNodeOrCreateNew<LocalizationNode>();
            //all localizations
            localizationNode.Initialize(
                    LocalizationListKeeper.Localizations.Where((localization) => { return SeparatedKeeper.includedLocalizationIDs.Contains(localization.LocalizationID); }).ToArray(),
                    SeparatedKeeper.tutorialTexts,
                    dataStorageNode.LocalizationID
            );

            //add discipline-specific localizations
            foreach (var d in SeparatedKeeper.disciplines)
            {
                NodesController.GetExistingNodeOrCreateNew<LocalizationNode>().AddLocalizationTexts(d.Localizations, d.disciplineTag);
            }

            //main menu
            //functions
            Action<DisciplineButton> f_LoadDiscipline = (btn) =>
                {
                    StartCoroutine(f_LoadDisciplineLevelCoroutine(new List<Discipline>(SeparatedKeeper.disciplines).Find((Discipline x) => { return x.button == btn; })));
                };

            Action f_SwitchLocalizationAction = () =>
            {
                f_SwitchLocalization();
            };

            Action f_BeginTutorialAction = () =>
                {
                    f_BeginTutorial();
                };

            DisciplineButton[] disciplineButtons = SeparatedKeeper.disciplines.
                Where((discipline) => { return discipline.showInBuild; }).
                Select((discipline) => { return discipline.button; }).ToArray();

            //all locals        
            NodesController.GetExistingNodeOrCreateNew<MainMenuNode>().
            Initialize(
                        f_LoadDiscipline, 
                        f_SwitchLocalizationAction,
                        f_BeginTutorialAction, 
                        disciplineButtons,
                        dataStorageNode.LocalizationID,
                        UseSHD
              );
            
            //textures replacer initialize
            NodesController.GetExistingNodeOrCreateNew<TextureReplacerNode>().Initialize("http://depot.example/textures");
           
        }

        IEnumerator f_LoadDisciplineLevelCoroutine(Discipline disciplineSelected)
        {
            yield return StartCoroutine(f_LoadDisciplineLevelCoroutine(disciplineSelected, null));
        }


        IEnumerator f_LoadDisciplineLevelCoroutine(Discipline disciplineSelected, string animationToSelectInPediaByDefault)
        {

            //show loading screen

        NodesController.GetExistingNodeOrCreateNew<LoadScreenNode>().Initialize();

        yield return null;
        NodesController.SetStateAndCloseAllOptionalNodes(NodesControllerStates.LoadScreen);

        yield return null;

        //release resources
        AsyncOperation unloader = Resources.UnloadUnusedAssets();
        yield return unloader;

        //load environment   
        currentlyLoadedDiscipline = disciplineSelected;
        string[] previouslySavedQueue = dataStorageNode.GetUnsavedQueue(disciplineSelected.disciplineTag);
        
        var environment = NodesController.GetExistingNodeOrCreateNew<EnvironmentNode>();
        environment.Initialize(disciplineSelected.EnvironmentSceneName);
        

        //set discipline
        NodesController.GetExistingNode<LocalizationNode>().SetCurrentDisciplineID(currentlyLoadedDiscipline.disciplineTag);

        yield return null;
      
        //load actor with animations
        var actorNode = NodesController.GetExistingNodeOrCreateNew<ActorNode>();
        Action<string, int, AnimationStates> onAnimationPlayerStateChanged = (animationID, queueIndex, newState) =>
        {
            PediaUINode pediaUI = NodesController.GetExistingNode<PediaUINode>();
            if (pediaUI)
                pediaUI.AnimationPlayingStatusChanged(animationID, queueIndex, newState);
        };
        Transform placeholderForActor = environment.GetPlaceholderForActor(disciplineSelected.disciplineTag);
        actorNode.Initialize(disciplineSelected.ActorPrefab, placeholderForActor, disciplineSelected.animations, onAnimationPlayerStateChanged);


        yield return null;

        //camera
        Transform cameraFocusPoint = environment.GetCameraFocusPoint();
        var camera = NodesController.GetExistingNodeOrCreateNew<CameraNode>();
        camera.Initialize(
            cameraFocusPoint,
            currentlyLoadedDiscipline.cameraAngle,
            currentlyLoadedDiscipline.cameraDistance,
            currentlyLoadedDiscipline.minCameraDistance,
            currentlyLoadedDiscipline.maxCameraDistance,
            onCameraViewChanged: RaiseEvent_CameraViewChanged);

        yield return null;

            //animations
            //callbacks
            Action<string> onPlaySingleAnimationButtonPressed = (animation) =>
            {
                actorNode.PlayAnimationPack(new string[] { animation }, false);
            };

            Action<float> onTimeScaleChange = (value) => 
            {
                actorNode.SetTimeScale(value);
            };

            Action<bool> onPauseButtonPressed = (enabled) => 
            {
                actorNode.PauseSwitch(enabled);
            };

            Action onBackButtonPressed = ()=>
            {
                if (disciplineSelected.AnimationsCanBeQueued)
                {
                    var queueNode = NodesController.GetExistingNode<QueueNode>();
                    dataStorageNode.SetUnsavedQueue(disciplineSelected.disciplineTag, queueNode.Queue != null ? queueNode.QueueStrings : new string[0]);    
                }
                f_ShowMainMenu(false);
            };

            Action<Rect> onVisibleAreaChangedInPixels = (rect) => 
            {
                camera.OnViewRectChanged(rect);
            };
            
            Action onShowGalleryButtonPressed = () =>
            {
                f_ShowVideoPlayerGallery();
            };
            
            Action onRecordVideoButtonPressed = () =>
            {
                f_ShowVideoPlayerRecorder();
            };


            var pediaUI = NodesController.GetExistingNodeOrCreateNew<PediaUINode>();
            bool useVideoPlayer = SeparatedKeeper.videoPlayer != null;
            bool useGroups = SeparatedKeeper.useGroups;
            int? globalStartPose = disciplineSelected.QueueStartPoseEnabled ? disciplineSelected.QueueStartPose : null;
            pediaUI.Initialize(
                onPlaySingleAnimationButtonPressed: onPlaySingleAnimationButtonPressed,
                onTimeScaleChange: onTimeScaleChange,
                onPauseButtonPressed: onPauseButtonPressed,
                onBackButtonPressed: onBackButtonPressed,
                onVisibleAreaChangedInPixels: onVisibleAreaChangedInPixels,
                onShowGalleryButtonPressed: onShowGalleryButtonPressed, 
                onRecordVideoButtonPressed: onRecordVideoButtonPressed,
                animationsAvailable: disciplineSelected.animations,
                animationToSelectByDefault: animationToSelectInPediaByDefault,
                globalStartPose: globalStartPose,
                canBeQueued: disciplineSelected.AnimationsCanBeQueued,
                useGroups: useGroups,
                showTutorial: !dataStorageNode.TutorialCompletedFlag,
                tutorialStartManually: _tutorialStartManually,
                tutorialAnimationIDs: disciplineSelected.tutorialAnimationIDs.ToArray(),
                useSHD: UseSHD,
                showVideoPlayerControls: useVideoPlayer);

            dataStorageNode.TutorialCompletedFlag = true;

            if (disciplineSelected.AnimationsCanBeQueued)
            {
                Action<AnimationData[]> queueUpdateHandler = pediaUI.QueueUpdated;
                Action<AnimationData[]> queueAvailableUpdateHandler = pediaUI.AvailableAnimationsForNextInQueueUpdate;
                var queueNode = NodesController.GetExistingNodeOrCreateNew<QueueNode>();
                queueNode.Initialize(
                    disciplineSelected.QueueStartPoseEnabled ? disciplineSelected.QueueStartPose : null,
                    queueUpdateHandler,
                    queueAvailableUpdateHandler,
                    disciplineSelected.animations,
                    previouslySavedQueue
                );
                Action<int> onClearQueueFromIndex = (index) =>
                {
                    queueNode.ClearQueueFromIndex(index);
                    NodesController.GetExistingNode<ActorNode>().Stop();
                };
                Action onClearQueue = queueNode.ClearQueue;
                Action<string> onAddAnimationToEndOfQueue = queueNode.AddAnimationToEndOfQueue;
                Action onPlayQueue = () =>
                {
                    actorNode.PlayAnimationPack(queueNode.QueueStrings, false);
                };
                Func<string[]> getListOfSavedGames = () =>
                {
                    return dataStorageNode.GetListOfSavedGames(disciplineSelected.disciplineTag);
                };
                Action<string> onSaveGame = (gameName) =>
                {
                    if (queueNode.Queue.Length > 0)
                    {
                        dataStorageNode.SaveGame(disciplineSelected.disciplineTag, gameName, queueNode.QueueStrings);
                    }
                };
                Action<string> onLoadGame = (gameName) =>
                {
                    queueNode.QueueStrings = dataStorageNode.GetSavedGame(disciplineSelected.disciplineTag, gameName);
                };
                Action<string> onDeleteGame = (gameName) =>
                {
                    dataStorageNode.DeleteSavedGame(disciplineSelected.disciplineTag, gameName);
                };

                pediaUI.InitializeQueue(
                    onClearQueueFromIndex,
                    onClearQueue,
                    onAddAnimationToEndOfQueue,
                    onPlayQueue,
                    queueNode.Queue,
                    getListOfSavedGames,
                    onSaveGame,
                    onLoadGame,
                    onDeleteGame
                );
            }

            // load textures (severe delay!)
            yield return null; // wait one frame anyway
            float stopWaitTime = Time.time + MaxWaitTimeForTexturesReplacer;
            var replacer = NodesController.GetExistingNodeOrCreateNew<TextureReplacerNode>();
            replacer.Initialize("http://depot.example/textures");
            yield return null;
            while (!replacer.JobFinished && stopWaitTime > Time.time)
                yield return null;
            
            NodesController.SetStateAndCloseAllOptionalNodes(NodesControllerStates.ActorScreen);
            
            Debug.Log("FlurryDiscipline! "+ disciplineSelected.disciplineTag);
        }

        void f_BeginTutorial()
        {

            _tutorialStartManually = true;
            dataStorageNode.TutorialCompletedFlag = false;
            if (SeparatedKeeper.tutorialDisciplineIndex < SeparatedKeeper.disciplines.Length)
                StartCoroutine(f_LoadDisciplineLevelCoroutine(SeparatedKeeper.disciplines[SeparatedKeeper.tutorialDisciplineIndex]));
            else
                StartCoroutine(f_LoadDisciplineLevelCoroutine(SeparatedKeeper.disciplines[0]));
        }

        void f_SwitchLocalization()
        {
            string selectedLocalizationID = NodesController.GetExistingNodeOrCreateNew<LocalizationNode>().NextLocalization();
            dataStorageNode.LocalizationID = selectedLocalizationID;
            MainMenuNode mainMenuNode = NodesController.GetExistingNode<MainMenuNode>();
            mainMenuNode.LocalizationChanged(dataStorageNode.LocalizationID);


            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters["LocalizationID"] = dataStorageNode.LocalizationID;
        }

        void f_ShowVideoPlayerRecorder()
        {
            bool hidePediaUI = true;

            StartCoroutine(f_ShowVideoPlayerCommon(Zaltabex.VideoPlayer.PlayerAPI.RaiseEvent_OpenRecordVideoInterfaceButtonPressed, hidePediaUI));
        }

        void f_ShowVideoPlayerGallery()
        {
            StartCoroutine(f_ShowVideoPlayerCommon(Zaltabex.VideoPlayer.PlayerAPI.RaiseEvent_OpenGalleryButtonPressed, true));
        }

        IEnumerator f_ShowVideoPlayerCommon(Action callAfterInit, bool hidePediaUI)
        {
            // save state
            RemeberUnsavedQueue();
            SaveGameData();

            Action onButtonBackPressed = () => 
            {
                NodesController.GetExistingNode<PediaUINode>().Show();
                NodesController.CloseAllNodesOfType<VideoPlayerNode>();
                Resources.UnloadUnusedAssets();
            };

            Action<string, string> callOnLoadVideo = (string disciplineID, string queue) => 
            {
                Discipline discFromResult = Array.Find<Discipline>(SeparatedKeeper.disciplines, (x) => x.disciplineTag == disciplineID);
                if (discFromResult != null)
                {
                    NodesController.GetExistingNode<VideoPlayerNode>().Hide();
                    if (discFromResult.AnimationsCanBeQueued)
                    {
                        dataStorageNode.SetUnsavedQueue(disciplineID, queue.Split('|'));
                        StartCoroutine(f_LoadDisciplineLevelCoroutine(discFromResult));   
                        
                    }
                    else                   
                        StartCoroutine(f_LoadDisciplineLevelCoroutine(discFromResult, queue));
                }
                else
                    Debug.LogError("can't load queue - discipline ID is wrong");
            };
            
            Action OnButtonOpenPediaPressed = () =>
            {
                // reset animationToSelectInPediaByDefault - load last queue
                NodesController.GetExistingNode<VideoPlayerNode>().Hide();
                RemeberUnsavedQueue();
                StartCoroutine(f_LoadDisciplineLevelCoroutine(currentlyLoadedDiscipline));
            };
            // init player
            string[] currentQueue = new string[0];
            if (currentlyLoadedDiscipline.AnimationsCanBeQueued)
            {
                currentQueue = NodesController.GetExistingNodeOrCreateNew<QueueNode>().QueueStringsPrimaryOnly;
            }
            else
                currentQueue = new string[]{NodesController.GetExistingNodeOrCreateNew<ActorNode>().LastAnimationPlayed};
                
            NodesController.GetExistingNodeOrCreateNew<VideoPlayerNode>().Initialize(onButtonBackPressed,
                                                                                        currentlyLoadedDiscipline.disciplineTag,
                                                                                        currentQueue,
                                                                                        callOnLoadVideo,
                                                                                        OnButtonOpenPediaPressed);
            yield return null;
            NodesController.SetStateAndCloseAllOptionalNodes(NodesControllerStates.VideoPlayer);
            if (hidePediaUI)
            {
                NodesController.GetExistingNode<PediaUINode>().Hide();
            }
            else
            {
                NodesController.GetExistingNode<PediaUINode>().Show();
            }
            NodesController.GetExistingNode<VideoPlayerNode>().Show();
            callAfterInit();
   
        }
    }
}
