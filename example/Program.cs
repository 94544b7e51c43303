// Does the Unity host's part for the bike scripts: builds the scene as the editor would hold it,
// calls Start, then for each line of standard input sets the player's input and what the physics
// engine would measure, steps (controlHub's Update, then BikeController's FixedUpdate) and prints
// the state.
using System;
using System.Globalization;
using UnityEngine;

public class BikeScene
{
	public controlHub hub;
	public BikeController bike;
	public BikerAnim rider;

	public BikeScene(bool bpos, bool esp)
	{
		// Input is static, so this clears what an earlier scene in the same process, such as an
		// earlier test, left set.
		Input.ResetInputAxes();
		hub = new GameObject("gameScenario").AddComponent<controlHub>();
		hub.ESPMode = esp;

		GameObject body = new GameObject("bike");
		// The bike's start pose: with the y rotation of 180, its forward, local +z, points along
		// world -z.
		body.transform.position = new Vector3(158, 1, 65);
		body.transform.rotation = Quaternion.Euler(0, 180, 0);
		Rigidbody rigidbody = body.AddComponent<Rigidbody>();
		rigidbody.mass = 220;
		rigidbody.inertiaTensor = new Vector3(30, 25, 10);

		bike = body.AddComponent<BikeController>();
		bike.bpos = bpos;
		bike.GearRatio = new float[] { 4, 3, 2.2f, 1.6f, 1.2f };
		bike.MaxEngineRPM = 3000;
		bike.MinEngineRPM = 1000;
		bike.EngineRedline = 3500;
		bike.airRes = 1;
		bike.normalCoM = -0.4f;
		bike.CoMWhenCrahsed = -0.2f;
		bike.crashAngle01 = 70;
		bike.crashAngle02 = 290;
		bike.crashAngle03 = 70;
		bike.crashAngle04 = 290;
		bike.CoM = Part("CoM", body.transform, new Vector3(0, -0.4f, 0));
		bike.rearPendulumn = Part("rearPendulumn", body.transform, new Vector3(0, -0.3f, -0.3f));
		bike.steeringWheel = Part("steeringWheel", body.transform, new Vector3(0, 0.5f, 0.5f));
		bike.suspensionFront_down = Part("suspensionFront_down", body.transform, new Vector3(0, -0.2f, 0.65f));
		bike.popupcontinue = new GameObject("popupcontinue");
		bike.coll_frontWheel = Wheel("coll_front_wheel", body.transform, 0.7f, 30000);
		bike.coll_rearWheel = Wheel("coll_rear_wheel", body.transform, -0.7f, 35000);
		// Child 0 is the mesh object that Wheel adds as the collider's only child.
		bike.meshFrontWheel = bike.coll_frontWheel.transform.GetChild(0).gameObject;
		bike.meshRearWheel = bike.coll_rearWheel.transform.GetChild(0).gameObject;
		bike.bikepos = new GameObject[4];
		// Spawn points at x 100, 120, 140 and 160, each turned a further 90 degrees about y; tests
		// tell which one was used by its x.
		for (int i = 0; i < bike.bikepos.Length; i++) {
			bike.bikepos[i] = new GameObject("bikepos" + i);
			bike.bikepos[i].transform.position = new Vector3(100 + 20 * i, 1, 40);
			bike.bikepos[i].transform.rotation = Quaternion.Euler(0, 90 * i, 0);
		}
		// This local pose is what BikerAnim.Start records as the seat, so the rider goes back to
		// (0, 0.6, -0.1) on a reset.
		rider = Part("rider", body.transform, new Vector3(0, 0.6f, -0.1f)).gameObject.AddComponent<BikerAnim>();

		// Start runs by hand once every field is set, since no engine calls it here.
		bike.Start();
		rider.Start();
	}

	static Transform Part(string name, Transform parent, Vector3 localPosition)
	{
		Transform part = new GameObject(name).transform;
		part.parent = parent;
		part.localPosition = localPosition;
		part.localRotation = Quaternion.identity;
		return part;
	}

	// Resting on the ground at the start pose: the centre is 0.4 up and the ray reaches 0.65.
	static WheelCollider Wheel(string name, Transform parent, float z, float spring)
	{
		WheelCollider wheel = Part(name, parent, new Vector3(0, -0.6f, z)).gameObject.AddComponent<WheelCollider>();
		wheel.radius = 0.35f;
		wheel.suspensionDistance = 0.3f;
		wheel.suspensionSpring.spring = spring;
		wheel.sidewaysFriction.stiffness = 1;
		Part("mesh", wheel.transform, Vector3.zero).gameObject.AddComponent<Renderer>();
		return wheel;
	}

