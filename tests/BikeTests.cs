// Tests of the bike scripts, through the example's scene as the host joins them.
// The scripts and the Unity stand-in keep statics, so the tests run one at a time.
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test builds fresh scenes, whose constructor clears the static input, and reads the bike's
/// state straight from its fields.
/// </summary>
public class BikeTests
{
	/// <summary>
	/// Compares each component to three decimal places.
	/// </summary>
	static void Near(float x, float y, float z, Vector3 actual)
	{
		Assert.Equal(x, actual.x, 3);
		Assert.Equal(y, actual.y, 3);
		Assert.Equal(z, actual.z, 3);
	}

	[Fact]
	public void StartSetsUpTheBike()
	{
		BikeScene scene = new BikeScene(false, false);
		BikeController bike = scene.bike;
		Assert.Same(bike, BikeController.bc);
		Near(0, -0.4f, 0, bike.m_body.centerOfMass);
		Near(30, 25, 10, bike.m_body.inertiaTensor);
		Assert.Equal(Color.black, bike.meshFrontWheel.GetComponent<Renderer>().material.color);
		Assert.Equal(Color.black, bike.meshRearWheel.GetComponent<Renderer>().material.color);
		Assert.Equal(RigidbodyInterpolation.Interpolate, bike.m_body.interpolation);
		Assert.Equal(12000, bike.EngineTorque);
		Assert.Equal(600, bike.frontBrakePower);
		// Half throttle expects half of the 12000 engine torque at the rear wheel.
		scene.Run("Vertical=0.5");
		Assert.Equal(6000, bike.coll_rearWheel.motorTorque);
		Assert.Equal(30000, bike.coll_frontWheel.suspensionSpring.spring);
		Assert.Equal(35000, bike.coll_rearWheel.suspensionSpring.spring);
	}

	[Fact]
	public void ControlHubReadsTheHostsInput()
	{
		BikeScene scene = new BikeScene(false, true);
		controlHub hub = scene.hub;
		// At speed 5 the latched reverse flag is expected to survive into the next line, after the
		// button is let go.
		scene.Run("Vertical=-0.5 Horizontal=1 VerticalMassShift=1 HorizontalMassShift=-1 RearBrake=1 speed=5 Reverse=1");
		Assert.Equal(-0.5f, hub.Vertical);
		Assert.Equal(1, hub.Horizontal);
		Assert.Equal(1, hub.VerticalMassShift);
		Assert.Equal(-1, hub.HorizontalMassShift);
		Assert.True(hub.rearBrakeOn);
		Assert.True(hub.ESPMode);
		scene.Run("Reverse=0");
		Assert.True(hub.reverse);
		Assert.False(hub.restartBike);
		scene.Run("FullRestart=1");
		Assert.True(hub.fullRestartBike);
		Assert.True(hub.restartBike);
	}

	[Fact]
	public void EngineRpmFollowsTheRearWheelAndGearsShift()
	{
		BikeScene scene = new BikeScene(false, false);
		// 1200 is the wheel rpm 300 times the first ratio, 4, as the scene sets the gears.
		scene.Run("rpm=300");
		Assert.Equal(1200, scene.bike.EngineRPM, 3);
		Assert.Equal(0, scene.bike.CurrentGear);
		scene.Run("rpm=1000");
		Assert.Equal(3000, scene.bike.EngineRPM);
		Assert.Equal(2, scene.bike.CurrentGear);
		scene.Run("rpm=300");
		Assert.Equal(0, scene.bike.CurrentGear);
	}

