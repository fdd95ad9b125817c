/*
 * View exposing one action that erases all saved PlayerPrefs keys and values.
 */
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.mediation.impl;
using DG.Tweening;

public class DebugView : View 
{
    public DebugView()
    {
        
    }
    public void ClearPlayerPrefs()
    {
        PlayerPrefs.DeleteAll();
    }
}
