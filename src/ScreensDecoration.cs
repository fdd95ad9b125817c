/*
 * Makes a screen flicker through random sprites in bursts. A coroutine alternates between an idle
 * period and an active period, each lasting a random time within its inspector range. While
 * active, Update swaps in a random sprite every frameDuration seconds. While idle, the last sprite
 * stays shown.
 */
using System.Collections;
using UnityEngine;

public class ScreensDecoration : MonoBehaviour
{
    public SpriteRenderer image;
    public float idleDurationMin;
    public float idleDurationMax;
    public float activityDurationMin;
    public float activityDurationMax;
    public float frameDuration;
    public Sprite[] sprites;

    private bool _active = false;
    
    private float _currentDuration = 0;

    void Start()
    {
        StartCoroutine(Animation());
    }

    IEnumerator Animation()
    {
        while (true)
        {
            _active = false;
            
            var idleDuration = Random.Range(idleDurationMin, idleDurationMax);
            
            yield return new WaitForSeconds(idleDuration);
            
            _active = true;

            // Starting the timer at frameDuration makes the first active Update pass the
            // threshold, so the screen changes at once.
            _currentDuration = frameDuration;
            
            var activityDuration = Random.Range(activityDurationMin, activityDurationMax);
            
            yield return new WaitForSeconds(activityDuration);
        }
    }
    
    // Update is called once per frame
    void Update()
    {
        if (!_active)
        {
            return;
        }

        _currentDuration += Time.deltaTime;
        // The swap happens once the timer exceeds frameDuration. The pick is random, so the same
        // sprite can repeat.
        if (_currentDuration > frameDuration)
        {
            int index = UnityEngine.Random.Range(0, sprites.Length);
            image.sprite = sprites[index];
            
            _currentDuration = 0;
        }
    }
}
