/*
 * Builds in Awake a quad spanning -1 to 1 in x and y. The top vertices take topColor and the
 * bottom ones bottomColor, so the interpolated vertex colors form a vertical gradient. The colors
 * are read only in Awake, so later changes show only after the mesh is rebuilt.
 */
using UnityEngine;

namespace Zaltabex.UI
{
    [ExecuteInEditMode]
    [RequireComponent(typeof (MeshFilter), typeof (MeshRenderer))]
    public class GradientBackground : MonoBehaviour
    {
        public Color topColor = Color.blue;
        public Color bottomColor = Color.white;

        MeshFilter meshFilter;

        void Awake()
        {
            meshFilter = GetComponent<MeshFilter>();
            // Both triangles, 0-1-2 and 1-3-2, wind clockwise as seen from negative z, which Unity
            // draws as the front face.
            meshFilter.mesh = new Mesh()
            {
                vertices = new[]
                {
                    new Vector3(-1f, 1f), new Vector3(1f, 1f),
                    new Vector3(-1f, -1f), new Vector3(1f, -1f)
                },
                uv = new[]
                {
                    new Vector2(0f, 1f), new Vector2(1f, 1f),
                    new Vector2(0f, 0f), new Vector2(1f, 0f)
                },
                colors = new[]
                {
                    topColor, topColor, bottomColor, bottomColor
                },

                triangles = new[] {0, 1, 2, 1, 3, 2}
            };
        }
    }
}
