/*
 * Enables the finished-mission panel, starts the cheering loop and fades the background to 0.4
 * alpha over one second; OnContinue re-raises the press as onContinue for whatever subscribed.
 */
using System;
using DG.Tweening;
using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.UI;

public class FinishedMissionView : View
{
    public GameObject content;
    public Image backgroundImage;
    public event Action onContinue = () => { };

    public void Show()
    {
        content.SetActive(true);
        
        Singleton.Get<AudioService>().PlayLoop(AudioId.KidsCheer);
        backgroundImage.DOFade(0.4f, 1f);
    }

    public void OnContinue()
    {
        onContinue();
    }
}
