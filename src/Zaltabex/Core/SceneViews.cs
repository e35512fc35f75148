/*
 * Builds the prefab originals the keepers point at, all under the inactive holder it is given, and
 * stores them in SharedKeeper and SeparatedKeeper fields. Child creates every object: it copies
 * the parent's layer and parents the object in local space. Label, Sprite and Button build on
 * Child, and the larger builders combine those three. Build makes the atlases while the holder
 * still has its old layer, then gives the holder the GUI layer so everything made afterwards
 * inherits it. Actor is separate: SceneStart calls it after Build and gives the result to each
 * discipline.
 */
using UnityEngine;
using Zaltabex.Keepers;
using Zaltabex.Misc;
using Zaltabex.TextureReplacer;
using Zaltabex.UI;

namespace Zaltabex.Core
{
	/// <summary>
	/// The prefabs (views) the keepers point at, built as a scene would hold them: only the objects
	/// and components the code looks up or binds, wired as the inspector would. The art is missing:
	/// sprites are names in blank atlases.
	/// </summary>
	internal static class SceneViews
	{
		/// <summary>
		/// The holder gets this layer in Build, and Child passes it on to every UI object made
		/// below it.
		/// </summary>
		const int UILayer = Zaltabex.Lists.Layers.GUI;

		internal static void Build(GameObject prefabs, SharedKeeper shared, SeparatedKeeper separated)
		{
			shared.mainMenuReferenceAtlas = Atlas(prefabs, "MainMenuAtlas");
			shared.mainMenuHDAtlas = Atlas(prefabs, "MainMenuHD");
			shared.mainMenuSHDAtlas = Atlas(prefabs, "MainMenuSHD");
			shared.pediaUIReferenceAtlas = Atlas(prefabs, "PediaAtlas");
			shared.pediaUIHDAtlas = Atlas(prefabs, "PediaHD");
			shared.pediaUISHDAtlas = Atlas(prefabs, "PediaSHD");
			// Set only after the six atlases exist, so the atlases keep the holder's earlier layer
			// and only the objects made from here on are on the GUI layer.
			prefabs.layer = UILayer;
			// The main menu's sprites are bound to the reference atlas, so that atlas has to be
			// built first.
			shared.mainMenu = MainMenu(prefabs, shared.mainMenuReferenceAtlas);
			shared.mainMenuButton = Button(prefabs, "DisciplineButton", "discipline_frame").gameObject;
			shared.loadingScreen = Child(prefabs, "LoadingScreen");
			shared.loadingScreen.AddComponent<LoadingScreenUI>().label = Label(shared.loadingScreen, "LoadingLabel");
			shared.pediaUI = PediaScreen(prefabs);
			shared.libraryGroup = Child(prefabs, "LibraryGroup");
			// No field holds this label; it lives only as a child of the group object.
			Label(shared.libraryGroup, "GroupLabel");
			shared.libraryBlock = LibraryBlock(prefabs);
			shared.queueBlock = QueueBlock(prefabs);
			shared.saveBlock = SaveBlock(prefabs);
			// The video player is the one view stored in the separated keeper; every other view
			// here goes to the shared keeper.
			separated.videoPlayer = VideoPlayerView.Build(prefabs);
		}

		/// <summary>
		/// The layer is copied from the parent at creation and is not updated later, so a child
		/// takes whatever layer its parent has at that moment. Because SetParent is passed false,
		/// the local position, rotation and scale stay at their defaults, and any later
		/// localPosition is relative to the parent.
		/// </summary>
		internal static GameObject Child(GameObject parent, string name)
		{
			GameObject go = new GameObject(name);
			go.layer = parent.layer;
			go.transform.SetParent(parent.transform, false);
			return go;
		}

		internal static UILabel Label(GameObject parent, string name)
		{
			return Child(parent, name).AddComponent<UILabel>();
		}

		internal static UISprite Sprite(GameObject go, string spriteName)
		{
			UISprite sprite = go.AddComponent<UISprite>();
			sprite.spriteName = spriteName;
			return sprite;
		}

