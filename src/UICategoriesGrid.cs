using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The gallery list (CategoryController.grid): one CategoryItem (title and a grid of tiles) per
/// category id, stacked top down; either every category shows or only the selected one.
/// </summary>
public class UICategoriesGrid : MonoBehaviour
{
	// Cloned for each category's title (a UILabel); handed to CategoryItem before it is created.
	public GameObject labelCategoryPrefab;

	private List<CategoryItem> _categories = new List<CategoryItem>();
	// Localized name (or id) of the only category shown; null shows all.
	private string _selected = null;

	/// <summary>
	/// Puts the tile into the category of its entry, making the category when it is new, and
	/// registers the category with the popup.
	/// </summary>
	public void AddItem(GameObject item, GalleryItemDO itemDO)
	{
		string id = itemDO.categoryId;
		CategoryItem category = _categories.Find(c => c != null && c.id == id);
		if (category == null)
		{
			CategoryItem.labelCategoryPrefab = labelCategoryPrefab;
			category = CategoryItem.Create(id);
			category.transform.parent = transform;
			category.transform.localScale = new Vector3(1, 1, 1);
			category.transform.localPosition = new Vector3(0, 0, 0);
			_categories.Add(category);
			category.gameObject.SetActive(IsShown(category));
		}
		category.AddItem(item);
		CategoryController.AddCategory(id);
		ResetGridItemsPositions();
	}

	public void SelectCategory(string catName)
	{
		_selected = catName;
		ShowSelected();
	}

	public void DeselectAll()
	{
		_selected = null;
		ShowSelected();
	}

	/// <summary>
	/// Removes every category with its tiles.
	/// </summary>
	public void Reset()
	{
		foreach (CategoryItem category in _categories)
		{
			if (category != null)
				Destroy(category.gameObject);
		}
		_categories.Clear();
		_selected = null;
	}

	/// <summary>
	/// Stacks the shown categories downward, each one its height below the previous.
	/// </summary>
	public void ResetGridItemsPositions()
	{
		float y = 0;
		foreach (CategoryItem category in _categories)
		{
			if (category == null || !category.gameObject.activeSelf)
				continue;
			category.transform.localPosition = new Vector3(0, -y, 0);
			y += category.height;
		}
	}

	/// <summary>
	/// After a tile was taken out: every category lays its tiles out again, an emptied one
	/// removes itself (and leaves the popup); the rest are stacked again.
	/// </summary>
	public void UpdateItemsPositionsInGrid()
	{
		List<CategoryItem> all = _categories;
		// Emptied categories leave the list first: they report themselves empty below, which
		// reselects in the popup while they are still being destroyed.
		_categories = all.FindAll(c => c != null && c.grid.transform.childCount != 0);
		foreach (CategoryItem category in all)
		{
			if (category != null)
				category.UpdateItemsPositionsInGrid();
		}
		ResetGridItemsPositions();
	}

	private void ShowSelected()
	{
		foreach (CategoryItem category in _categories)
		{
			if (category != null)
				category.gameObject.SetActive(IsShown(category));
		}
		ResetGridItemsPositions();
	}

	private bool IsShown(CategoryItem category)
	{
		if (_selected == null || category.id == _selected)
			return true;
		return category.id != string.Empty && Zaltabex.VideoPlayer.PlayerAPI.GetLocalization(category.id) == _selected;
	}
}
