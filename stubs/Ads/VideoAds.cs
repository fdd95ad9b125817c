/* Stand-in for the video-ad service (IVideoAdsService, MediatingVideoAdsService): an ad is always available and
   ShowAd reports it watched on the next frame. */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Each request waits with its frame until a TweenUpdate tick on a later frame calls it; the hooks
/// drop once none wait, and a reset discards waiting callbacks uncalled.
/// </summary>
public interface IVideoAdsService
{
    bool videoAdAvailable { get; }
    void ShowAd(Action onDone);
}

public class MediatingVideoAdsService : IVideoAdsService
{
    private readonly List<(int frame, Action onDone)> _showing = new List<(int frame, Action onDone)>();
    private bool _hooked;

    public bool videoAdAvailable => true;

    public void Setup()
    {
        Debug.Log("[MediatingVideoAdsService] Setup");
    }

    public void ShowAd(Action onDone)
    {
        Debug.Log("[MediatingVideoAdsService] ShowAd");
        if (!_hooked) { _hooked = true; EngineHost.TweenUpdate += Tick; EngineHost.Resetting += OnResetting; }
        _showing.Add((Time.frameCount, onDone));
    }

    private void Unhook() { _hooked = false; EngineHost.TweenUpdate -= Tick; EngineHost.Resetting -= OnResetting; }

    private void OnResetting() { _showing.Clear(); Unhook(); }

    private void Tick(float deltaTime)
    {
        for (int i = 0; i < _showing.Count;)
        {
            if (_showing[i].frame >= Time.frameCount) { i++; continue; }
            var onDone = _showing[i].onDone;
            _showing.RemoveAt(i);
            Debug.Log("[MediatingVideoAdsService] Ad watched");
            onDone?.Invoke();
        }
        if (_showing.Count == 0) Unhook();
    }
}
