/*
 * When clicked, opens the stored URL and logs the texture ID; TextureReplacer fills both fields
 * when it adds this component.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;

namespace Zaltabex.TextureReplacer
{	
	public class TextureReplacerLink : MonoBehaviour
	{
		public string url;
        public TextureReplacerID id;

	    void OnClick()
	    {
            Application.OpenURL(url);


            Dictionary <string, string> values = new Dictionary<string, string>();
            values["textureId"] = id.ToString();
            values["bannerUrl"] = url;

            Debug.Log("Flurry banner event! " + values["textureId"]);
        }
		
	}
}
