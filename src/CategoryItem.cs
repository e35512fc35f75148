/*
 * Represents one category section: a lazily built title label and a child UIGrid that holds
 * gallery items. Create sets the id and sizes the grid cells from static layout values shared by
 * every section. AddItem parents an item into the grid and asks for a reposition, which runs once
 * in LateUpdate. When the grid has no children left, the section reports itself empty to the
 * controller and destroys itself. height gives the vertical space the section needs from its rows
 * of cells plus room for the title.
 */
using UnityEngine;

public class CategoryItem : MonoBehaviour 
{	
    /// <summary>
    /// Must be assigned before label is first read; otherwise label stays null.
    /// </summary>
    public static GameObject labelCategoryPrefab = null;

	/// <summary>
	/// These three are static, so each UpdateCellSize call overwrites them for all sections.
	/// </summary>
	public static float cellWidth;
	public static float cellHeight;
	public static int maxPerLine;
	
	public const float UI_PADDING = 25f;
	
	private UIGrid _grid;
	private UILabel _label;

    private string _id = string.Empty;
    public string id { get { return _id; } }
    public string categoryName { get { Debug.Log(Zaltabex.VideoPlayer.PlayerAPI.GetLocalization(_id));return _id != string.Empty ? Zaltabex.VideoPlayer.PlayerAPI.GetLocalization(_id) : string.Empty; } }
	public float titleFontSize = 50f;

	private bool _shouldReposition = false;

	public UILabel label
	{
		get
		{
            // Built on first access only, parented at the local origin with unit scale;
            // UpdateCellSize positions it later.
            if (_label == null && labelCategoryPrefab != null)
            {
                GameObject labelGameObj = Instantiate(labelCategoryPrefab);
                labelGameObj.transform.parent = transform;
                _label = labelGameObj.GetComponent<UILabel>();
                _label.enabled = true;
                _label.text = categoryName;
                _label.width = Screen.width;

				labelGameObj.transform.localScale = new Vector3(1, 1, 1);
				labelGameObj.transform.localPosition = new Vector3(0, 0, 0);
            }
            return _label;
		}
	}

	public UIGrid grid
	{
		get
		{
			// Created on first access as a child at the local origin on the GUI layer.
			if(_grid == null)
			{
				GameObject go = new GameObject();
                go.layer = Zaltabex.Lists.Layers.GUI;
				go.transform.parent = this.transform;
				go.transform.localScale = new Vector3(1, 1, 1);
                go.transform.localPosition = new Vector3(0, 0, 0);

                
                go.AddComponent<UIGrid>();
				_grid = go.GetComponent<UIGrid>();
			}
			return _grid;
		}
	}

    public void UpdateItemsPositionsInGrid()
    {
        // An empty grid means the category has no items left, so it is removed from the
        // controller's list and this section is destroyed.
        if (grid.transform.childCount != 0)
        {
            _shouldReposition = true;
        }
        else
        {
            CategoryController.instance.CategoryIsEmpty(id);
            Destroy(gameObject);
        }
    }

	public void UpdateItemsViews()
	{
		foreach(Transform item in grid.transform)
		{
			GalleryItem itemComponent = item.gameObject.GetComponent<GalleryItem>();
			if(itemComponent != null)
			{
				itemComponent.UpdateUI(true);
			}
		}
	}

	void LateUpdate()
	{
		if (_shouldReposition)
		{
			// Cleared before repositioning, so the grid is laid out at most once per frame however
			// many items were added.
			_shouldReposition = false;
            grid.Reposition();
		}
	}

	public void AddItem(GameObject item)
    {
        item.transform.parent = grid.transform;
                
        Vector3 pos = item.transform.localPosition;
        // Zeroes local depth so every item sits in the grid's plane.
        item.transform.localPosition = new Vector3(pos.x, pos.y, 0);
		item.transform.localScale = new Vector3(1, 1, 1); 
		                
        UpdateItemsPositionsInGrid();
    }
		
	public void UpdateCellSize()
	{	
		cellWidth  = GalleryItem.itemWidth  + UI_PADDING;
		cellHeight = GalleryItem.itemHeight + UI_PADDING;
		
		// Skips the layout work when the cell size is unchanged since the last call.
		if(cellWidth == grid.cellWidth && cellHeight == grid.cellHeight)
		{
			return;
		}
		
		grid.cellWidth  = cellWidth;
		grid.cellHeight = cellHeight;
		
		// Columns are screen width in UI units divided by cell width, floored, with a minimum of
		// 3. For example, 1600 × 1.0 / 275 = 5.8 gives 5, and 1080 / 275 = 3.9 gives 3.
		int tempMaxPerLine = Mathf.FloorToInt(Screen.width * UIRoot.GetPixelSizeAdjustment(CategoryController.instance.gameObject) / grid.cellWidth);
        if (tempMaxPerLine == 0) tempMaxPerLine = 1;
		maxPerLine = tempMaxPerLine > 3 ? tempMaxPerLine : 3;
		
		grid.maxPerLine = maxPerLine;
				
		grid.repositionNow = true;
		
		label.transform.localPosition = new Vector3(-0.5f * GalleryItem.imageWidth, 0.5f * GalleryItem.imageHeight + 10, 0);
		grid.transform.localPosition = new Vector3(0, 0, 0);
	}
	
	public float height 
	{
		get 
		{
			// Rows are rounded up: 7 items at 3 per line give 2 full rows plus 1, so 3 rows. The
			// result then adds twice the title font size scaled by scaleAuto.
			int itemLines = grid.transform.childCount / maxPerLine;
			if (grid.transform.childCount % maxPerLine > 0)
            {
                itemLines++;
            }
			return itemLines * cellHeight + titleFontSize * 2 * ScaleController.scaleAuto;
		}
	}
		
	public static CategoryItem Create(string id_)
	{
		GameObject obj = new GameObject();
        obj.layer = Zaltabex.Lists.Layers.GUI;
		obj.AddComponent<CategoryItem>();
		CategoryItem component = obj.GetComponent<CategoryItem>();
        component._id = id_;
		obj.name = component.categoryName;
		
		// The cell size is set at creation, so a new section is laid out before any item arrives.
		component.UpdateCellSize();
		
		return component;
	}
}