	/// <summary>
	/// One frame: the hub latches the input, then NextFrame ends new presses, so a button held
	/// across several steps is pressed down only in the first.
	/// </summary>
	public void Step()
	{
		hub.Update();
		Input.NextFrame();
		bike.FixedUpdate();
	}

	// Words name=value: the input controlHub reads, rpm, speed, lean, pitch, height, rider=x,y,z and
	// steps=N; the words resetbike and resetsamebike press the menu's buttons.
	public string Run(string line)
	{
		int steps = 1;
		Transform t = bike.transform;
		foreach (string word in line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries)) {
			string[] pair = word.Split('=');
			// Words without '=' get 0, and rider's three numbers are parsed below; a number that
			// float.Parse cannot read throws and ends the program.
			float value = pair.Length == 2 && pair[0] != "rider" ? float.Parse(pair[1], CultureInfo.InvariantCulture) : 0;
			// Read again for each word, so lean and pitch on one line each keep the other's angle.
			Vector3 angles = t.localEulerAngles;
			switch (pair[0]) {
			case "Vertical": case "Horizontal": case "VerticalMassShift": case "HorizontalMassShift":
			case "RearBrake": case "Reverse": case "Restart": case "FullRestart":
				// Input.Set counts a press only on a change from zero to non-zero, so Reverse=1 on
				// two lines in a row is one press.
				Input.Set(pair[0], value);
				break;
			case "rpm":
				bike.coll_frontWheel.rpm = value;
				bike.coll_rearWheel.rpm = value;
				break;
			case "speed":
				// Speed is along the bike's forward: at the start yaw of 180, speed=10 gives a
				// velocity of (0, 0, -10).
				bike.m_body.velocity = t.rotation * new Vector3(0, 0, value);
				break;
			case "lean":
				t.localEulerAngles = new Vector3(angles.x, angles.y, value);
				break;
			case "pitch":
				t.localEulerAngles = new Vector3(value, angles.y, angles.z);
				break;
			case "height":
				t.position = new Vector3(t.position.x, value, t.position.z);
				break;
			case "rider":
				string[] xyz = pair[1].Split(',');
				rider.transform.localPosition = new Vector3(float.Parse(xyz[0], CultureInfo.InvariantCulture), float.Parse(xyz[1], CultureInfo.InvariantCulture), float.Parse(xyz[2], CultureInfo.InvariantCulture));
				break;
			case "steps":
				// Truncated; zero or a negative count runs no step and only prints the state.
				steps = (int)value;
				break;
			// The resets run while the words are read, before the steps, so the printed state
			// includes the steps after them.
			case "resetbike":
				bike.resetbike();
				break;
			case "resetsamebike":
				bike.resetsamebike();
				break;
			default:
				Console.Error.WriteLine("unknown word: " + word);
				break;
			}
		}
		for (int i = 0; i < steps; i++) {
			Step();
		}
		return string.Format(CultureInfo.InvariantCulture,
			"speed={0:0.###} gear={1} rpm={2:0.###} motor={3:0.###} frontBrake={4:0.###} rearBrake={5:0.###} steer={6:0.###} CoM={7} frontSpring={8:0.###} rearSpring={9:0.###} rearStiffness={10:0.###} crashed={11} reverse={12} position={13} angles={14} popup={15} rider={16}",
			bike.bikeSpeed, bike.CurrentGear, bike.EngineRPM, bike.coll_rearWheel.motorTorque, bike.coll_frontWheel.brakeTorque, bike.coll_rearWheel.brakeTorque,
			bike.coll_frontWheel.steerAngle, bike.m_body.centerOfMass, bike.coll_frontWheel.suspensionSpring.spring, bike.coll_rearWheel.suspensionSpring.spring,
			bike.coll_rearWheel.sidewaysFriction.stiffness, bike.crashed, bike.isReverseOn, t.position, t.localEulerAngles, bike.popupcontinue.activeSelf, rider.transform.localPosition);
	}

	public static void Main(string[] args)
	{
		// The words bpos and esp anywhere among the arguments switch on bike.bpos and ESPMode.
		BikeScene scene = new BikeScene(Array.IndexOf(args, "bpos") >= 0, Array.IndexOf(args, "esp") >= 0);
		string line;
		while ((line = Console.ReadLine()) != null) {
			Console.WriteLine(scene.Run(line));
		}
	}
}
