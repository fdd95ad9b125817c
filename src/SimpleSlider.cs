/*
 * Shows a value between min and max as a bar fill by moving a mask object. Setting min, max or val
 * tweens the mask's local y position over half a second.
 */
using UnityEngine;
using DG.Tweening;

public class SimpleSlider:MonoBehaviour{
	public GameObject back;
	public GameObject front;
	public GameObject mask;

	public float barHeight;
	private float range= 1f;

	private float _min;
	private float _max = 1f;
	private float _val;
	public float min{
		get{
			return _min;
		}
		set{
			_min=value;
			UpdateImages ();
		}
	}

	public float max{
		get{
			return _max;
		}
		set{
			_max=value;
			UpdateImages ();
		}
	}

	public float val{
		get{
			return _val;
		}
		set{
			_val = value;
			UpdateImages ();
		}
	}

	void Start(){
		range = max - min;
	}

	void UpdateImages(){
		range = max - min;
		// Maps val onto the range from -barHeight to 0; with min 0, max 1, barHeight 100 and val
		// 0.25, pos is -75.
		float pos=(-barHeight)+ barHeight*((val - min)/range);
		mask.transform.DOLocalMoveY (pos, 0.5f ).SetEase (Ease.OutSine);

	}
}
