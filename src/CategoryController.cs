/*
 * Keeps a shared list of category ids, shows them as localized labels in a popup, and drives the
 * category grid from the popup's selection. CreateItems clears the list and spawns one gallery
 * item per video entry. AddCategory rebuilds the list, always putting view_all first, and
 * refreshes the popup when a controller exists. Any selection goes through
 * SetCurrentSelectionForced, which also flags the draggable panel to be snapped back to x = 0 in
 * the next LateUpdate.
 */
using UnityEngine;
using System.Collections.Generic;

public class CategoryController : MonoBehaviour
{
    public	UIPopupList			popupList;
    public 	UIDraggablePanel 	draggablePanel;
	public 	UICategoriesGrid 	grid;
	public	GameObject			galleryItemPrefab;
	
	private List<string>		items 			= null;
	/// <summary>
	/// Set by RepositionDrag and used once in LateUpdate, so several requests in one frame cause a
	/// single reset.
	/// </summary>
	private bool				_shouldRepositionDrag = false;
	private const string		VIEW_ALL		= "view_all";

	public static CategoryController instance = null;

	/// <summary>
	/// Category ids with view_all at index 0; null from CreateItems until the next AddCategory.
	/// </summary>
	public static List<string> _categoryNames = null;

    void Start()
    {
        instance = this;
        EventDelegate.Add(popupList.onChange, SetCurrentSelection);
    }

	void LateUpdate()
	{
		if(draggablePanel != null && _shouldRepositionDrag)
		{
			_shouldRepositionDrag = false;
			// Resets the scroll, then zeroes the x of both the panel position and the clip range
			// so the view starts at the left edge.
			draggablePanel.ResetPosition();
			draggablePanel.transform.position = new Vector3(0, draggablePanel.transform.position.y, draggablePanel.transform.position.z);
			draggablePanel.panel.clipRange = new Vector4(0, draggablePanel.panel.clipRange.y, draggablePanel.panel.clipRange.z, draggablePanel.panel.clipRange.w);
		}
	}
	
	void OnEnable()
	{
		instance = this;
		// The popup is refreshed from the current list before CreateItems clears and repopulates
		// it.
		AddCategoriesFromList();
		CreateItems();
	}

    public static void AddCategory(string nameCat)
    {
        if (_categoryNames == null)
        {
            _categoryNames = new List<string>();
            _categoryNames.Add(VIEW_ALL);
        }

        if (_categoryNames.IndexOf(nameCat) == -1)
        {
            _categoryNames.Add(nameCat);
        }

        if (instance != null)
        {
            instance.AddCategoriesFromList();
        }
    }
	
	void AddCategoriesFromList()
	{
		// items refers to the popup's own list, so clearing and filling it edits the popup
		// directly.
		items = popupList.items;
		items.Clear();
        if (_categoryNames == null) return;
        foreach(string cat in _categoryNames) items.Add(Zaltabex.VideoPlayer.PlayerAPI.GetLocalization(cat));
		
		string disc = Zaltabex.VideoPlayer.PlayerAPI.GetCurrentDiscipline();
        // More than two entries means view_all plus at least two categories; the current
        // discipline is chosen if listed, otherwise view_all. For example, [view_all, a, b] with
        // discipline b selects b's label.
        if (_categoryNames.Count > 2)
        {
            popupList.value = Zaltabex.VideoPlayer.PlayerAPI.GetLocalization(_categoryNames.IndexOf(disc) == -1 ? _categoryNames[0] : disc);
        }
        else
        {
            // The single real category, or view_all once the last one has emptied.
            popupList.value = Zaltabex.VideoPlayer.PlayerAPI.GetLocalization(_categoryNames[_categoryNames.Count - 1]);
        }

        SetCurrentSelectionForced(popupList.value);

		// Shown only when there is more than one real category to choose from.
		popupList.gameObject.SetActive (_categoryNames.Count <= 2 ? false : true);
	}
	
	public void SetCurrentSelectionForced(string catName = "")
	{
        if (grid == null) return;

        if (_categoryNames == null) return;
		
		// Index 0 is view_all in both lists, so choosing it, as a label or a raw id, clears the
		// grid selection instead of selecting a category.
		if (items.IndexOf(catName) != 0 && _categoryNames.IndexOf(catName) != 0) {
		
			grid.SelectCategory (catName);
		
		}
		else
		{
			grid.DeselectAll ();
		}

		RepositionDrag();
	}
	
	public void RepositionDrag()
    {
        _shouldRepositionDrag = true;
    }

	public void SetCurrentSelection()
	{
		SetCurrentSelectionForced(UIPopupList.current.value);
	}

	public void CategoryIsEmpty(string catName)
	{
		// Removing an emptied category rebuilds the popup, which may hide it or fall back to
		// view_all.
		if(_categoryNames.Contains(catName))
		{
			_categoryNames.Remove(catName);
			AddCategoriesFromList();
		}
	}
	
	public void CreateItems()
	{
		// Cleared first so the list holds only the categories added after this rebuild.
		_categoryNames = null;
		grid.Reset();
		BetterList<GalleryItemDO> itemsDOList = GalleryApi.getVideoItemsList();
		foreach(GalleryItemDO itemDO in itemsDOList)
		{
			MakeItem(Instantiate(galleryItemPrefab), itemDO);
		}
		grid.ResetGridItemsPositions();
    }

	private void MakeItem(GameObject item, GalleryItemDO itemDO)
	{
		grid.AddItem(item, itemDO); // setup item category
		
		GalleryItem galleryItem = item.GetComponent<GalleryItem>();
		galleryItem.initWithData(itemDO);
	}

	/// <summary>
	/// Adds one item without resetting the grid or the category list.
	/// </summary>
	public void CreateItemForced(GalleryItemDO itemDO)
	{
		MakeItem(Instantiate(galleryItemPrefab), itemDO);
	}
}
