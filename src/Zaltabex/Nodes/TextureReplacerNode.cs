/*
 * Swaps textures on scene placeholders for images described by a text list of records. A single
 * coroutine, started by Replace, does the work and yields between steps so it spreads over frames.
 * It downloads the list from a URL and matches it against a copy saved in persistent storage. It
 * gives each record a cache file name, reusing names where possible, and deletes cached images
 * that no record uses any more. It then loads each placeholder's image from the cache, or
 * downloads and caches it, and applies it. After a successful download the new list replaces the
 * saved one, and JobFinished turns true when the run ends.
 */
using Zaltabex.TextureReplacer;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

using UnityEngine;

using UnityExtensions.NodeSystem;

namespace Zaltabex.Nodes
{

    public class TextureReplacerNode : NodeBase
    {
        /// <summary>
        /// The saved list sits at Application.persistentDataPath joined with this name, and cached
        /// image files sit beside it under their cacheName.
        /// </summary>
        const string LocalFileNameToStoreTexturesList = "TexturesList.lst";
        string textureListURL;
        bool jobFinished = false;
        public TextureReplacerNode()
        {

        }
        internal void Initialize(string textureListURL)
        {
            this.textureListURL = textureListURL;
            Replace();
            // StartCoroutine runs the coroutine only up to its first yield, which comes before any
            // work. Clearing the flag after the start therefore cannot overwrite the result of a
            // finished run.
            jobFinished = false;
        }

        internal bool JobFinished
        {
            get { return jobFinished; }
        }
       
        #region TextureReplacing
        protected override void OnDebugGUI()
        {
        }

        protected override void OnFinalGUIStart()
        {
        }

        protected override void OnFinalGUIFinish()
        {
        }

        internal void Replace()
        {
            StartCoroutine(StartTextureReplacer());
        }

