/*
 * Counts time while active and, after lifetime, hides the droplet and returns it to its pool.
 */
using DorteTro.Shared.Pool;
using UnityEngine;

public class WaterParticle : MonoBehaviour
{
    public float lifetime = 1f;
    private float _currentLifetime;
    public PrefabInstancePool pool;

    private void Update()
    {
        _currentLifetime += Time.deltaTime;

        if (_currentLifetime >= lifetime)
        {
            // Reset before returning so a reused instance starts counting from zero.
            _currentLifetime = 0;
            gameObject.SetActive(false);
            pool.Return(gameObject);
        }
    }
}
