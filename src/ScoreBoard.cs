/*
 * Fills labels with uppercased lines of a score table, first from the copy cached in PlayerPrefs,
 * then from a download that refreshes that cache.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ScoreBoard : MonoBehaviour
{
	public List<UILabel> labels;
	
#region constants
	
	const string baseUrl = "http://scores.example/";

#endregion

	
	void Start()
	{
		foreach(var item in labels)
		{
			item.text = string.Empty;
		}
		
		if (PlayerPrefs.HasKey("table") )
		{
			Debug.Log("Table str :\n" + PlayerPrefs.GetString("table"));
			ShowInfo(PlayerPrefs.GetString("table").Split('\n'));
		}
		
		StartCoroutine(GetTextFromServer());
	}
	
	
	IEnumerator GetTextFromServer() 
	{
		var fileName = "scoreboard.txt";
		var url = baseUrl + fileName;
		Debug.Log ( url );
		var www = new WWW(url);
		yield return www;
		
		// Only a successful non-empty response replaces the cache, so a failed download leaves the
		// cached table shown.
		if ( string.IsNullOrEmpty(www.error) && !string.IsNullOrEmpty(www.text) )
		{
			PlayerPrefs.SetString ("table", www.text );
			ShowInfo(www.text.Split('\n'));
		}
	}
	
	
	public void ShowInfo( string[] strings )
	{
		int index = 0;
		foreach(var item in strings)
		{
			// Lines beyond the label count are dropped.
			if (index >= labels.Count)
				break;
			labels[index].text=item.ToUpper ();
			index++;
		}
	}
}
