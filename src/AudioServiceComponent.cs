/*
 * Plays the game's sounds on AudioSources of its own GameObject, which outlives scene changes:
 * effects as one-shots on a shared source, one background track on a looping source, and loops by
 * id, each on its own looping source made on first use. Clips load from Resources under
 * Audio/<AudioId name> once and are kept; a missing clip plays nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class AudioServiceComponent : MonoBehaviour
{
  private const string RESOURCE_PATH_FORMAT = "Audio/{0}";

  private AudioSource _effectSource;
  private AudioSource _backgroundSource;
  private Dictionary<AudioId, AudioSource> _loopSources = new Dictionary<AudioId, AudioSource>();
  private Dictionary<AudioId, AudioClip> _clips = new Dictionary<AudioId, AudioClip>();

  private void Awake()
  {
    DontDestroyOnLoad(gameObject);
    _effectSource = gameObject.AddComponent<AudioSource>();
    _backgroundSource = gameObject.AddComponent<AudioSource>();
    _backgroundSource.loop = true;
  }

  public void Play(AudioId id)
  {
    Play(GetClip(id), 1f);
  }

  public void Play(AudioClip clip, float volume)
  {
    if (clip != null)
    {
      _effectSource.PlayOneShot(clip, volume);
    }
  }

  /// <summary>
  /// Replaces the background track and starts it from the beginning.
  /// </summary>
  public void SetBackground(AudioId id)
  {
    _backgroundSource.Stop();
    _backgroundSource.clip = GetClip(id);
    if (_backgroundSource.clip != null)
    {
      _backgroundSource.Play();
    }
  }

  public void StopBackground()
  {
    _backgroundSource.Stop();
  }

  /// <summary>
  /// Starts the loop of this id from the beginning; other loops keep playing.
  /// </summary>
  public void PlayLoop(AudioId id)
  {
    AudioSource source;
    if (!_loopSources.TryGetValue(id, out source))
    {
      source = gameObject.AddComponent<AudioSource>();
      source.loop = true;
      source.clip = GetClip(id);
      _loopSources[id] = source;
    }
    if (source.clip != null)
    {
      source.Play();
    }
  }

  public void StopLoop(AudioId id)
  {
    AudioSource source;
    if (_loopSources.TryGetValue(id, out source))
    {
      source.Stop();
    }
  }

  public void StopAllLoops()
  {
    foreach (AudioSource source in _loopSources.Values)
    {
      source.Stop();
    }
  }

  private AudioClip GetClip(AudioId id)
  {
    AudioClip clip;
    if (!_clips.TryGetValue(id, out clip))
    {
      clip = Resources.Load(string.Format(RESOURCE_PATH_FORMAT, id), typeof(AudioClip)) as AudioClip;
      _clips[id] = clip;
    }
    return clip;
  }
}
