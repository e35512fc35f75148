/*
 * Marks an object whose texture can be swapped at run time, with textureID as the key that the
 * replacer node matches against list records. ReplaceTexture picks by textureReplacerType between
 * an NGUI UITexture and one material slot of the Renderer. The overload that takes a URL also
 * attaches a TextureReplacerLink carrying that URL and the ID.
 */
using UnityEngine;
using System;

namespace Zaltabex.TextureReplacer
{
    public class TextureReplacer : MonoBehaviour
    {

        public TextureReplacerID textureID;
        public TextureReplacerType textureReplacerType;
        public UITexture uiTexture;
        public int materialIndex;

        [HideInInspector]
        public TextureReplacerLink link;


        void ReplaceUITexture(Texture2D newTexture)
        {
            // Falls back to a UITexture on the same object. If there is none, the method logs an
            // error and changes nothing.
            if (uiTexture == null)
            {
                uiTexture = GetComponent<UITexture>();
            }

            if (uiTexture == null)
            {
                Debug.LogError("Missing UITexture reference");
                return;
            }

            uiTexture.mainTexture = newTexture;
            // Sets alpha to full so the new texture is visible even if the widget was faded out.
            uiTexture.alpha = 1.0f;
        }


        void ReplaceMaterialTexture(Texture2D newTexture)
        {
            // Renderer.materials returns an array of the renderer's own material instances. The
            // array is assigned back at the end so the change takes effect, and a materialIndex
            // outside the array throws.
            Material[] _materials = GetComponent<Renderer>().materials;
            if (_materials[materialIndex] == null)
            {
                Debug.LogError("Missing Material reference");
            }
            else
            {
                _materials[materialIndex].mainTexture = newTexture;
            }
            GetComponent<Renderer>().materials = _materials;
        }

        public void ReplaceTexture(Texture2D newTexture)
        {
            switch (textureReplacerType)
            {
                case TextureReplacerType.UITexture:
                    ReplaceUITexture(newTexture);
                    break;
                case TextureReplacerType.MaterialTexture:
                    ReplaceMaterialTexture(newTexture);
                    break;
                default:
                    // Any type other than the two handled ones throws.
                    throw new ArgumentOutOfRangeException();
            }
        }

        public void ReplaceTexture(Texture2D newTexture,string clickURL)
        {
            ReplaceTexture(newTexture);
            // Each call adds another link component to the object.
            link = gameObject.AddComponent<TextureReplacerLink>();
            link.id = textureID;
            link.url = clickURL;
        }

    }
}