		/// <summary>
		/// The listener sits on the same object as its sprite, so callers find the sprite with
		/// GetComponent on the returned listener.
		/// </summary>
		internal static ButtonListener Button(GameObject parent, string name, string spriteName)
		{
			GameObject go = Child(parent, name);
			Sprite(go, spriteName);
			return go.AddComponent<ButtonListener>();
		}

		static UIAtlas Atlas(GameObject prefabs, string name)
		{
			return Child(prefabs, name).AddComponent<UIAtlas>();
		}

		/// <summary>
		/// The UIPanel that clips and the draggable panel share one object. In NGUI's clip range, x
		/// and y are the centre and z and w are the width and height. A scale of (0, 1, 0) lets the
		/// panel move only vertically, and (1, 0, 0) only horizontally.
		/// </summary>
		static T Draggable<T>(GameObject parent, string name, Vector3 scale, Vector4 clip) where T : UIDraggablePanel
		{
			GameObject go = Child(parent, name);
			go.AddComponent<UIPanel>().clipRange = clip;
			T panel = go.AddComponent<T>();
			panel.scale = scale;
			return panel;
		}

		/// <summary>
		/// The actor: an Animation for the discipline's clips and a diver with its two pivots.
		/// </summary>
		internal static Transform Actor(GameObject prefabs)
		{
			GameObject actor = Child(prefabs, "Actor");
			// Child gave the actor the holder's GUI layer, so it is replaced here. The two pivots
			// are made afterwards, so they inherit the actor layer.
			actor.layer = Zaltabex.Lists.Layers.Actor;
			actor.AddComponent<Animation>();
			Diver diver = actor.AddComponent<Diver>();
			diver.legsPivot = Child(actor, "LegsPivot").transform;
			diver.headPivot = Child(actor, "HeadPivot").transform;
			// The legs pivot stays at the actor's origin and the head pivot sits 1.8 units above
			// it.
			diver.headPivot.localPosition = new Vector3(0, 1.8f, 0);
			return actor.transform;
		}

		static GameObject MainMenu(GameObject prefabs, UIAtlas atlas)
		{
			GameObject go = Child(prefabs, "MainMenu");
			MainMenu menu = go.AddComponent<MainMenu>();
			menu.titleLabel = Label(go, "Title");
			menu.disciplinesParent = Child(go, "Disciplines");
			menu.bannersParent = Child(go, "Banners");
			GameObject banner = Child(menu.bannersParent, "Banner");
			// The banner's texture is set through the TextureReplacer, which works on the
			// UITexture beside it rather than on an atlas sprite.
			Zaltabex.TextureReplacer.TextureReplacer replacer = banner.AddComponent<Zaltabex.TextureReplacer.TextureReplacer>();
			replacer.textureID = TextureReplacerID.MainMenuBanner;
			replacer.textureReplacerType = TextureReplacerType.UITexture;
			replacer.uiTexture = banner.AddComponent<UITexture>();
			ButtonListener language = Button(go, "LanguageButton", "flag_en");
			// The LocalizationButton is added to the same object as its listener and flag sprite,
			// and gets both as references.
			menu.localizationButton = language.gameObject.AddComponent<LocalizationButton>();
			menu.localizationButton.button = language;
			menu.localizationButton.target = language.GetComponent<UISprite>();
			menu.tutorialButton = Button(go, "TutorialButton", "button");
			menu.tutorialLabel = Label(menu.tutorialButton.gameObject, "TutorialLabel");
			// This runs after every sprite has been added, inactive ones included, so the language
			// and tutorial buttons also get the menu atlas.
			foreach (UISprite sprite in go.GetComponentsInChildren<UISprite>(true))
				sprite.atlas = atlas;
			return go;
		}

