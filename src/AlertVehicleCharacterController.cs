/*
 * Default vehicle move does no movement and calls onFinished at once; shouldEnter is ignored.
 */
using System;
using UnityEngine;
using DG.Tweening;

public class AlertVehicleCharacterController : MonoBehaviour
{
    public virtual void MoveToVehicle(Action onFinished, bool shouldEnter=true)
    {
        onFinished();
    }
}
