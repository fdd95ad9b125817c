/*
 * Enables exactly one randomly chosen item from the array and disables all the others.
 */
using UnityEngine;

public class RandomItemDecoration : MonoBehaviour
{
    #region Inspector Variables
    
    public GameObject[] items;
    
    #endregion Inspector Variables
    
    #region Core Methods

    void Awake()
    {
        // Range(0, Length) yields 0 to Length-1. With an empty array the loop never runs.
        int index = Random.Range(0, items.Length);
        
        for (var i = 0; i < items.Length; i++)
        {
            items[i].SetActive(i == index);
        }
    }
    
    #endregion Core Methods
}
