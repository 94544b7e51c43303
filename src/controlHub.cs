using UnityEngine;
public class controlHub : MonoBehaviour
{
	public float Vertical;
	public float Horizontal;
	public float VerticalMassShift;
	public float HorizontalMassShift;
	public bool rearBrakeOn;
	// Set by a press and cleared by BikeController once it has flipped the direction.
	public bool reverse;
	public bool restartBike;
	// Read by BikeController only inside a restart, so it sets restartBike as well.
	public bool fullRestartBike;
	public bool ESPMode;

	public void Update()
	{
		Vertical = Input.GetAxis("Vertical");
		Horizontal = Input.GetAxis("Horizontal");
		VerticalMassShift = Input.GetAxis("VerticalMassShift");
		HorizontalMassShift = Input.GetAxis("HorizontalMassShift");
		rearBrakeOn = Input.GetButton("RearBrake");
		if (Input.GetButtonDown("Reverse")) {
			reverse = true;
		}
		fullRestartBike = Input.GetButton("FullRestart");
		restartBike = Input.GetButton("Restart") || fullRestartBike;
	}
}