        IEnumerator StartTextureReplacer()
        {
            yield return null;
            bool newListFromWebLoadedOK = false;
            List<TexturesReplacerEntity> parsedTexturesDataFromServer = new List<TexturesReplacerEntity>();
            // A null or empty URL skips the download, so newListFromWebLoadedOK stays false and
            // only local records are used below.
            if (!string.IsNullOrEmpty(textureListURL))
            {
                WWW www = new WWW(textureListURL);
                yield return www;
                if (string.IsNullOrEmpty(www.error))
                {
                    parsedTexturesDataFromServer = ParseTexturesData(www.bytes);
                    newListFromWebLoadedOK = true;
                }
                www.Dispose();
            }
            yield return null;
            string localFilePathToStoreTexturesList = Application.persistentDataPath + "/" + LocalFileNameToStoreTexturesList;
            {
                List<TexturesReplacerEntity> parsedTexturesDataFromLocal;
                if (File.Exists(localFilePathToStoreTexturesList))
                {
                    byte[] textureDataSet = File.ReadAllBytes(localFilePathToStoreTexturesList);
                    parsedTexturesDataFromLocal =  ParseTexturesData(textureDataSet);
                }
                else
                {
                    parsedTexturesDataFromLocal = new List<TexturesReplacerEntity>();
                }

                yield return null;
                if (newListFromWebLoadedOK)
                {
                    foreach(var serverEnt in parsedTexturesDataFromServer)
                    {
                        // A local record with the same URL, the same timestamp and a cache name
                        // means the image already on disk is current. The server record then
                        // points at that file instead of causing a new download.
                        var localEntWithSameURLandDT = parsedTexturesDataFromLocal.Find(x=>(x.textureURL==serverEnt.textureURL && x.serverTimeStamp==serverEnt.serverTimeStamp && !string.IsNullOrEmpty(x.cacheName)));
                        if (localEntWithSameURLandDT != null)
                        {
                            serverEnt.TakeCacheNameFrom(localEntWithSameURLandDT);
                        }
                        else
                        {
                            serverEnt.GenerateCacheName();
                            // Copies the new name to every other server record with the same URL
                            // and timestamp so they share one file. With two such records A and B:
                            // A generates g1 and B gets it, then B generates g2 and A gets it, so
                            // both end on g2.
                            parsedTexturesDataFromServer.FindAll(x => (x.serverTimeStamp == serverEnt.serverTimeStamp && x.textureURL == serverEnt.textureURL && x!=serverEnt)).ForEach(x => x.TakeCacheNameFrom(serverEnt));
                        }
                    }
                    yield return null;
                    List<string> expiredImagesList = new List<string>();
                    foreach (var localTexEnt in parsedTexturesDataFromLocal)
                    {
                        // Each cache name from the local list that no server record still uses is
                        // collected once, and its file is deleted below.
                        if (!expiredImagesList.Contains(localTexEnt.cacheName) && !parsedTexturesDataFromServer.Exists(x => x.cacheName == localTexEnt.cacheName))
                        {
                            expiredImagesList.Add(localTexEnt.cacheName);
                        }
                    }
                    yield return null;
                    foreach (var expiredFile in expiredImagesList)
                    {
                        if (File.Exists(Application.persistentDataPath + "/" + expiredFile))
                        {
                            File.Delete(Application.persistentDataPath + "/" + expiredFile);
                            yield return null;
                        }
                    }
                }
                else
                {
                    // Without a server list, no files are deleted and the saved list is not
                    // rewritten.
                    parsedTexturesDataFromServer = parsedTexturesDataFromLocal;//using only local records
                }
            }
            yield return null;

            // FindObjectsOfType returns only active objects, so inactive placeholders are left
            // untouched.
            Zaltabex.TextureReplacer.TextureReplacer[] placeHolders = (Zaltabex.TextureReplacer.TextureReplacer[])FindObjectsOfType(typeof(Zaltabex.TextureReplacer.TextureReplacer));
            yield return null;
            // The dictionary is keyed by cache name, so an image shared by several placeholders is
            // read and decoded only once.
            Dictionary<string, Texture2D> unpackedTextures = new Dictionary<string, Texture2D>();
            foreach (var placeHolder in placeHolders)
            {
                // The first record with the placeholder's ID is used. A placeholder with no
                // matching record keeps its current texture.
                TexturesReplacerEntity textureForReplace = parsedTexturesDataFromServer.Find(x => x.textureID == placeHolder.textureID);
                if (textureForReplace != null)
                {
                    string pathToTextureInCache = Application.persistentDataPath + "/" + textureForReplace.cacheName;
                    if (!unpackedTextures.ContainsKey(textureForReplace.cacheName))
                    {
                        byte[] fileBody;
                        // A file already in the cache is read from disk. Otherwise the image is
                        // downloaded and written to the cache under its cacheName.
                        if (File.Exists(pathToTextureInCache))
                        {
                            fileBody = File.ReadAllBytes(pathToTextureInCache);
                            yield return null;
                        }
                        else
                        {
                            WWW www = new WWW(textureForReplace.textureURL);
                            yield return www;
                            if (string.IsNullOrEmpty(www.error) && www.bytes.Length > 0)
                            {
                                fileBody = www.bytes;
                                File.WriteAllBytes(pathToTextureInCache, fileBody);
                                yield return null;
                            }
                            else
                            {
                                // A failed or empty download stores nothing, so this placeholder
                                // keeps its texture and a later placeholder with the same cache
                                // name tries the download again.
                                fileBody = new byte[0];
                            }
                            www.Dispose();
                        }

                        if (fileBody.Length > 0)
                        {
                            // LoadImage resizes this 1x1 texture to the size of the decoded image.
                            Texture2D tex = new Texture2D(1, 1);
                            tex.LoadImage(fileBody);
                            unpackedTextures.Add(textureForReplace.cacheName, tex);
                            yield return null;
                        }
                    }
                    if (unpackedTextures.ContainsKey(textureForReplace.cacheName))
                    {
                        // An empty click link gives a plain swap. Otherwise the placeholder also
                        // gets a link component holding the URL.
                        if (string.IsNullOrEmpty(textureForReplace.clickLink))
                        {
                            placeHolder.ReplaceTexture(unpackedTextures[textureForReplace.cacheName]);
                        }
                        else
                        {
                            placeHolder.ReplaceTexture(unpackedTextures[textureForReplace.cacheName], textureForReplace.clickLink);
                        }
                        // Removes only the TextureReplacer component, so the object keeps its new
                        // texture and any link that was added.
                        Destroy(placeHolder);


                    }
                    yield return null;
                }
                   
            }
            yield return null;
            // The list is saved only after a successful download. Each record now carries its
            // cache name as a fifth field, so the next run can reuse the cached files.
            if(newListFromWebLoadedOK)
            {
                if (File.Exists(localFilePathToStoreTexturesList))
                    File.Delete(localFilePathToStoreTexturesList);
                byte[] rawDataOfNewServerList = SerializeTexturesData(parsedTexturesDataFromServer);
                
                File.WriteAllBytes(localFilePathToStoreTexturesList, rawDataOfNewServerList);
                yield return null;
            }
            jobFinished = true;
        }

        /// <summary>
        /// Splitting on both '\n' and '\r' with empty entries dropped accepts LF and CRLF line
        /// endings and skips blank lines. Lines that cannot be parsed are logged and left out.
        /// </summary>
        List<TexturesReplacerEntity> ParseTexturesData(byte[] rawData)
        {
            string rawString = Encoding.UTF8.GetString(rawData);
            string[] lines = rawString.Split(new char[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);
            List<TexturesReplacerEntity> parsedEntities = new List<TexturesReplacerEntity>();
            for (ushort i = 0; i < lines.Length; i++)
            {
                TexturesReplacerEntity parsedEnt = TexturesReplacerEntity.FromString(lines[i]);
                if (parsedEnt != null)
                {
                    parsedEntities.Add(parsedEnt);
                }
                else
                {
                    Debug.LogWarning(string.Format("record [{0}] can't be parsed, skipping it...", lines[i]));
                }
            }
            return parsedEntities;
        }
        byte[] SerializeTexturesData(List<TexturesReplacerEntity> data)
        {
            string savingString = string.Empty;
            // Writes one record per line, each ending in a newline, which is the layout
            // ParseTexturesData reads back.
            data.ForEach(x => savingString += x.ToString() + "\n");
            return Encoding.UTF8.GetBytes(savingString);
        }
        #endregion
    }
}
