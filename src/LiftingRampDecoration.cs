/*
 * Moves the object between a raised and a lowered local height on each touch. Each move is a
 * one-second DOTween tween, and a looping move sound plays until the tween completes. Once a fixed
 * number of moves is reached, it plays a break sound and tilts the object.
 */
using DG.Tweening;
using UnityEngine;

public class LiftingRampDecoration : MonoBehaviour
{
    public AudioId audioMove = AudioId.TruckLifting;
    public AudioId audioBreak = AudioId.Break;

    private const float TOP_POSITION = 0.8f;
    private const float BREAK_AMOUNT = 5;

    /// <summary>
    /// Starts as raised, so the first touch lowers the object to local Y 0.
    /// </summary>
    private bool isAtTopPosition = true;
    private int count = 0;

    public void OnTouch()
    {
        if (!isAtTopPosition)
        {
            Up();
        }
        else
        {
            Down();
        }

        // Flipped after the move has started, so the next touch goes the other way.
        isAtTopPosition = !isAtTopPosition;
    }

    private void Up()
    {
        Singleton.Get<AudioService>().PlayLoop(audioMove);
        transform.DOLocalMoveY(TOP_POSITION, 1).SetEase(Ease.OutSine)
            .OnComplete(() => {
                Singleton.Get<AudioService>().StopLoop(audioMove);
            });
        IsBroken();
    }
    
    private void Down()
    {
        Singleton.Get<AudioService>().PlayLoop(audioMove);
        transform.DOLocalMoveY(0, 1).SetEase(Ease.OutSine)
            .OnComplete(() => {
                Singleton.Get<AudioService>().StopLoop(audioMove);
            });
        IsBroken();
    }

    private void IsBroken()
    {
        count++;

        // The comparison is exact, so Break runs once, on the fifth move. Later moves push count
        // past 5 and never match again.
        if (count == BREAK_AMOUNT)
        {
            Break();
        }
    }

    private void Break()
    {
        Singleton.Get<AudioService>().PlayEffect(audioBreak);
        // Tilts the object 4 degrees around the local Z axis.
        transform. Rotate(Vector3.forward, 4);
    }
}
