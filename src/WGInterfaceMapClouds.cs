/*
 * Drifts this object from its starting local position by x_displace and y_displace, using the
 * attached TweenPosition, which Start configures and plays.
 */
using UnityEngine;

public class WGInterfaceMapClouds : MonoBehaviour {

	[SerializeField]	private TweenPosition tweenPosition;
	[SerializeField]	private Vector3 fromPosition;
	[SerializeField]	private Vector3 toPosition;
	public int x_displace;
	public int y_displace;
	
	void Start () {
		fromPosition = this.transform.localPosition;
		tweenPosition = this.GetComponent<TweenPosition>();
		tweenPosition.enabled = true;
		// Only x and y shift and z is kept, so with x_displace 5 and y_displace -3 a start of
		// (10,20,0) gives (15,17,0).
		toPosition = new Vector3(fromPosition.x + x_displace,fromPosition.y + y_displace,fromPosition.z);
		tweenPosition.from = fromPosition;
		tweenPosition.to = toPosition;
		tweenPosition.Play();
		
	}
	
	private void Flip() {
		tweenPosition.from = toPosition;
		tweenPosition.to = fromPosition;
	}
}
