/*
 * Exposes the item's label text as ItemName for reading and setting.
 */
using UnityEngine;

public class VideoPlayerMoveItem : MonoBehaviour 
{
	public UILabel ItemNameLabel;
		
	public string ItemName
	{
		get
		{
			return ItemNameLabel.text;
		}
		set
		{
			ItemNameLabel.text = value;
		}
	}
}
