/*
 * Controls the water hose: its visibility, its particle spray and sound, and the events that tell
 * mission locations when water starts or stops. In follow mode, Update reads the touch follower's
 * position each frame. It gets speed and angle from the Interpolation2D grid and applies them to
 * the particle system. Mission locations also use TouchDistanceTo to find the fire nearest the
 * touch.
 */
using UnityEngine;

public class HoseController : MonoBehaviour {
  public float defaultSpeed;
  public float defaultAngle;
  public Interpolation2D interpolation;
  public TouchFollower follower;

  public ParticleSystem waterParticleSystem;
  public GameObject container;

  private bool _shouldFollow;

  /// <summary>
  /// Starting each event with an empty handler lets StartWater and StopWater invoke it even when
  /// nothing has subscribed.
  /// </summary>
  public event System.Action onWaterStarted = () => { };
  public event System.Action onWaterStopped = () => { };

  public float TouchDistanceTo(float x, float y) {
    return (new Vector2(x, y) - follower.position).magnitude;
  }

  public void StartWater() {
    StartWater(true);
  }

  public void StartDefaultWater() {
    // The default spray uses fixed settings, and following is off, so Update leaves them alone.
    SetParticleSystemParameters(defaultSpeed, defaultAngle);

    StartWater(false);
  }

  private void StartWater(bool shouldFollow) {
    Debug.Log("[HoseController::StartWater] Starting water");
    waterParticleSystem.Play();
    _shouldFollow = shouldFollow;

    onWaterStarted();

    Singleton.Get<AudioService>().PlayLoop(AudioId.WaterHoseSpraying);
  }

  public void StopWater() {
    Debug.Log("[HoseController::StopWater] Stopping water");
    waterParticleSystem.Stop();
    _shouldFollow = false;

    onWaterStopped();

    Singleton.Get<AudioService>().StopLoop(AudioId.WaterHoseSpraying);
  }

  public void SetActive(bool setActive) {
    container.SetActive(setActive);
  }

  private void Update() {
    // A follower at exactly (0, 0) is skipped, and the last spray settings stay.
    if (_shouldFollow && (follower.position.x != 0 || follower.position.y != 0)) {
      float speed = interpolation.GetValue(follower.position.x, follower.position.y, 0);
      // Index 0 of each corner's values holds the speed and index 1 the angle.
      float angle = interpolation.GetValue(follower.position.x, follower.position.y, 1);

      SetParticleSystemParameters(speed, angle);
    }
  }

  private void SetParticleSystemParameters(float speed, float angle) {
    // Setting startSpeed through the main module copy changes the particle system itself, as
    // Unity's module structs do.
    var main = waterParticleSystem.main;
    main.startSpeed = speed;

    Vector3 euler = waterParticleSystem.transform.eulerAngles;
    // Only the x rotation changes, which tilts the spray up or down and keeps the other axes.
    euler.x = angle;
    waterParticleSystem.transform.eulerAngles = euler;
  }
}
