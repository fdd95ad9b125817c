/*
 * Drives the truck crew through a fire mission. SetUpCharacters assigns skins, giving the first to
 * the ladder lead, boss and truck and spawning one staff object for each further skin.
 * StartMission plays a timed sequence: the truck drops the boss, then moves the ladder while staff
 * run into the house one by one. When the ladder finishes, the lead climbs to it and the hose is
 * shown. OnMissionFinished sends staff back out to random spots between the location's bounds. The
 * location must be set in fireMissionLocation first, which FireMissionLocation.Awake does.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using DorteTro.Shared.Extensions;
using UnityEngine;

public class FireMissionCharacterController : MonoBehaviour {
  private float BOSS_HOPP_OFF_DURATION;

  public TruckMissionBossController boss;
  public FireMissionStaffController staffLead;

  public TruckController truck;
  public HoseController hose;
  public GameObject staffPrefab;
  public GameObject staffRoot;

  private List<FireMissionStaffController> _staff = new List<FireMissionStaffController>();

  public FireMissionLocation fireMissionLocation;

  public void SetUpCharacters(List<CharacterSkinData> skinData) {
    foreach (FireMissionStaffController staff in _staff) {
      // Hiding first removes the object from view at once, because Destroy takes effect only at
      // the end of the frame.
      staff.gameObject.SetActive(false);
      GameObject.Destroy(staff.gameObject);
    }

    _staff.Clear();

    for (int i = 0; i < skinData.Count; i++) {
      if (i == 0) {
        staffLead.SetSkin(skinData[i]);
      }
      else {
        GameObject staffObj = GameObject.Instantiate(staffPrefab);
        staffObj.transform.SetParent(staffRoot.transform);
        // Scale one and local position zero place each spawned staff member at the root's origin;
        // their run paths start from their own truck positions.
        staffObj.transform.localScale = Vector3.one;
        staffObj.transform.localPosition = Vector3.zero;
        staffObj.SetActive(true);

        FireMissionStaffController staff = staffObj.GetComponentInChildren<FireMissionStaffController>();
        staff.SetSkin(skinData[i]);

        _staff.Add(staff);
      }
    }

    if (skinData.Count > 0) {
      boss.SetSkin(new CharacterSkinData() { uniform = skinData[0].uniform, region = skinData[0].region });
      truck.SetSkin(new CharacterSkinData() { uniform = skinData[0].uniform, region = skinData[0].region });
    }
  }

  public void StartMission() {
    Sequence seq = DOTween.Sequence();

    // The truck drops the boss, then after one second the ladder and staff moves start together.
    seq.AppendCallback(() => { truck.HoppOffBoss(); });

    seq.AppendInterval(1f);

    seq.AppendCallback(() => {
      boss.MoveToFinalPosition();
      truck.IdleWithDriver();
      truck.MoveLadder(OnLadderFinished);

      StartCoroutine(RunStaffToDoor(fireMissionLocation.doorPosition));
    });

    seq.Play();
  }

  private IEnumerator RunStaffToDoor(CharacterMovementPosition doorPosition) {
    foreach (FireMissionStaffController staff in _staff) {
      staff.HoppOffAndRunToHouse(doorPosition);
      // The half second between staff members keeps them from running as one stacked figure.
      yield return new WaitForSeconds(0.5f);
    }
  }

  private void OnLadderFinished() {
    truck.HoppOff();

    // The hose becomes usable only after the lead has reached the ladder basket.
    staffLead.HoppOffAndRunToLadder(() => { hose.SetActive(true); });
  }

  public void OnMissionFinished() {
    boss.Celebrate();

    StartCoroutine(
      ExitAndCelebrate(
        fireMissionLocation.doorPosition,
        fireMissionLocation.boundLeft,
        fireMissionLocation.boundRight)
    );
  }

  private IEnumerator ExitAndCelebrate(CharacterMovementPosition doorPosition,
                                       CharacterMovementPosition boundLeft,
                                       CharacterMovementPosition boundRight) {
    List<float> randomNumbers = new List<float>();
    for (int i = 0; i < _staff.Count; i++) {
      randomNumbers.Add(i);
    }

    randomNumbers.Shuffle();

    for (int i = 0; i < _staff.Count; i++) {
      FireMissionStaffController staff = _staff[i];
      // The shuffled indices 0 to n-1, divided by n-1, give each member a distinct evenly spaced
      // slot. With 3 staff the fractions are 0, 0.5 and 1 in random order; a single member goes to
      // the middle.
      float fraction = _staff.Count > 1 ? randomNumbers[i] / (_staff.Count - 1f) : 0.5f;
      Vector3 endPosition = Vector3.Lerp(boundLeft.transform.position, boundRight.transform.position, fraction);

      staff.LeaveHouseAndCelebrate(doorPosition, endPosition);
      yield return new WaitForSeconds(Random.Range(0.2f, 0.8f));
    }
  }
}
