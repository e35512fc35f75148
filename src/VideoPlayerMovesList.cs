/*
 * On enable, replaces the child items with one row per name in the current video's localized queue
 * string, split on '|'.
 */
using UnityEngine;


public class VideoPlayerMovesList : MonoBehaviour 
{
	public GameObject MoveItemFab;
	
	const int TestItemsCount = 10;
	
	public void OnEnable()
	{
		Debug.Log("ENABLE!");
		for(int i = 0; i < transform.childCount; i++)
		{
			// Destroy removes objects at the end of the frame, so child indices stay valid during
			// this loop.
			Object.Destroy(transform.GetChild(i).gameObject);
		}
		string queue = AndroidPlayerController.CurrentDO.queue;
		if(queue == null || queue == string.Empty) return;
		string[] names = Zaltabex.VideoPlayer.PlayerAPI.GetLocalization(queue).Split("|".ToCharArray());
		float nextLocation = 0;
		for(int i = 0; i < names.Length; i++)
		{
			VideoPlayerMoveItem item = Instantiate(MoveItemFab).GetComponent<VideoPlayerMoveItem>();
			item.transform.parent = transform;
			item.transform.localPosition = Vector3.down * nextLocation;
			item.transform.localScale = Vector3.one;
			// Rows stack downward, each offset by the previous row's collider height plus 10; for
			// example, heights of 40 give positions 0, 50 and 100.
			nextLocation += item.GetComponent<BoxCollider>().size.y + 10;
			item.ItemName = names[i];
		}
	}
}
