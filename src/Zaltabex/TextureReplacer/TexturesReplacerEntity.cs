/*
 * Holds one record of the texture list as a comma-separated line: timestamp, texture ID, image
 * URL, click link and an optional cache file name. FromString returns null for any line that fails
 * to parse. ToString always writes all five fields, so a saved list reads back. A cache name is
 * either copied from another record or generated from a new GUID plus the URL's extension.
 */
using System;

namespace Zaltabex.TextureReplacer
{
    public class TexturesReplacerEntity
    {
        public int serverTimeStamp;
        public TextureReplacerID textureID;
        public string textureURL;
        public string clickLink;
        public string cacheName;
        public static TexturesReplacerEntity FromString(string text)
        {
            TexturesReplacerEntity me = new TexturesReplacerEntity();
            return me.FromStringSuccess(text) ? me : null;
        }

        private bool FromStringSuccess(string text)
        {
            if (String.IsNullOrEmpty(text)) return false;
            // A URL or link containing a comma produces extra parts, and the length check below
            // then rejects the line.
            string[] parts = text.Split(new char[] { ',' }, StringSplitOptions.None);

            // Four parts is a record without a cache name, and five parts is a record saved with
            // one.
            if (parts.Length != 4 && parts.Length != 5) return false;
            if (!int.TryParse(parts[0], out serverTimeStamp)) return false;
            try
            {
                // The ID name is matched ignoring case. An unknown name throws, and the exception
                // is caught and reported as failure.
                textureID = (TextureReplacerID)Enum.Parse(typeof(TextureReplacerID), parts[1], true);
            }
            catch (Exception)
            {
                return false;
            }
            textureURL = parts[2];
            clickLink = parts[3];
            if (parts.Length == 5) cacheName = parts[4];
            return true;
        }

        internal void TakeCacheNameFrom(TexturesReplacerEntity entityWithCacheName)
        {
            cacheName = entityWithCacheName.cacheName;
        }

        internal void GenerateCacheName()
        {
            // the extension of the last path segment, without a query or fragment
            string imageExtension = System.IO.Path.GetExtension(textureURL.Split('?', '#')[0]);
            // For a textureURL of "img/a.png?v=2" the query is cut off, the extension is ".png",
            // and the name becomes a GUID followed by ".png".
            cacheName = string.Format("{0}{1}", Guid.NewGuid(), imageExtension);

        }

        public override string ToString()
        {
            // A null cacheName prints as empty, so the line still has five parts and reads back
            // with an empty cache name.
            return string.Format("{0},{1},{2},{3},{4}", serverTimeStamp, textureID, textureURL, clickLink, cacheName);
        }
    }
}
