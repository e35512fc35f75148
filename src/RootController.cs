/*
 * Switches between the gallery and the Android player views by deactivating every child and then
 * activating one root. It exposes the most recently enabled instance as a static singleton.
 */
using UnityEngine;

public class RootController : MonoBehaviour
{
	private static RootController _instance;
	public GameObject galleryRoot;
	public UIController galleryUIController;
	public GameObject androidPlayerRoot;
	
	public static RootController instance {
		get {
			return _instance;
		}
        }
	
	void OnEnable ()
	{
		_instance = this;

		disableAll ();
        if (galleryUIController != null) {
            galleryUIController.SetPositions();
        }
    }
	
	public void disableAll ()
	{
		// Deactivates direct children only, so among them just the root that the caller activates
		// next is visible.
		foreach (Transform item in transform) {
			item.gameObject.SetActive (false);	
		}
	}
	
	/// <summary>
	/// Returns to the game scene and destroys the native plugin controller's object.
	/// </summary>
	public void loadGame ()
	{
		Zaltabex.VideoPlayer.PlayerAPI.GoBackToScene ();
		Destroy (NativePluginController.instance.gameObject);
	}
	
	public void loadGallery ()
	{
		disableAll ();
		if (galleryUIController != null) {
			galleryUIController.SetPositions();
		}
		galleryRoot.SetActive (true);
	}

	public void loadAndroidPlayer ()
	{
		disableAll ();
		androidPlayerRoot.SetActive (true);
	}
}
