/*
 * On Awake, loads the "01_Init" scene in Single mode, replacing every open scene, unless a loaded
 * scene already has that name.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CheckFramework : MonoBehaviour
{
    private void Awake()
    {
        for (int i = 0; i < SceneManager.sceneCount; i++)
        {
            if (SceneManager.GetSceneAt(i).name == "01_Init")
            {
                return;
            }
        }

        SceneManager.LoadScene("01_Init", LoadSceneMode.Single);
    }
}
