/*
 * Passes its own x to each plane: once in Awake as the reference, then every LateUpdate, after
 * Update movement has applied.
 */
using UnityEngine;

public class ParallaxScrollingRoot : MonoBehaviour
{
    public ParallaxScrollingPlane[] planes;

    private void Awake()
    {
        for (int i = 0; i < this.planes.Length; i++)
        {
            this.planes[i].Init(base.transform.position.x);
        }
    }

    private void LateUpdate()
    {
        for (int i = 0; i < this.planes.Length; i++)
        {
            this.planes[i].OnPositionUpdated(base.transform.position.x);
        }
    }
}
