/*
 * Plays a two-second shocked reaction on the character, pausing its idle loop with a restart lock
 * and releasing that lock afterwards; the _busy flag ignores reactions while one is playing, which
 * keeps each lock paired with one release.
 */
using UnityEngine;
using Random = UnityEngine.Random;

// Makes the character react to items with a shocked animation.
[RequireComponent(typeof(BoxCollider2D))]
public class PrankGuyCharacterCollider : MonoBehaviour
{

    public CharacterSpineController spineController;
    public IdleCharacterController idleController;

    private bool _busy = false;

    public void ReactToItem() {
        if (_busy) {
            return;
        }
        _busy = true;

        idleController.StopIdleAnimation(true);
        spineController.SetState(CharacterSpineController.State.Shocked, CharacterSpineController.Direction.Left);

        Invoke("ContinueIdle", 2.0f);
    }

    private void ContinueIdle() {
        idleController.ResumeIdleAnimation();
        _busy = false;
    }
}
