/*
 * Checks Escape each frame and, after a press, skips checks until accumulated frame time reaches
 * lockDuration.
 */
using System;
using UnityEngine;

public class BackButtonServiceComponent : MonoBehaviour
{
  public float lockDuration = 0.5f;

  /// <summary>
  /// Starts above lockDuration, so the first press isn't locked out.
  /// </summary>
  private float _currentLockDelay = 1f;

  public event Action onBackButtonPressed = delegate { };

  private void Update()
  {
    if (_currentLockDelay + Time.deltaTime < lockDuration)
    {
      _currentLockDelay += Time.deltaTime;
      return;
    }

    if (Input.GetKeyDown(KeyCode.Escape))
    {
      Debug.Log("[BackButtonServiceComponent] Back button pressed");
      onBackButtonPressed();
      _currentLockDelay = 0f;
    }
  }
}
