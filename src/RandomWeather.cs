/*
 * Picks the weather once on Awake from a 0–99 roll: 0–19 gives rain only, 20–39 fog only, 40–59
 * both, and 60–99 clear. That makes each weather 20% likely and clear 40%.
 */
using UnityEngine;

public class RandomWeather : MonoBehaviour
{
    public GameObject rain;
    public GameObject fog;
    
    private void Awake()
    {
        ChooseWeather();
    }

    private void ChooseWeather()
    {
        rain.SetActive(false);
        fog.SetActive(false);
        
        int percentage = Random.Range(0, 100);

        if (percentage < 20)
        {
            rain.SetActive(true);
        }
        else if (percentage < 40)
        {
            fog.SetActive(true);
        }
        else if (percentage < 60)
        {
            rain.SetActive(true);
            fog.SetActive(true);
        }
    }
}
