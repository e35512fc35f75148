/*
 * Filters the library by the typed name, and shows the clear button only while the input holds
 * text.
 */
using UnityEngine;
namespace Zaltabex.UI
{
	public class Search : MonoBehaviour
	{
		public LibraryUI libraryUI;

		public UIInput input;

		public ButtonListener clearButton;

		private void Start()
		{
			clearButton.AddClickCallBack(Clear);
		}

		public void Clear()
		{
			input.value = string.Empty;
			// Calls OnInputChange directly so that the clear button hides and the filter resets.
			OnInputChange();
		}

		public void OnInputChange()
		{
			NGUITools.SetActive(clearButton.gameObject, !string.IsNullOrEmpty(input.value));
			libraryUI.FilterByName(input.value);
		}
	}
}
