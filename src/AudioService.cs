/*
 * Gates effect, loop and music playback on two on/off flags and forwards allowed calls to one
 * AudioServiceComponent on a GameObject that Setup creates. Setup must run before the play methods
 * and StopLoop, which use the component without a null check. A second Setup call does nothing.
 */
using UnityEngine;

public class AudioService
{
  private bool _effectsActive;
  private bool _musicActive;
  private AudioServiceComponent _audioServiceComponent;

  public bool effectsActive
  {
    get
    {
      return _effectsActive;
    }
    set
    {
      _effectsActive = value;
      // This runs on every assignment, including switching effects on, so running loops always
      // stop and callers must restart them.
      StopAllLoops();
    }
  }

  public bool musicActive
  {
    get
    {
      return _musicActive;
    }
    set
    {
      _musicActive = value;
      // Like the effects setter, this stops the background track even when music is switched on.
      StopMusic();
    }
  }

  public void Setup()
  {
    if (_audioServiceComponent == null)
    {
      GameObject gameObject = new GameObject();
      gameObject.name = "Audio Service";
      _audioServiceComponent = gameObject.AddComponent<AudioServiceComponent>();
      _effectsActive = true;
      _musicActive = true;
    }
  }

  public void PlayEffect(AudioId id)
  {
    if (_effectsActive)
    {
      _audioServiceComponent.Play(id);
    }
  }

  public void PlayMusic(AudioId id)
  {
    if (_musicActive)
    {
      _audioServiceComponent.SetBackground(id);
    }
  }

  public void PlayLoop(AudioId id)
  {
    if (_effectsActive)
    {
      _audioServiceComponent.PlayLoop(id);
    }
  }

  public void StopLoop(AudioId id)
  {
    _audioServiceComponent.StopLoop(id);
  }

  public void StopAllLoops()
  {
    if (_audioServiceComponent != null)
    {
      _audioServiceComponent.StopAllLoops();
    }
  }

  public void PlayClip(AudioClip clip, float volume)
  {
    if (_effectsActive)
    {
      _audioServiceComponent.Play(clip, volume);
    }
  }

  public void StopMusic()
  {
    if (_audioServiceComponent != null)
    {
      _audioServiceComponent.StopBackground();
    }
  }
}