	[Fact]
	public void FullThrottleDrivesAndShiftsWeightBackAndDown()
	{
		BikeScene scene = new BikeScene(false, false);
		BikeController bike = scene.bike;
		// The expected bikeSpeed of 36 is the set 10 m/s times 3.6.
		scene.Run("Vertical=1 rpm=300 speed=10 steps=3");
		Assert.Equal(14400, bike.coll_rearWheel.motorTorque, 2);
		Assert.Equal(36, bike.bikeSpeed, 3);
		Assert.Equal(10f / 210, bike.m_body.drag, 3);
		Near(0, -0.62f, -1, bike.m_body.centerOfMass);
		scene.Run("VerticalMassShift=-1 steps=2");
		Assert.Equal(0, bike.m_body.centerOfMass.x, 3);
		// A pitch of -10 with full throttle still held expects the rear spring at 40000, 5000 over
		// its 35000 start; half throttle then expects 39500.
		scene.Run("pitch=-10");
		Assert.Equal(40000, bike.coll_rearWheel.suspensionSpring.spring, 0);
		scene.Run("Vertical=0.5 pitch=0");
		Assert.Equal(39500, bike.coll_rearWheel.suspensionSpring.spring, 0);
	}

	[Fact]
	public void ReverseFlipsOncePerPressAtAStandstill()
	{
		BikeScene scene = new BikeScene(false, false);
		BikeController bike = scene.bike;
		scene.Run("speed=5 Reverse=1");
		Assert.False(bike.isReverseOn);
		scene.Run("speed=0 Reverse=0");
		Assert.True(bike.isReverseOn);
		scene.Run("Vertical=1 speed=2");
		// In reverse at speed 2, which is 7.2 km/h, full throttle expects -1200 plus 7.2 times 50.
		Assert.Equal(-1200 + 7.2f * 50, bike.coll_rearWheel.motorTorque, 2);
		// The second press at a standstill expects reverse off again.
		scene.Run("Vertical=0 speed=0 Reverse=1 steps=2");
		Assert.False(bike.isReverseOn);
	}

	[Fact]
	public void FrontBrakeMovesWeightForwardAndSoftensTheFork()
	{
		BikeScene scene = new BikeScene(false, false);
		BikeController bike = scene.bike;
		scene.Run("Vertical=-1 speed=10");
		// Full reverse input with speed on expects the whole front brake power, 600, and no motor
		// torque.
		Assert.Equal(600, bike.coll_frontWheel.brakeTorque);
		Assert.Equal(0, bike.coll_rearWheel.motorTorque);
		Near(0, -0.397f, 0.05f, bike.m_body.centerOfMass);
		scene.Run("Vertical=0");
		// Letting go expects the fork's spring, 30000, cut by 1.5 times 0.05 of itself and raised
		// by 500.
		Assert.Equal(30000 - 30000 * 1.5f * 0.05f + 500, bike.coll_frontWheel.suspensionSpring.spring, 0);
		scene.Run("Vertical=-1 VerticalMassShift=5 steps=2");
		Assert.Equal(-0.386f, bike.CoM.localPosition.y, 3);
		Assert.Equal(0.2f + 220f / 1100, bike.CoM.localPosition.z, 3);
		// Lifted to height 3, the wheels hang 2.4 above the plane, beyond the 0.65 their rays
		// reach, and braking expects no torque.
		scene.Run("Vertical=-1 height=3");
		Assert.Equal(0, bike.coll_frontWheel.brakeTorque);
	}

	[Fact]
	public void FrontBrakeWithEspLeavesWeightAndFork()
	{
		BikeScene scene = new BikeScene(false, true);
		BikeController bike = scene.bike;
		scene.Run("Vertical=-1 speed=10");
		Near(0, -0.4f, 0, bike.m_body.centerOfMass);
		scene.Run("Vertical=0");
		Assert.Equal(30000, bike.coll_frontWheel.suspensionSpring.spring);
	}