		static GameObject LibraryBlock(GameObject prefabs)
		{
			ButtonListener button = Button(prefabs, "LibraryBlock", "block");
			// Like the queue and save blocks, the library block is a button object with
			// DragPanelContents, and a sprite name is given for each state it can show.
			button.gameObject.AddComponent<DragPanelContents>();
			LibraryBlock block = button.gameObject.AddComponent<LibraryBlock>();
			block.button = button;
			block.target = button.GetComponent<UISprite>();
			block.normalSprite = "block";
			block.pressedSprite = "block_pressed";
			block.selectedSprite = "block_selected";
			Label(button.gameObject, "Label");
			return button.gameObject;
		}

		static GameObject QueueBlock(GameObject prefabs)
		{
			ButtonListener button = Button(prefabs, "QueueBlock", "queue_block");
			button.gameObject.AddComponent<DragPanelContents>();
			QueueBlock block = button.gameObject.AddComponent<QueueBlock>();
			block.button = button;
			block.target = button.GetComponent<UISprite>();
			// The queue block gets no selected sprite. Instead it keeps a reference to its label
			// and has a bin button of its own.
			block.normalSprite = "queue_block";
			block.pressedSprite = "queue_block_pressed";
			block.label = Label(button.gameObject, "Label");
			block.deleteButton = Button(button.gameObject, "Bin", "bin");
			return button.gameObject;
		}

		static GameObject SaveBlock(GameObject prefabs)
		{
			ButtonListener button = Button(prefabs, "SaveBlock", "save_block");
			button.gameObject.AddComponent<DragPanelContents>();
			SaveBlock block = button.gameObject.AddComponent<SaveBlock>();
			block.button = button;
			block.target = button.GetComponent<UISprite>();
			block.normalSprite = "save_block";
			block.pressedSprite = "save_block_pressed";
			block.selectedSprite = "save_block_selected";
			Label(button.gameObject, "Label");
			return button.gameObject;
		}

		static SavesUIButton SavesButton(GameObject parent, string name)
		{
			// The name is used both as the object name and as the normal sprite. The pressed
			// sprite adds "_off", so "SaveButton" is pressed as "SaveButton_off".
			ButtonListener button = Button(parent, name, name);
			SavesUIButton savesButton = button.gameObject.AddComponent<SavesUIButton>();
			savesButton.button = button;
			savesButton.target = button.GetComponent<UISprite>();
			savesButton.normalSprite = name;
			savesButton.pressedSprite = name + "_off";
			savesButton.label = Label(button.gameObject, "Label");
			return savesButton;
		}

		static UIInput Input(GameObject parent, string name)
		{
			GameObject go = Child(parent, name);
			UIInput input = go.AddComponent<UIInput>();
			// The text the input shows goes to a child label named "Text".
			input.label = Label(go, "Text");
			return input;
		}

