/*
 * Plays a splash and a sound whenever an object carrying a TruckWheel component enters the puddle,
 * either as a trigger or as a collision. Each splash is a pooled instance placed at the puddle's
 * origin and returned to the pool 1.5 seconds later. Instances still showing are tracked, so
 * disabling the puddle can return them early.
 */
using System.Collections;
using System.Collections.Generic;
using DorteTro.Shared.Pool;
using UnityEngine;

[RequireComponent(typeof(BoxCollider2D))]
public class MissionPuddleController : MonoBehaviour
{
    public PrefabInstancePool pool;
    public AudioId sound = AudioId.TruckPuddleWet;

    private readonly List<GameObject> _splashes = new List<GameObject>();

    /// <summary>
    /// Coroutines are stopped first so that a pending ShowSplash cannot return an instance a second
    /// time after this loop has already returned it.
    /// </summary>
    private void OnDisable()
    {
        StopAllCoroutines();
        foreach (GameObject instance in _splashes)
            pool.Return(instance);
        _splashes.Clear();
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        var wheel = other.GetComponent<TruckWheel>();
        if (wheel != null)
            OnCollision(wheel);
    }

    private void OnCollisionEnter2D(Collision2D col)
    {
        var wheel = col.gameObject.GetComponent<TruckWheel>();
        if (wheel != null)
            OnCollision(wheel);
    }

    private void OnCollision(TruckWheel wheel)
    {
        Debug.Log("[MissionPuddleController::OnCollision] Triggering puddle");
        StartCoroutine(ShowSplash());
        Singleton.Get<AudioService>().PlayEffect(sound);
    }

    private IEnumerator ShowSplash()
    {
        GameObject instance = pool.Get();
        instance.transform.SetParent(transform);
        instance.transform.localScale = Vector3.one;
        instance.transform.localPosition = Vector3.zero;
        instance.SetActive(true);
        _splashes.Add(instance);

        yield return new WaitForSeconds(1.5f);

        _splashes.Remove(instance);
        instance.SetActive(false);
        pool.Return(instance);
    }
}