	[Fact]
	public void RearBrakeLosesGripWhileHeld()
	{
		BikeScene scene = new BikeScene(false, false);
		BikeController bike = scene.bike;
		scene.Run("RearBrake=1 speed=10");
		Assert.Equal(300, bike.coll_rearWheel.brakeTorque);
		// 36 is speed 10 in km/h; the grip loss 0.025 - 36/10000 is expected after one step, 0.9 -
		// 36/300 after 100 more, then 0.05 of it given back on release.
		Assert.Equal(1 - (0.025f - 36f / 10000), bike.coll_rearWheel.sidewaysFriction.stiffness, 3);
		scene.Run("steps=100");
		Assert.Equal(1 - (0.9f - 36f / 300), bike.coll_rearWheel.sidewaysFriction.stiffness, 3);
		scene.Run("RearBrake=0");
		Assert.Equal(0, bike.coll_rearWheel.brakeTorque);
		Assert.Equal(1 - (0.9f - 36f / 300) + 0.05f, bike.coll_rearWheel.sidewaysFriction.stiffness, 3);
	}

	[Fact]
	public void SteeringFollowsSpeedCurveAndCentres()
	{
		BikeScene scene = new BikeScene(false, false);
		BikeController bike = scene.bike;
		scene.Run("Horizontal=1 speed=10");
		// Full steer at 36 km/h expects 20 less 19 times 0.36, and the handlebar turned to match.
		Assert.Equal(20 - 19 * 0.36f, bike.coll_frontWheel.steerAngle, 3);
		Assert.Equal(20 - 19 * 0.36f, bike.steeringWheel.localEulerAngles.y, 2);
		scene.Run("Horizontal=0");
		Assert.Equal(0, bike.coll_frontWheel.steerAngle);
	}

	[Fact]
	public void RiderShiftsWeight()
	{
		BikeScene scene = new BikeScene(false, false);
		BikeController bike = scene.bike;
		scene.Run("VerticalMassShift=1 HorizontalMassShift=-1");
		// Full forward and left shifts expect x of -1/40 and z of 1/12.5, with y unchanged.
		Near(-1f / 40, -0.4f, 1f / 12.5f, bike.m_body.centerOfMass);
		scene.Run("VerticalMassShift=0 HorizontalMassShift=0 steps=2");
		Near(0, -0.4f, 0, bike.m_body.centerOfMass);
	}

	[Fact]
	public void CoastingZeroesTorquesAndCentreOfMass()
	{
		BikeScene scene = new BikeScene(false, false);
		BikeController bike = scene.bike;
		scene.Run("Vertical=1 speed=10 steps=2");
		scene.Run("Vertical=0");
		Assert.Equal(0, bike.coll_rearWheel.motorTorque);
		Assert.Equal(0, bike.coll_frontWheel.brakeTorque);
		Assert.Equal(0, bike.coll_rearWheel.brakeTorque);
		Near(0, -0.4f, 0, bike.m_body.centerOfMass);
	}

	[Fact]
	public void LeanOrPitchTooFarCrashes()
	{
		BikeScene scene = new BikeScene(false, false);
		BikeController bike = scene.bike;
		// A lean of 90 or a pitch of 80 is expected to crash; the crash centre of mass matches the
		// scene's CoMWhenCrahsed of -0.2.
		scene.Run("Vertical=1 speed=10 lean=90");
		Assert.True(bike.crashed);
		Assert.Equal(0.1f, bike.m_body.drag);
		Assert.Equal(0.01f, bike.m_body.angularDrag);
		Near(0, -0.2f, 0, bike.m_body.centerOfMass);
		Assert.Equal(0, bike.coll_rearWheel.motorTorque);
		scene = new BikeScene(false, false);
		scene.Run("pitch=80");
		Assert.True(scene.bike.crashed);
	}

