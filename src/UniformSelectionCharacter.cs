/*
 * Shows one selectable character wearing a fixed uniform. Start applies the Spine skin, then keeps
 * queuing random idle animations. A touch reports the uniform through onTouched, and the selected
 * setter swaps the two decorations.
 */
using System;
using System.Collections;
using UnityEngine;
using Spine.Unity;

public class UniformSelectionCharacter : MonoBehaviour {

    public SkeletonGraphic spineController;
    public string baseSkinId;
    public CharacterUniformId uniform;
    public LocalizationRegionId region;
    public GameObject selectedDecoration;
    public GameObject deselectedDecoration;

    public event Action<CharacterUniformId> onTouched = delegate {};

    public bool selected { set {
            selectedDecoration.SetActive(value);
            deselectedDecoration.SetActive(!value);
        }
    }   

    public void Start()
    {
        SetSkin();
        StartCoroutine(IdleAnimation());
    }

    void SetSkin()
    {
        // Reinitialises the skeleton, then resets it to the setup pose and reapplies the animation
        // state so the new skin's attachments show at once.
        spineController.Initialize(true);
        var skeleton = spineController.Skeleton;
        var skinData = new CharacterSkinData {
            character = baseSkinId,
            uniform = uniform,
            region = region,
            helmet = CharacterHelmetId.Default
        };
        SpineSkineUtils.SetStaffSkin(skeleton, skinData);
        skeleton.SetToSetupPose();
        spineController.AnimationState.Apply(skeleton);
    }

    public void OnTouched()
    {
        onTouched(uniform);
    }

    IEnumerator IdleAnimation()
    {
        while (true) {
            // The integer range excludes 5, giving 0 to 4: 2 plays helmet-new, 1 plays idle, and
            // 0, 3 and 4 blink, so blink comes up three times in five.
            int random = UnityEngine.Random.Range (0, 5);
            float delay = UnityEngine.Random.Range (2f, 5f);

            switch (random) {
                case 2:
                    spineController.AnimationState.AddAnimation (0, "helmet-new", false, 0f);
                    break;
                case 1:
                    spineController.AnimationState.AddAnimation (0, "idle", false, 0f);
                    break;
                default:
                    spineController.AnimationState.AddAnimation (0, "blink", true, 0f);
                    break;
            }
            yield return new WaitForSeconds (delay);
        }
    }
}
