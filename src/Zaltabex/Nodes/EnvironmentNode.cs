/*
 * Loads a named environment scene additively, then finds its static geometry root and its tagged
 * placeholders for actors and the camera. Initialize clears the current lightmaps and starts the
 * load, and Start launches a coroutine that waits a frame before searching for the root by tag.
 * Placeholder lookups search the scene again on every call. Destroying the node also destroys the
 * root that was found, which takes the loaded geometry with it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityExtensions.NodeSystem;
using Zaltabex.Lists;

namespace Zaltabex.Nodes
{
    /// <summary>
    /// loads the environment scene and finds placeholders on it
    /// </summary>
    public class EnvironmentNode : NodeBase
    {
        private string sceneNameLoaded;
        private Transform staticGeometrySingleRoot; // mandatory (actors stay on it and shut himself as well when they are off)

        public EnvironmentNode() { }

        internal void Initialize(string sceneNameToLoad)
        {
            sceneNameLoaded = sceneNameToLoad;
            LightmapSettings.lightmaps = new LightmapData[0];
            Application.LoadLevelAdditive(sceneNameToLoad);
        }

        protected override void Start()
        {
            base.Start();
            StartCoroutine(FindRoot());
        }

        private System.Collections.IEnumerator FindRoot()
        {
            // Waits one frame so objects from the additive load requested in Initialize are in the
            // scene before the tag search.
            yield return null;

            // will be only one root object, ugly structure : /(-_-)\ 
            GameObject[] geometryRoots = GameObject.FindGameObjectsWithTag(Tags.StaticGeometrySingleRoot.ToString());

            // With no root the field stays null and OnDestroy skips destruction; with several
            // roots, only the first one returned is kept.
            if (geometryRoots.Length == 0)
            {
                Debug.LogError("root for scene '" + sceneNameLoaded + "' not found");
                staticGeometrySingleRoot = null;
                yield break;
            }
            
            if (geometryRoots.Length > 1)
            {
                Debug.LogWarning("found more than one root for scene " + sceneNameLoaded);
            }

            staticGeometrySingleRoot = geometryRoots[0].transform;
        }

        internal Transform GetPlaceholderForActor(string disciplineTag)
        {
            return GetTransformByTag(disciplineTag);
        }

        internal Transform GetCameraFocusPoint()
        {
            return GetTransformByTag(Tags.CameraAIM.ToString());
        }

        private Transform GetTransformByTag(string tag)
        {
            GameObject[] placeholders = GameObject.FindGameObjectsWithTag(tag);

            if (placeholders.Length == 0)
            {
                Debug.LogError("placeholder for " + tag + " not found on scene");
                // Falls back to this node's own transform instead of null, so callers get a usable
                // transform even when the tag is absent.
                return this.transform;
            }
            
            if (placeholders.Length > 1)
            {
                Debug.LogWarning("found more than one placeholder for " + tag);
            }

            return placeholders[0].transform;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // Unity's bool check is false both for an unset root and for one already destroyed, so
            // only a live root object is destroyed here.
            if (staticGeometrySingleRoot)
            {
                UnityEngine.Object.Destroy(staticGeometrySingleRoot.gameObject);
            }
        }

        protected override void OnDebugGUI()
        {
        }

        protected override void OnFinalGUIStart()
        {
        }

        protected override void OnFinalGUIFinish()
        {
        }

    }
}