		static GameObject PediaScreen(GameObject prefabs)
		{
			GameObject go = Child(prefabs, "PediaUI");
			// The pedia screen has its own UIRoot, and its camera draws only what is in the GUI
			// mask.
			go.AddComponent<UIRoot>();
			PediaUI ui = go.AddComponent<PediaUI>();
			ui.cam = Child(go, "UICamera").AddComponent<Camera>();
			ui.cam.cullingMask = Zaltabex.Lists.Layers.Mask_GUI;

			// toolbar
			GameObject toolbar = Child(go, "Toolbar");
			ui.toolbarAnchor = toolbar.AddComponent<UIAnchor>();
			ui.backButton = Button(toolbar, "BackButton", "back");
			ui.playButton = Button(toolbar, "PlayButton", "play");
			ui.pauseButton = Button(toolbar, "PauseButton", "pause");
			ui.timeScaleButtonListener = Button(toolbar, "SpeedButton", "speed_100");
			ui.timeScaleButton = ui.timeScaleButtonListener.gameObject.AddComponent<TimeScaleButton>();
			ui.timeScaleButton.target = ui.timeScaleButtonListener.GetComponent<UISprite>();
			ui.timeScaleButton.buttonListener = ui.timeScaleButtonListener;
			// The two lists match by index: state 0 shows "speed_100", and "speed_100_pressed"
			// while it is pressed.
			ui.timeScaleButton.state_images_name = new System.Collections.Generic.List<string> { "speed_100", "speed_80", "speed_60" };
			ui.timeScaleButton.state_pressed_images_name = new System.Collections.Generic.List<string> { "speed_100_pressed", "speed_80_pressed", "speed_60_pressed" };
			ui.videoViewerToolbar = Child(go, "VideoToolbar");
			ui.videoViewerToolbarTransform = ui.videoViewerToolbar.transform;
			ui.recordButton = Button(ui.videoViewerToolbar, "RecordButton", "record");
			ui.galleryButton = Button(ui.videoViewerToolbar, "GalleryButton", "gallery");

			// the side panel, moved away by the hide button
			GameObject side = Child(go, "SidePanel");
			ui.libraryBackground = Sprite(Child(side, "LibraryBackground"), "library_background");
			ui.libraryBackgroundTransform = ui.libraryBackground.transform;
			// The hide button hangs under the screen root, not under the side panel, and it moves
			// both the side panel and itself.
			HideButton hide = Button(go, "HideButton", "hide").gameObject.AddComponent<HideButton>();
			hide.transform.localPosition = new Vector3(-300, 0, 0);
			hide.panels = new GameObject[] { side, hide.gameObject };
			ui.hideButton = hide.transform;

			// library and saves, switched by the tabs
			ui.panelSwitcherGO = Child(side, "PanelSwitcher");
			ui.panelSwitcher = ui.panelSwitcherGO.AddComponent<PanelSwitcher>();
			ui.panelSwitcher.activeSprite = "tab_active";
			ui.panelSwitcher.inactiveSprite = "tab_inactive";
			// The library tab starts with the active sprite and the saves tab with the inactive
			// one, matching the library sitting in place while the saves wait 300 units to the
			// side.
			ui.panelSwitcher.buttonToLibrary = Button(ui.panelSwitcherGO, "LibraryTab", "tab_active");
			ui.panelSwitcher.buttonToSaves = Button(ui.panelSwitcherGO, "SavesTab", "tab_inactive");
			ui.panelSwitcher.buttonToLibrarySprite = ui.panelSwitcher.buttonToLibrary.GetComponent<UISprite>();
			ui.panelSwitcher.buttonToSavesSprite = ui.panelSwitcher.buttonToSaves.GetComponent<UISprite>();
			ui.buttonToLibrary = ui.panelSwitcher.buttonToLibrary.gameObject;
			ui.buttonToSaves = ui.panelSwitcher.buttonToSaves.gameObject;

			GameObject library = Child(side, "Library");
			ui.panelSwitcher.library = library.transform;
			ui.libraryUI = library.AddComponent<LibraryUI>();
			// The library list is 300 by 500 units, centred 250 units down, and moves only
			// vertically.
			PaddedDraggablePanel libraryPanel = Draggable<PaddedDraggablePanel>(library, "LibraryPanel", new Vector3(0, 1, 0), new Vector4(0, -250, 300, 500));
			ui.libraryPanel = libraryPanel.GetComponent<UIPanel>();
			ui.libraryUI.draggablePanel = libraryPanel;
			ui.libraryUI.libraryParent = Child(libraryPanel.gameObject, "LibraryGrid");
			ui.libraryUI.libraryParentTransform = ui.libraryUI.libraryParent.transform;

			GameObject searchGO = Child(library, "Search");
			ui.searchTr = searchGO.transform;
			ui.search = searchGO.AddComponent<Search>();
			ui.search.libraryUI = ui.libraryUI;
			ui.search.input = Input(searchGO, "SearchInput");
			ui.search.clearButton = Button(searchGO, "ClearSearchButton", "clear");
			// The clear button starts hidden, and every change to the search text calls
			// Search.OnInputChange.
			ui.search.clearButton.gameObject.SetActive(false);
			EventDelegate.Add(ui.search.input.onChange, ui.search.OnInputChange);

			GameObject saves = Child(side, "Saves");
			// The saves panel starts 300 units to the right, one panel width, beside the library.
			saves.transform.localPosition = new Vector3(300, 0, 0);
			ui.saves = saves;
			ui.panelSwitcher.saves = saves.transform;
			ui.savesUI = saves.AddComponent<SavesUI>();
			ui.savesUI.input = Input(saves, "SaveNameInput");
			ui.savesUI.saveButton = SavesButton(saves, "SaveButton");
			ui.savesUI.loadButton = SavesButton(saves, "LoadButton");
			ui.savesUI.deleteButton = SavesButton(saves, "DeleteButton");
			ui.savesUI.savedLabel = Label(saves, "SavedLabel");
			ui.savesUI.draggablePanel = Draggable<PaddedDraggablePanel>(saves, "SavesPanel", new Vector3(0, 1, 0), new Vector4(0, -200, 300, 400));
			ui.savesUI.savesGridGameObject = Child(ui.savesUI.draggablePanel.gameObject, "SavesGrid");
			ui.savesUI.savesGridTransform = ui.savesUI.savesGridGameObject.transform;

			// queue along the bottom
			GameObject queue = Child(go, "Queue");
			ui.queue = queue;
			ui.queueUI = queue.AddComponent<QueueUI>();
			ui.queueUI.uiCamera = ui.cam;
			ui.queueUI.addButtonOnPadding = 260;
			// The queue is a strip 1280 units wide and 125 high that moves only horizontally. The
			// add block sits inside the queue grid with the queue's own blocks.
			ui.queueUI.draggablePanel = Draggable<PaddedDraggablePanel>(queue, "QueuePanel", new Vector3(1, 0, 0), new Vector4(0, 0, 1280, 125));
			ui.queueUI.uiPanel = ui.queueUI.draggablePanel.GetComponent<UIPanel>();
			ui.queueUI.queueParent = Child(ui.queueUI.draggablePanel.gameObject, "QueueGrid");
			ui.queueUI.queueParentTransform = ui.queueUI.queueParent.transform;
			ui.queueUI.addBlockButton = Button(ui.queueUI.queueParent, "AddBlock", "add");
			ui.queueUI.addBlock = ui.queueUI.addBlockButton.transform;
			ui.queueUI.addBlockSprite = ui.queueUI.addBlockButton.GetComponent<UISprite>();
			ui.queueUI.addBlockLabel = Label(ui.queueUI.addBlockButton.gameObject, "AddLabel");

			// tutorial overlay
			GameObject tutorial = Child(go, "Tutorial");
			TutorialUI t = ui.tutorialUI = tutorial.AddComponent<TutorialUI>();
			// The JSON fill runs before the references below are set, so the data in Resources
			// cannot overwrite them.
			SceneStart.Fill("TutorialUI", t);
			t.pediaUI = ui;
			t.cam = ui.cam.transform;
			t.darkness = Button(tutorial, "Darkness", "darkness").gameObject;
			t.perforatedDarkness = Child(tutorial, "PerforatedDarkness");
			Sprite(t.perforatedDarkness, "darkness_perforated");
			t.centerLabel = Label(tutorial, "CenterLabel");
			t.topLabel = Label(tutorial, "TopLabel");
			t.arrowSprite = Sprite(Child(tutorial, "Arrow"), "arrow");
			t.arrowTransform = t.arrowSprite.transform;
			t.arrowLabel = Label(tutorial, "ArrowLabel");
			t.arrowLabelTransform = t.arrowLabel.transform;
			t.leftHandSprite = Sprite(Child(tutorial, "LeftHand"), "hand");
			t.leftHandGO = t.leftHandSprite.gameObject;
			t.leftHand = t.leftHandGO.transform;
			t.rightHandSprite = Sprite(Child(tutorial, "RightHand"), "hand");
			t.rightHandGO = t.rightHandSprite.gameObject;
			t.rightHand = t.rightHandGO.transform;
			return go;
		}
	}
}
