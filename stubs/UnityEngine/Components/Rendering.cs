/* Stand-in for the Unity engine (UnityEngine): plain rendering holders (Renderer, SpriteRenderer, Sprite, TrailRenderer,
   MeshRenderer, MeshFilter, Mesh, Material) and Gizmos (draws nothing). */
namespace UnityEngine
{
    public class Renderer : Component
    {
        public Material[] sharedMaterials { get; set; } = new Material[0];
        public string sortingLayerName { get; set; } = "Default";
        public int sortingOrder { get; set; }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class TrailRenderer : Renderer { }

    public class MeshRenderer : Renderer { }

    public class MeshFilter : Component
    {
        public Mesh mesh { get; set; }
    }

    public class Sprite : Object
    {
        public Bounds bounds { get; set; }
    }

    public class Material : Object { }

    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public int[] triangles { get; set; } = new int[0];
        public Color[] colors { get; set; } = new Color[0];
        public int vertexCount => vertices.Length;
        /// <summary>
        /// Empty here, so nothing is computed; Unity derives the bounds and normals from the
        /// vertices and triangles.
        /// </summary>
        public void RecalculateBounds() { }
        public void RecalculateNormals() { }
    }

    public static class Gizmos
    {
        public static void DrawIcon(Vector3 center, string name, bool allowScaling = true) { }
    }
}
