using UnityEngine;

/// <summary>
/// The gallery screen's controller (RootController.galleryUIController).
/// </summary>
public class UIController : MonoBehaviour
{
	/// <summary>
	/// Called before the gallery shows: the category list puts its scroll panel back in place
	/// after its next layout.
	/// </summary>
	public void SetPositions ()
	{
		if (CategoryController.instance != null) {
			CategoryController.instance.RepositionDrag ();
		}
	}
}
