/*
 * Coordinates the cat mission's cast. It skins the lead, spawns one extra staff member per
 * remaining skin entry and puts the cat into scared idle. It then runs the stages in the order
 * they are called: StartMission, ContinueMission and RescueCat. Each stage hands off to the truck,
 * boss, lead, staff or cat controllers, and RescueCat ends with everyone celebrating.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using DorteTro.Shared.Extensions;
using UnityEngine;

public class CatMissionCharacterController : MonoBehaviour
{
    /// <summary>
    /// Seconds between HoppOffBoss and the boss, truck idle and staff run starting.
    /// </summary>
    private const float BOSS_HOPP_OFF_DURATION = 1.0f;
    
    public TruckMissionBossController boss;
    public CatMissionStaffController staffLead;
    public TruckController truck;
    public CatController cat;

    public GameObject staffPrefab;
    public GameObject staffRoot;
    
    private List<CatMissionStaffController> _staff = new List<CatMissionStaffController>();

    public void SetUpCharacters(List<CharacterSkinData> skinData, string catSkin)
    {
        // Staff from an earlier setup are hidden and their objects destroyed before
        // the list is cleared, so repeated setups start from an empty list.
        foreach (var controller in _staff)
        {
            controller.gameObject.SetActive(false);
            Destroy(controller.gameObject);
        }
        _staff.Clear();
        
        // Skin Lead
        for (var i = 0; i < skinData.Count; i++)
        {
            // Entry 0 always skins staffLead, and only entries from index 1 create new staff:
            // three entries give the lead plus two spawned staff.
            if (i == 0)
                staffLead.SetSkin(skinData[i]);
            else
            {
                var staff = Instantiate(staffPrefab);
                staff.transform.SetParent(staffRoot.transform);
                staff.transform.localScale = Vector3.one;
                staff.transform.localPosition = Vector3.zero;
                staff.SetActive(true);
                
                var controller = staff.GetComponentInChildren<CatMissionStaffController>();
                controller.SetSkin(skinData[i]);
                _staff.Add(controller);
            }
        }

        cat.SetSkin(catSkin);
        cat.SetIdleState(CatController.IdleState.Scared);
            
        if (skinData.Count > 0)
        {
            // Boss and truck receive only the uniform and region of the first entry; with an empty
            // list they keep their current skins.
            boss.SetSkin(new CharacterSkinData { uniform = skinData[0].uniform, region = skinData[0].region});
            truck.SetSkin(new CharacterSkinData { uniform = skinData[0].uniform, region = skinData[0].region});
        }
    }

    public void StartMission(CharacterMovementPosition boundLeft, CharacterMovementPosition boundRight, CharacterMovementPosition catPosition)
    {
        var sequence = DOTween.Sequence();

        // The boss move, truck idle and staff run start only after the hop-off interval has
        // elapsed.
        sequence
            .AppendCallback(() =>
            {
                truck.HoppOffBoss();
            })
            .AppendInterval(BOSS_HOPP_OFF_DURATION)
            .AppendCallback(() =>
            {
                boss.MoveToFinalPosition();
                truck.IdleWithDriver();
                StartCoroutine(RunStaffToTree(boundLeft, boundRight, catPosition));
            });

        sequence.Play();
    }

    private IEnumerator RunStaffToTree(CharacterMovementPosition boundLeft, CharacterMovementPosition boundRight, CharacterMovementPosition catPosition)
    {
        // Indices 0..n-1 are reordered by Shuffle and each is divided by n-1, so staff spread
        // evenly between the bounds in random order. With 3 staff the fractions are 0, 0.5 and 1;
        // a single staff gets 0.5, the midpoint, which also avoids dividing by zero.
        var randomNumbers = new List<float>();
        for (var i = 0; i < _staff.Count; i++)
        {
            randomNumbers.Add(i);
        }
        randomNumbers.Shuffle();

        for (var i = 0; i < _staff.Count; i++)
        {
            var staff = _staff[i];
            var fraction = _staff.Count > 1 ? randomNumbers[i] / (_staff.Count - 1f) : 0.5f;
            var endPosition = Vector3.Lerp(boundLeft.transform.position, boundRight.transform.position, fraction);

            staff.RunToTreeAndLure(endPosition, catPosition.transform.position);
            
            // Each staff member sets off 0.4 to 0.6 s after the previous one.
            yield return new WaitForSeconds(UnityEngine.Random.Range(0.4f, 0.6f));
        }
    }
    
    public void ContinueMission(Action onFinished)
    {
        staffLead.RunUpLadderAndLure(onFinished);
    }

    public void RescueCat(Action onFinished)
    {
        // Celebrate runs before the caller's callback, and both run after the cat's jump has
        // finished.
        cat.Rescue(() =>
        {
            Celebrate();
            onFinished.Invoke();
        });
    }

    private void Celebrate()
    {
        for (var i = 0; i < _staff.Count; i++)
        {
            _staff[i].StartCelebrating();
        }
        
        // The lead drops to plain Idle instead of joining the cheer loop.
        staffLead.Idle();
        boss.Celebrate();
    }
}
