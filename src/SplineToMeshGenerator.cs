/*
 * Turns a Bezier spline into a filled 2D strip. It samples the curve and pairs each sample with a
 * point below it at a base height. From those pairs it builds a quad-strip mesh with UVs and one
 * flat color. The curve samples alone become the EdgeCollider2D outline. After building, it
 * rebuilds every listed sub-generator.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(EdgeCollider2D))]
public class SplineToMeshGenerator : MonoBehaviour {
    public Color color;
    public int samples = 40;
    public float yBase = 15f;
    public bool yBaseIsOffset = false;
    public bool uvProportional;

    public BezierSpline spline;
    public SplineToMeshGenerator[] subMeshes;

    public Mesh mesh;

    public List<Vector3> points = new List<Vector3>();

    public void GenerateMesh() {
        this.points.Clear();

        var controlPoints = new List<Vector3>();

        // Takes indices 0, 3, 6 and so on, in this object's local space, so the extents below are
        // in the same space as the mesh.
        for (int i = 0; i < spline.controlPointCount; i += 3) {
            controlPoints.Add(transform.InverseTransformPoint(spline.GetControlPoint(i)));
        }

        // Sorting once by x and once by y yields both extents; at least one control point is
        // needed or the indexing throws.
        controlPoints.Sort((x, y) => x.x.CompareTo(y.x));
        var xBase = controlPoints[0].x;
        var xTop = controlPoints[controlPoints.Count - 1].x;

        controlPoints.Sort((x, y) => x.y.CompareTo(y.y));
        var yBottom = controlPoints[0].y;
        var yTop = controlPoints[controlPoints.Count - 1].y;

        var curvePoints = new List<Vector3>();
        for (int i = 0; i < samples; i++) {
            // r runs from 0 to 1 inclusive, for example with 40 samples i = 39 gives r = 1; with
            // one sample the division is 0/0 and r is NaN.
            float r = (float)i / (samples - 1);
            var splinePoint = transform.InverseTransformPoint(spline.GetPoint(r));
            float yPos = yBase;

            if (yBaseIsOffset) {
                // Offset mode places the base below the lowest anchor by the magnitude of yBase,
                // e.g. yBottom 2 and yBase 15 give y = -13; otherwise yBase is an absolute local
                // height.
                yPos = yBottom - Mathf.Abs(yBase);
            }

            Vector3 basePoint = new Vector3(splinePoint.x, yPos, 0);

            // Vertices interleave: even indices are base points and odd ones are curve points,
            // which the UV and triangle code rely on.
            this.points.Add(basePoint);
            this.points.Add(splinePoint);
            curvePoints.Add(splinePoint);
        }

        GetComponent<MeshFilter>().mesh = mesh = new Mesh();

        mesh.name = "ProceduralMesh";

        mesh.vertices = this.points.ToArray();

        Vector2[] uv = new Vector2[this.points.Count];

        for (int i = 0; i < uv.Length; i++) {
            var xProp = (this.points[i].x - xBase) / (xTop - xBase);
            // By default u spans 0 to 1 over the anchor x range and v is 0 at the base and 1 on
            // the curve; proportional mode uses raw local distances instead, so a texture repeats
            // rather than stretches.
            var yProp = i % 2 != 0 ? 1f : 0f ;
            if (uvProportional) {
                xProp = this.points[i].x - xBase;
                var usedY = yBaseIsOffset ? yBottom - Mathf.Abs(yBase) : yBase;
                yProp = this.points[i].y - usedY;
            }

            uv[i] = new Vector2(xProp, yProp);
        }

        mesh.uv = uv;

        // Two triangles per neighbouring pair of samples: 40 samples give 80 vertices and 80 / 2 *
        // 6 - 6 = 234 indices, which is 39 quads.
        var triangles = new int[this.points.Count / 2 * 6 - 6];

        for (int i = 0; i < triangles.Length; i+=6) {
            // v is the base vertex of this quad; (v, v+1, v+2) and (v+2, v+1, v+3) join this
            // sample's base and curve points to the next sample's with the same winding.
            var v = i / 6 * 2;
            triangles[i] = v;
            triangles[i+1] = v + 1;
            triangles[i+2] = v + 2;

            triangles[i+3] = v + 2;
            triangles[i+4] = v + 1;
            triangles[i+5] = v + 3;
        }

        mesh.triangles = triangles;
        mesh.RecalculateBounds();
        mesh.RecalculateNormals();

        var collider = GetComponent<EdgeCollider2D>();
        // Only the curve samples, flattened to 2D, form the collider, so physics follows the
        // mesh's top edge.
        collider.points = curvePoints.Select(arg => new Vector2(arg.x, arg.y)).ToArray();

        SetColor();
        // Width comes from the anchor extent, not the samples, and is applied only when a
        // SceneryElement is present.
        SetSceneryWidth(Mathf.Abs(xTop - xBase));
        // Sub-generators rebuild after this one; a chain that leads back here would recurse
        // without end.
        UpdateSubMeshes();
    }

    public void SetColor() {
        // Reads the current mesh's vertex count, so it runs after GenerateMesh has assigned a
        // mesh.
        Color[] colorArray = new Color[mesh.vertexCount];

        for(int i = 0; i < colorArray.Length; i++){
            colorArray[i] = color;
        }
        mesh.colors = colorArray;
    }

    private void SetSceneryWidth(float width) {
        var sceneryElement = GetComponent<SceneryElement>();
        if (sceneryElement != null) {
            sceneryElement.width = width;
        }
    }

    private void UpdateSubMeshes() {
        if (subMeshes != null) {
            foreach (var subMesh in subMeshes) {
                subMesh.GenerateMesh();
            }
        }
    }
}
