/*
 * On click, outside the editor it rewinds and unloads the current video, then returns to the game.
 */
using UnityEngine;

public class BackFromPlayer : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	void OnClick () {
		if (!Application.isEditor) {
			AndroidPlayerController.Instance.uiSlider.sliderValue = 0;
			AndroidPlayerController.Instance.OnSliderChanged ();
			AndroidPlayerController.Instance.Unload ();
		}
		RootController.instance.loadGame ();
	}
}
