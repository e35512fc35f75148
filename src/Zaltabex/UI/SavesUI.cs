/*
 * Builds a vertical, scrollable list of save-game blocks from names supplied by a callback, and
 * tracks which block is currently selected. SetUpdateFunc and SetClickCallback must be called
 * before UpdateSaves or CreateChildren, because building the list calls the first delegate and
 * each block's click calls the second. UpdateSaves destroys the grid's children and rebuilds them,
 * so selection state lives only in the blocks themselves. ScrollToSaveBlock looks a block up by
 * name in saveBlocks, marks it as the selection and scrolls the panel to it.
 */
using static Zaltabex.Core.Engine;
using System;
using System.Collections.Generic;
using UnityEngine;
namespace Zaltabex.UI
{
	public class SavesUI : MonoBehaviour
	{
		public GameObject savesGridGameObject;

		public Transform savesGridTransform;

		public UIInput input;

		public float cellWidth = 200f;

		public float cellHeight = 80f;

		public SavesUIButton saveButton;

		public SavesUIButton loadButton;

		public SavesUIButton deleteButton;

		public UILabel savedLabel;

		public PaddedDraggablePanel draggablePanel;

		public List<SaveBlock> saveBlocks;

		private Action<string> click;

		private Func<string[]> getSaveGamesList;

		/// <summary>
		/// Counts blocks while building; it sets both each block's name prefix and its vertical
		/// offset.
		/// </summary>
		private int currentIndex;

		/// <summary>
		/// The block selected most recently, through a click or ScrollToSaveBlock; it is null until
		/// the first selection.
		/// </summary>
		internal SaveBlock lastSaveBlock;

		public void UpdateLocalization()
		{
			saveButton.label.text = Zaltabex.Nodes.LocalizationNode.GetString("save", true);
			loadButton.label.text = Zaltabex.Nodes.LocalizationNode.GetString("load", true);
			deleteButton.label.text = Zaltabex.Nodes.LocalizationNode.GetString("delete", true);
			savedLabel.text = Zaltabex.Nodes.LocalizationNode.GetString("saved", true);
		}

		public void SetUpdateFunc(Func<string[]> func)
		{
			getSaveGamesList = func;
		}

		public void SetClickCallback(Action<string> action)
		{
			click = action;
		}

		public void ActivateSaveButton()
		{
			saveButton.Activate();
		}

		public void DeactivateSaveButton()
		{
			saveButton.Deactivate();
		}

		public void ActivateLoadDeleteButtons()
		{
			loadButton.Activate();
			deleteButton.Activate();
		}

		public void DeactivateLoadDeleteButtons()
		{
			loadButton.Deactivate();
			deleteButton.Deactivate();
		}

		public void UpdateSaves()
		{
			DestroyChildren();
			CreateChildren();
		}

		public void CreateChildren()
		{
			// Calls the delegate set by SetUpdateFunc, so a null delegate here throws.
			string[] saveNames = getSaveGamesList();
			// The list is emptied even with no saves, so ScrollToSaveBlock never finds destroyed
			// blocks.
			saveBlocks = new List<SaveBlock>();
			if (saveNames.Length != 0)
			{
				currentIndex = 0;
				foreach (string saveName in saveNames)
				{
					string currentSaveName = saveName;
					GameObject blockObject = NGUITools.AddChild(savesGridGameObject, SharedResources.saveBlock);
					// The zero-padded index keeps object names in list order when sorted as text,
					// e.g. index 3 gives "00000003 " followed by the save name.
					blockObject.name = currentIndex.ToString("D8") + " " + currentSaveName;
					blockObject.GetComponentInChildren<UILabel>().text = currentSaveName;
					Transform blockTransform = blockObject.transform;
					// Stacks each block one cellHeight below the previous one and keeps the
					// prefab's z, e.g. index 2 with cellHeight 80 gives y = -160.
					blockTransform.localPosition = new Vector3(0f, -cellHeight * currentIndex, blockTransform.localPosition.z);
					SaveBlock saveBlock = blockObject.GetComponentInChildren<SaveBlock>();
					saveBlock.savename = currentSaveName;
					saveBlocks.Add(saveBlock);
					saveBlock.button.AddClickCallBack(delegate
					{
						// Selection is updated before the external callback runs, so the callback
						// already sees lastSaveBlock pointing at this block.
						OnSaveBlockSelect(saveBlock);
						click(currentSaveName);
					});
					currentIndex++;
				}
				// Runs only when at least one block was created.
				draggablePanel.AlignTop();
			}
		}

		public void DestroyChildren()
		{
			foreach (Transform child in savesGridTransform)
			{
				// Destroy only takes effect at the end of the frame, so deactivating first hides
				// the old blocks right away.
				child.gameObject.SetActive(false);
				UnityEngine.Object.Destroy(child.gameObject);
			}
		}

		private void OnSaveBlockSelect(SaveBlock saveBlock)
		{
			// Reset runs only on a different previous block; clicking the same block again leaves
			// it as it is.
			if (lastSaveBlock != null && saveBlock != lastSaveBlock)
			{
				lastSaveBlock.Reset();
			}
			lastSaveBlock = saveBlock;
		}

		/// <summary>
		/// Returns the matching block, or null when the name is null, empty or not in saveBlocks;
		/// with select set it also calls the block's own Select before recording it.
		/// </summary>
		public SaveBlock ScrollToSaveBlock(string savename, bool instant, bool select = false)
		{
			if (string.IsNullOrEmpty(savename))
			{
				UnityEngine.Debug.Log("SavesUI: savename is null or empty");
				return null;
			}
			foreach (SaveBlock saveBlock in saveBlocks)
			{
				if (saveBlock.savename == savename)
				{
					if (select)
					{
						saveBlock.Select();
					}
					OnSaveBlockSelect(saveBlock);
					draggablePanel.ScrollToTarget(saveBlock.transform, instant);
					return saveBlock;
				}
			}
			UnityEngine.Debug.Log("SavesUI: SaveBlock with savename \"" + savename + "\" not found");
			return null;
		}
	}
}