	[Fact]
	public void RestartUprightsInPlaceOrReturnsToTheTrack()
	{
		BikeScene scene = new BikeScene(false, false);
		BikeController bike = scene.bike;
		// Restart expects the bike upright 0.1 above its own spot; from height -20 it expects the
		// start pose, and a full restart from height 5 expects the start's height plus 0.1.
		scene.Run("Vertical=1 speed=10 lean=90 height=5");
		scene.Run("Restart=1");
		Assert.False(bike.crashed);
		Near(158, 5.1f, 65, bike.transform.position);
		Near(0, 180, 0, bike.transform.localEulerAngles);
		Near(0, 0, 0, bike.m_body.velocity);
		Assert.Equal(0, bike.coll_rearWheel.motorTorque);
		Near(0, -0.4f, 0, bike.m_body.centerOfMass);
		scene.Run("Restart=0 height=-20");
		scene.Run("Restart=1");
		Near(158, 1, 65, bike.transform.position);
		scene.Run("Restart=0 height=5");
		scene.Run("FullRestart=1");
		Near(158, 1.1f, 65, bike.transform.position);
		// With bpos set, the bike is expected at one of the spawn points, told apart by x.
		scene = new BikeScene(true, false);
		scene.Run("Restart=1");
		Assert.Contains(scene.bike.bikepos, p => p.transform.position.x == scene.bike.transform.position.x);
	}

	[Fact]
	public void ResetBikeReturnsToTheStartAndPutsTheRiderBack()
	{
		BikeScene scene = new BikeScene(false, false);
		BikeController bike = scene.bike;
		// The rider is moved off the seat so the reset can be seen to put it back at (0, 0.6,
		// -0.1).
		scene.Run("speed=10 lean=90 rider=1,2,3");
		bike.resetbike();
		Assert.False(bike.crashed);
		Near(158, 1, 65, bike.transform.position);
		Near(0, 180, 0, bike.transform.localEulerAngles);
		Near(0, 0, 0, bike.m_body.velocity);
		Near(0, -0.4f, 0, bike.m_body.centerOfMass);
		Near(0, 0.6f, -0.1f, scene.rider.transform.localPosition);
		scene = new BikeScene(true, false);
		scene.bike.resetbike();
		Assert.Contains(scene.bike.bikepos, p => p.transform.position.x == scene.bike.transform.position.x);
	}

	[Fact]
	public void ResetSameBikeHidesThePopup()
	{
		BikeScene scene = new BikeScene(true, false);
		BikeController bike = scene.bike;
		scene.Run("speed=10 lean=90 rider=1,2,3");
		// Sent through Run as a menu button word; with bpos on, the bike is still expected back at
		// the start, not at a spawn point.
		scene.Run("resetsamebike");
		Assert.False(bike.popupcontinue.activeSelf);
		Assert.False(bike.crashed);
		Near(158, 1, 65, bike.transform.position);
		Near(0, 0.6f, -0.1f, scene.rider.transform.localPosition);
	}

	[Fact]
	public void WheelsRestOnTheGroundOrHangAndSpin()
	{
		BikeScene scene = new BikeScene(false, false);
		BikeController bike = scene.bike;
		scene.Run("rpm=60");
		// Resting, the rear mesh's centre is expected at the radius, 0.35, above the plane; 60 rpm
		// is one turn a second, so 360 degrees times the 0.02 step gives 7.2 degrees of spin.
		Assert.Equal(0.35f, bike.meshRearWheel.transform.position.y, 3);
		Assert.Equal(7.2f, bike.meshRearWheel.transform.localEulerAngles.x, 2);
		Assert.Equal(360 - 8 - 5, bike.rearPendulumn.localEulerAngles.x, 2);
		Assert.Equal(-0.05f - 0.15f, bike.suspensionFront_down.localPosition.y, 3);
		// Lifted clear, the mesh hangs the full suspension distance, 0.3, below the collider, and
		// the rearPendulumn angle goes from 347 to 322.
		scene.Run("height=3");
		Assert.Equal(-0.3f, bike.meshRearWheel.transform.localPosition.y, 3);
		Assert.Equal(360 - 8 - 30, bike.rearPendulumn.localEulerAngles.x, 2);
		// Braking with both wheels off the ground expects no front brake torque.
		scene.Run("Vertical=-1 speed=10");
		Assert.Equal(0, bike.coll_frontWheel.brakeTorque);
	}
}
