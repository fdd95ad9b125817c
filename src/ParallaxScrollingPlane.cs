/*
 * Moves a layer horizontally by followFactor times the root's x movement since Init, measured from
 * the layer's own starting x. For example, start 10, root moved 4 and factor 0.5 give 12.
 */
using UnityEngine;

public class ParallaxScrollingPlane : MonoBehaviour
{
    public float followFactor;

    private float _xStart;

    private float _x0;

    private void Awake()
    {
        this._xStart = base.transform.position.x;
    }

    public void Init(float x)
    {
        this._x0 = x;
    }

    public void OnPositionUpdated(float x)
    {
        Vector3 position = base.transform.position;
        position.x = this._xStart + (x - this._x0) * this.followFactor;
        base.transform.position = position;
    }
}
