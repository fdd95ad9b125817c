/*
 * Reveals a room once: the first touch plays the spine "out" animation and fades the background to
 * transparent linearly over one second, then invokes onRoomUnveiled. Later touches are ignored
 * because _state has left None.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;

public class RoomUnveilController : MonoBehaviour
{
    public enum State {
        None,
        Unveiling,
        Unveiled,
    }

    public UnityEvent onRoomUnveiled;

    public SpriteRenderer backgroundImage;

    public Spine.Unity.SkeletonAnimation spineAnimation;

    private State _state;

    public void OnTouch()
    {
        if (_state == State.None) {
            _state = State.Unveiling;
            StartCoroutine( Unveiling() );
        }
    }


	private IEnumerator Unveiling()
    {
        spineAnimation.state.SetAnimation( 0, "out", false );

        // Waiting on the tween delays both the Unveiled state and the event until the fade ends.
        yield return backgroundImage.DOFade( 0, 1 ).SetEase( DG.Tweening.Ease.Linear ).WaitForCompletion();

        _state = State.Unveiled;

        onRoomUnveiled.Invoke();
    }
}
