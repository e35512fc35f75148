/*
 * Builds the original of the video player prefab under the holder: one object holding the
 * native-message controllers, with a RootController child that splits into the gallery screen and
 * the player screen. Build returns the NativePluginController, which SceneViews stores as
 * SeparatedKeeper.videoPlayer. The gallery tile, the category label and the move item are built
 * directly under the holder, outside the player.
 */
using UnityEngine;

namespace Zaltabex.Core
{
	/// <summary>
	/// The video player prefab (SeparatedKeeper.videoPlayer) as a scene would hold it: the root
	/// the native side sends its messages to, the gallery screen and the player screen.
	/// </summary>
	internal static class VideoPlayerView
	{
		internal static NativePluginController Build(GameObject prefabs)
		{
			GameObject go = SceneViews.Child(prefabs, "VideoPlayer");
			NativePluginController plugin = go.AddComponent<NativePluginController>();
			// The plugin controller, player controller and media player share the root object, and
			// the player's slider is assigned below.
			AndroidPlayerController player = go.AddComponent<AndroidPlayerController>();
			go.AddComponent<MediaPlayerCtrl>();

			GameObject rootGO = SceneViews.Child(go, "Root");
			RootController root = rootGO.AddComponent<RootController>();

			// gallery: categories of recorded videos with the category popup
			root.galleryRoot = SceneViews.Child(rootGO, "Gallery");
			root.galleryUIController = root.galleryRoot.AddComponent<UIController>();
			CategoryController categories = root.galleryRoot.AddComponent<CategoryController>();
			categories.popupList = SceneViews.Child(root.galleryRoot, "CategoryPopup").AddComponent<UIPopupList>();
			categories.popupList.textLabel = SceneViews.Label(categories.popupList.gameObject, "Selection");
			GameObject panel = SceneViews.Child(root.galleryRoot, "GalleryPanel");
			// The gallery window is 1280 by 600 units and scrolls only vertically.
			panel.AddComponent<UIPanel>().clipRange = new Vector4(0, 0, 1280, 600);
			categories.draggablePanel = panel.AddComponent<UIDraggablePanel>();
			categories.draggablePanel.scale = new Vector3(0, 1, 0);
			categories.grid = SceneViews.Child(panel, "Categories").AddComponent<UICategoriesGrid>();
			categories.grid.labelCategoryPrefab = SceneViews.Label(prefabs, "CategoryLabel").gameObject;
			categories.galleryItemPrefab = GalleryItem(prefabs);

			// player: the video, its slider, the side panel with the moves list, back
			root.androidPlayerRoot = SceneViews.Child(rootGO, "Player");
			// The player screen has its own UIRoot, separate from the gallery.
			root.androidPlayerRoot.AddComponent<UIRoot>();
			GameObject video = SceneViews.Child(root.androidPlayerRoot, "Video");
			video.AddComponent<UITexture>();
			video.AddComponent<MediaPlayerView>();
			GameObject slider = SceneViews.Child(root.androidPlayerRoot, "Slider");
			player.uiSlider = slider.AddComponent<UISlider>();
			slider.AddComponent<BoxCollider>();
			slider.AddComponent<MovieSlider>();
			// The lowercased part names give the sprites "slider_background", "slider_foreground"
			// and "slider_thumb".
			foreach (string part in new[] { "Background", "Foreground", "Thumb" })
				SceneViews.Sprite(SceneViews.Child(slider, part), "slider_" + part.ToLower());
			SceneViews.Child(root.androidPlayerRoot, "TouchArea").AddComponent<TouchScroller>();
			SceneViews.Sprite(SceneViews.Child(root.androidPlayerRoot, "BackButton"), "back").gameObject.AddComponent<BackFromPlayer>();
			GameObject side = SceneViews.Child(root.androidPlayerRoot, "SidePanel");
			GameObject hider = SceneViews.Child(side, "PanelHider");
			// The hider starts 300 units to the right, and the panel background it moves is its
			// sibling.
			hider.transform.localPosition = new Vector3(300, 0, 0);
			hider.AddComponent<PanelHider>().Background = SceneViews.Sprite(SceneViews.Child(side, "PanelBackground"), "panel").transform;
			SceneViews.Child(side, "Moves").AddComponent<VideoPlayerMovesList>().MoveItemFab = MoveItem(prefabs);
			return plugin;
		}

		static GameObject GalleryItem(GameObject prefabs)
		{
			GameObject go = SceneViews.Child(prefabs, "GalleryItem");
			GalleryItem item = go.AddComponent<GalleryItem>();
			item.bgBlack = SceneViews.Sprite(go, "item_background");
			item.ut = SceneViews.Child(go, "Thumbnail").AddComponent<UITexture>();
			item.label = SceneViews.Label(go, "Date");
			item.deleteBtn = SceneViews.Sprite(SceneViews.Child(go, "DeleteButton"), "bin").gameObject;
			return go;
		}

		static GameObject MoveItem(GameObject prefabs)
		{
			GameObject go = SceneViews.Child(prefabs, "MoveItem");
			// The collider is 300 by 40 units with no depth, the area each move entry responds to.
			go.AddComponent<BoxCollider>().size = new Vector3(300, 40, 0);
			go.AddComponent<VideoPlayerMoveItem>().ItemNameLabel = SceneViews.Label(go, "MoveName");
			return go;
		}
	}
}
