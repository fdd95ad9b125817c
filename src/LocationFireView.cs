/*
 * Shows one fire whose flame scale and smoke rate shrink as its progress rises, and which
 * Extinguish hides.
 */
using UnityEngine;

public class LocationFireView : MonoBehaviour {
  public ParticleSystem smoke;
  public GameObject fire;

  public float progress { get; private set; }

  private Vector3 _fireInitialScale;

  private float _smokeInitialEmission;

  private void Awake() {
    // The initial scale and emission are cached once, so each SetProgress scales from the starting
    // values rather than compounding.
    _fireInitialScale = fire.transform.localScale;
    _smokeInitialEmission = smoke.emission.rateOverTime.constant;
  }

  public void SetProgress(float newProgress) {
    progress = newProgress;

    // At progress 0.5 the fraction is 0.65; at 1 both fire and smoke drop to 30 percent.
    float fraction = 1 - progress * 0.7f;

    fire.transform.localScale = _fireInitialScale * fraction;

    var emission = smoke.emission;
    var rateOverTime = emission.rateOverTime;

    rateOverTime.constant = _smokeInitialEmission * fraction;

    // The MinMaxCurve is a struct, so it is assigned back for the new rate to take effect.
    emission.rateOverTime = rateOverTime;
  }

  public void Extinguish() {
    fire.gameObject.SetActive(false);
    smoke.Stop();
  }
}
