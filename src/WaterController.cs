/*
 * Emits pooled droplets from the spawn point at emissionRate per second, one at Start and then one
 * per interval, each tweened toward the follower's position and timed to expire after duration.
 */
using DG.Tweening;
using DorteTro.Shared.Pool;
using UnityEngine;

public class WaterController : MonoBehaviour
{
    public float emissionRate;
    public float duration;

    public TouchFollower targetFollower;
        
    public GameObject spawnPoint;
    public GameObject prefab;
    public PrefabInstancePool pool;
        
    private float _currentDelay;

    private void Start()
    {
        SpawnParticle();
    }

    private void Update()
    {
        _currentDelay += Time.deltaTime;

        // With emissionRate 20 the interval is 0.05 s; resetting to zero drops any excess, so at
        // most one droplet spawns per frame.
        if (_currentDelay > 1f / emissionRate)
        {
            SpawnParticle();
            _currentDelay = 0;
        }
    }

    private void SpawnParticle()
    {
        GameObject particle = pool.Get();
        particle.GetComponent<WaterParticle>().pool = pool;
        particle.GetComponent<WaterParticle>().lifetime = duration;
        particle.transform.SetParent(spawnPoint.transform);
        particle.transform.localPosition = Vector3.zero;
        particle.transform.localScale = Vector3.one;
        
        Debug.Log("point: " + targetFollower.position.x);
        
        // The target is read once at spawn; differing X and Y easings bend the path into an arc.
        particle.transform.DOMoveX(targetFollower.position.x, duration).SetEase(Ease.InCubic);
        particle.transform.DOMoveY(targetFollower.position.y, duration).SetEase(Ease.InBack);
        particle.SetActive(true);
    }
}
