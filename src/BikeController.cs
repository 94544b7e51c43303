/*
 * Simulates a two-wheeled vehicle on a Rigidbody with one front and one rear WheelCollider, driven
 * every physics step by inputs read from a controlHub component. Start caches the spring
 * stiffnesses, the wheelbase and the center-of-mass setup. FixedUpdate then works in a fixed
 * order: engine RPM and gear, wheel visuals, throttle, reverse, front brake, rear brake, steering,
 * rider mass shift, idle reset, restart and crash detection. The CoM transform is the shared
 * working state; later blocks overwrite what earlier ones wrote, and each block copies it into
 * m_body.centerOfMass when it is done. The two public reset methods repeat the restart logic
 * outside the physics loop.
 */
using UnityEngine;
public class BikeController : MonoBehaviour
{
	public GameObject[] bikepos;
	public bool bpos;
	public GameObject popupcontinue;
	/// <summary>
	/// Starts true, so the front brake stays off until ApplyLocalPositionToVisuals first finds
	/// ground under the front wheel.
	/// </summary>
	private bool isFrontWheelInAir=true;
	/// <summary>
	/// Starts true, so the first FrontSuspensionRestoration call writes sprWeakness, which Start
	/// set to the normal spring, once.
	/// </summary>
	private bool forkBlocked = true;
    public WheelCollider coll_frontWheel;
	public WheelCollider coll_rearWheel;
	public GameObject meshFrontWheel;
	public GameObject meshRearWheel;
	/// <summary>
	/// Maps bikeSpeed in km/h to the largest steer angle in degrees. At rest the limit is 20°, at
	/// 100 km/h it is 1°, and values between are interpolated.
	/// </summary>
	public AnimationCurve wheelbarRestrictCurve = new AnimationCurve(new Keyframe(0,20), new Keyframe(100,1));
	/// <summary>
	/// Set in Start, so it points at whichever instance ran Start last.
	/// </summary>
	public static BikeController bc;
	private float stiffPowerGain = 0;
	private float tmpMassShift = 0;
	public bool crashed = false;
	public float crashAngle01;
	public float crashAngle02;
	public float crashAngle03;
	public float crashAngle04;
	public Transform CoM;
	public float normalCoM;
	public float CoMWhenCrahsed;
	public Transform rearPendulumn;
	public Transform steeringWheel;
	public Transform suspensionFront_down;
	private int normalFrontSuspSpring;
	private int normalRearSuspSpring;
	private int sprWeakness;
	private float baseDistance;
	private float tempMaxWheelAngle;

	//wheel collision
	private Vector3 wheelCCenter;
	private RaycastHit hit;

	public float bikeSpeed;
	public bool isReverseOn = false;
	public float frontBrakePower = 20.0f;

	//Engine
	public float EngineTorque = 600.0f;
	public float airRes;
	public float MaxEngineRPM = 3000.0f;
	public float EngineRedline;
	public float MinEngineRPM = 1000.0f;
	public float EngineRPM = 0.0f;
	public float[] GearRatio;
	public int CurrentGear = 0;

	private GameObject ctrlHub;
	private controlHub outsideControls;
	

	//Rigidbody
	public Rigidbody m_body;

	bool ESP = false;

	public void Start()
	{
		bc=this;
		// Needs an object named "gameScenario" that carries a controlHub. Every FixedUpdate reads
		// its fields.
		ctrlHub = GameObject.Find("gameScenario");
		outsideControls = ctrlHub.GetComponent<controlHub>();

		// The inertia tensor is read before the center of mass is moved and written back after, so
		// it keeps its earlier value.
		Vector3 temp = gameObject.GetComponent<Rigidbody>().inertiaTensor;
		gameObject.GetComponent<Rigidbody>().centerOfMass = new Vector3(CoM.localPosition.x, CoM.localPosition.y, CoM.localPosition.z);
		gameObject.GetComponent<Rigidbody>().inertiaTensor = temp;

		m_body = gameObject.GetComponent<Rigidbody>();

		meshFrontWheel.GetComponent<Renderer> ().material.color = Color.black;
		meshRearWheel.GetComponent<Renderer> ().material.color = Color.black;

		m_body.interpolation = RigidbodyInterpolation.Interpolate;

		// Inspector values are scaled here once. An EngineTorque of 600 becomes 12000, and a
		// frontBrakePower of 20 becomes 600.
		EngineTorque *= 20;
		frontBrakePower *= 30;

		// Springs are truncated to int. Both restoration methods step back toward these values by
		// 500.
		normalRearSuspSpring = (int)coll_rearWheel.suspensionSpring.spring;
		normalFrontSuspSpring = (int)coll_frontWheel.suspensionSpring.spring;
		sprWeakness = normalFrontSuspSpring;

		// The wheelbase along local z. It scales the throttle weight shift further down.
		baseDistance = (coll_frontWheel.transform.localPosition.z - coll_rearWheel.transform.localPosition.z);
	}

    public void FixedUpdate()
	{
		// Above the redline the RPM is pinned to MaxEngineRPM, which makes ShiftGears look for a
		// higher gear in the same step.
		EngineRPM = coll_rearWheel.rpm * GearRatio[CurrentGear];
		if (EngineRPM > EngineRedline){
			EngineRPM = MaxEngineRPM;
		}

		ShiftGears ();
		ESP = outsideControls.ESPMode;

		ApplyLocalPositionToVisuals(coll_frontWheel);
		ApplyLocalPositionToVisuals(coll_rearWheel);

		//FAKE FRONT SUSPENSION==========
		Quaternion rearPj = rearPendulumn.transform.localRotation;
		Vector3 rearPjAngles = rearPj.eulerAngles;

		// Rear swingarm angle in degrees follows the wheel height: a local y of -0.05 gives -8 - 5
		// = -13°.
		rearPjAngles.x = -8+meshRearWheel.transform.localPosition.y*100;
		rearPj.eulerAngles = rearPjAngles;
		rearPendulumn.transform.localRotation = rearPj;

		Vector3 forkPos = suspensionFront_down.transform.localPosition;
		forkPos.y = meshFrontWheel.transform.localPosition.y - .15f;
		suspensionFront_down.transform.localPosition = forkPos;

		Vector3 frontWheelPos = meshFrontWheel.transform.localPosition;
		// Moves the front wheel back along z by (fork height + 0.4) / 5, so the wheel follows a
		// raked fork as it compresses.
		frontWheelPos.z = meshFrontWheel.transform.localPosition.z-((suspensionFront_down.transform.localPosition.y+.4f)/5);
		meshFrontWheel.transform.localPosition = frontWheelPos;

		meshFrontWheel.GetComponent<Renderer> ().material.color = Color.black;
		meshRearWheel.GetComponent<Renderer> ().material.color = Color.black;
		//===========================

		if (!crashed) {
			// Drag grows with speed. At 21 m/s it is 0.1 × airRes. The throttle block below may
			// overwrite angularDrag again.
			m_body.drag = (m_body.velocity.magnitude/210)*airRes;
			m_body.angularDrag = 7+m_body.velocity.magnitude/20;
		}

		// Converts m/s to km/h rounded to one decimal: 12.345 m/s → 44.442 → 444 → 44.4.
		bikeSpeed = Mathf.Round (m_body.velocity.magnitude * 3.6f * 10) * .1f;

		
		//GIVE POWER TO REAR WHEEL
		if (crashed==false && outsideControls.Vertical > 0f && isReverseOn == false) {
			coll_frontWheel.brakeTorque = 0f;
			coll_rearWheel.motorTorque = EngineTorque*outsideControls.Vertical;

			meshRearWheel.GetComponent<Renderer> ().material.color = Color.black;

			Vector3 tempPos = CoM.localPosition;
			tempPos.z = 0f + tmpMassShift;
			tempPos.y = normalCoM;
			CoM.localPosition = tempPos;
			m_body.centerOfMass = new Vector3 (CoM.localPosition.x, CoM.localPosition.y, CoM.localPosition.z);
		}
		//=================


		//REVERSE
		if (crashed==false && outsideControls.Vertical > 0f && isReverseOn == true) {
			// Reverse torque is a tenth of forward torque, negated, plus bikeSpeed × 50.
			coll_rearWheel.motorTorque = (EngineTorque*-outsideControls.Vertical)/10+bikeSpeed*50;

			meshRearWheel.GetComponent<Renderer> ().material.color = Color.black;

			Vector3 tempPos = CoM.localPosition;
			tempPos.z = 0f + tmpMassShift;
			tempPos.y = normalCoM;
			CoM.localPosition = tempPos;
			m_body.centerOfMass = new Vector3 (CoM.localPosition.x, CoM.localPosition.y, CoM.localPosition.z);
		}
		//=================


		//loose some weight in front
		if (crashed==false && outsideControls.Vertical > .9f && isReverseOn == false)
		{

			coll_frontWheel.brakeTorque = 0f;
			coll_rearWheel.motorTorque = EngineTorque*1.2f;
				
			meshRearWheel.GetComponent<Renderer> ().material.color = Color.black;

			m_body.angularDrag = 20f;


			if (ESP == false) {
				//shift weight to back
				CoM.localPosition = new Vector3 (CoM.localPosition.x, CoM.localPosition.y, -(2f-((baseDistance)/1.4f)) + tmpMassShift);

				//shift weight down accelerating
				float cPower = bikeSpeed / 3 / 100;
				float sideV = 0f;
				if (transform.localEulerAngles.z < 70) {
					sideV = transform.localEulerAngles.z / 30;
					if (sideV > .5f)
						sideV = .5f;
				}
				if (transform.localEulerAngles.z > 290) {
					sideV = (360 - transform.localEulerAngles.z) / 30;
					if (sideV > .5f)
						sideV = .5f;
				}

				if (cPower + sideV > .5f)
					cPower = .5f;

				CoM.localPosition = new Vector3 (CoM.localPosition.x, -(1-((baseDistance)/2.8f)) - cPower, CoM.localPosition.z);
			}

			m_body.centerOfMass = new Vector3 (CoM.localPosition.x, CoM.localPosition.y, CoM.localPosition.z);			

			//REAR SUSPENSION REBOTE (salir disparado en caidas bajas)
			if (transform.localEulerAngles.x > 200){
				JointSpring jSpring = coll_rearWheel.suspensionSpring;
				jSpring.spring = normalRearSuspSpring + (360-transform.localEulerAngles.x)*500;
				coll_rearWheel.suspensionSpring = jSpring;

				if (coll_rearWheel.suspensionSpring.spring >= normalRearSuspSpring+20000){
					JointSpring jSpring2 = coll_rearWheel.suspensionSpring;
					jSpring2.spring = normalRearSuspSpring + 20000;
					coll_rearWheel.suspensionSpring = jSpring2;
				}
					
			}
			//=============
		} else {
			// Without full throttle the rear spring falls by 500 per step back to its normal
			// value.
			RearSuspensionRestoration();
		}


		//BRAKE FRONT WHEEL
		// The front brake works only while the front wheel touches ground. Braking in the air
		// falls through to the stop controls further down.
		if (crashed==false && outsideControls.Vertical < 0 && !isFrontWheelInAir) {
			// Braking torque is proportional to the input magnitude and cuts the rear drive.
			coll_frontWheel.brakeTorque = frontBrakePower*-outsideControls.Vertical;
			coll_rearWheel.motorTorque = 0f;
			sprWeakness = normalFrontSuspSpring;

			if (ESP == false) {
				//shift CoM
				if (bikeSpeed > 1) {
					float decBrake = 0;
					// Holding the rear brake slows the forward CoM rise by 0.0025 per step.
					if (outsideControls.rearBrakeOn)
						decBrake = .0025f;
					
					Vector3 tmpBC = CoM.localPosition;
					// Each step while braking raises the CoM and moves it forward. It is then
					// clamped at -0.1 in y, and z is limited to 0.2 + mass/1100.
					tmpBC.y += frontBrakePower / 200000 + tmpMassShift / 50 - decBrake;
					tmpBC.z += .05f;
					CoM.localPosition = tmpBC;
				} else if (bikeSpeed <= 1 && crashed == false && transform.localEulerAngles.z < 45 || bikeSpeed <= 1 && crashed == false && transform.localEulerAngles.z > 315) {
					if (transform.localEulerAngles.x < 5 || transform.localEulerAngles.x > 355) {
						Vector3 tempPos = CoM.localPosition;
						tempPos.y = normalCoM;
						CoM.localPosition = tempPos;
					}
				}

				if (CoM.localPosition.y >= -.1f) {
					Vector3 tempPos = CoM.localPosition;
					tempPos.y = -.1f;
					CoM.localPosition = tempPos;
				}
				
				if (CoM.localPosition.z >= .2f + m_body.mass / 1100) {
					CoM.localPosition = new Vector3 (CoM.localPosition.x, CoM.localPosition.y, .2f + m_body.mass / 1100);
				}

				//FRONT SUSP WEAKNESS
				float forkWeakness = CoM.localPosition.z;
				if (forkWeakness>=.5)
					forkWeakness=.5f;

				sprWeakness = (int)( normalFrontSuspSpring - normalFrontSuspSpring * 1.5f * forkWeakness );
			}

			m_body.centerOfMass = new Vector3 (CoM.localPosition.x, CoM.localPosition.y, CoM.localPosition.z);
			meshFrontWheel.GetComponent<Renderer> ().material.color = Color.black;
			forkBlocked = true;
		} else {
			// Passes the softened spring value computed while braking.
			FrontSuspensionRestoration(sprWeakness);
		}



		//REAR BRAKE
		if (crashed==false && outsideControls.rearBrakeOn) {
			// The rear brake uses half of the scaled front brake power.
			coll_rearWheel.brakeTorque = frontBrakePower/2;

			// Pitch between 180 and 350 (nose up more than 10°) drops the braking CoM offset back
			// to the rider's mass shift.
			if (transform.localEulerAngles.x > 180 && transform.localEulerAngles.x < 350) {
				Vector3 tempPos = CoM.localPosition;
				tempPos.z = 0f + tmpMassShift;
				CoM.localPosition = tempPos;
			}

			//Wheel Frictions
			WheelFrictionCurve tempCurve = coll_frontWheel.sidewaysFriction;
			// Front stiffness uses the gain from the previous step, before it is raised below.
			tempCurve.stiffness = 1f-((stiffPowerGain)/2-tmpMassShift*3);
			coll_frontWheel.sidewaysFriction = tempCurve;

			// The gain grows by 0.025 - speed/10000 per step and is capped at 0.9 - speed/300. At
			// 30 km/h it rises 0.022 per step up to 0.8, which leaves the rear stiffness at 0.2 so
			// the rear slides.
			stiffPowerGain += (.025f-bikeSpeed/10000);
			if (stiffPowerGain > .9-bikeSpeed/300)
				stiffPowerGain = .9f-bikeSpeed/300; 

			tempCurve = coll_rearWheel.sidewaysFriction;
			tempCurve.stiffness = 1f-stiffPowerGain;
			coll_rearWheel.sidewaysFriction = tempCurve; 

			meshRearWheel.GetComponent<Renderer> ().material.color = Color.black;

		} else {
			coll_rearWheel.brakeTorque = 0f;
			// Once released, the gain falls 0.05 per step to zero, restoring full stiffness on
			// both wheels.
			stiffPowerGain -= .05f;

			if (stiffPowerGain < 0)
				stiffPowerGain = 0;

			//Wheel Frictions
			WheelFrictionCurve tempCurve = coll_rearWheel.sidewaysFriction;
			tempCurve.stiffness = 1f-stiffPowerGain;
			coll_rearWheel.sidewaysFriction = tempCurve;

			WheelFrictionCurve tempCurve2 = coll_frontWheel.sidewaysFriction;
			tempCurve2.stiffness = 1f-stiffPowerGain;
			coll_frontWheel.sidewaysFriction = tempCurve2;
			
		}

		// bikeSpeed is a rounded magnitude, so this holds only when it rounds to 0.0. The request
		// flag is cleared so one press toggles the direction once.
		if (crashed==false && outsideControls.reverse == true && bikeSpeed <= 0) {
			outsideControls.reverse = false;
			if (isReverseOn == false) {
				isReverseOn = true;
			}
			else {       
				isReverseOn = false;
			}
		}

		//STEERING
		tempMaxWheelAngle = wheelbarRestrictCurve.Evaluate(bikeSpeed);
		if (crashed == false && outsideControls.Horizontal != 0) {
			coll_frontWheel.steerAngle = tempMaxWheelAngle*outsideControls.Horizontal;
			// Turns the handlebar model by the same steer angle relative to the wheel collider.
			steeringWheel.rotation = coll_frontWheel.transform.rotation * Quaternion.Euler(0,coll_frontWheel.steerAngle,coll_frontWheel.transform.rotation.z);
		} else {
			coll_frontWheel.steerAngle = 0;
		}
			

		//MASS SHIFT
		if (outsideControls.VerticalMassShift > 0) {
			// Full forward input of 1 moves the CoM z by 0.08. tmpMassShift is kept for the
			// throttle and brake blocks on the next step.
			tmpMassShift = outsideControls.VerticalMassShift/12.5f;			
			Vector3 tempPos = CoM.localPosition;
			tempPos.z = tmpMassShift;
			CoM.localPosition = tempPos;
			m_body.centerOfMass = new Vector3 (CoM.localPosition.x, CoM.localPosition.y, CoM.localPosition.z);
		}
		if (outsideControls.VerticalMassShift < 0) {
			tmpMassShift = outsideControls.VerticalMassShift/12.5f;			
			Vector3 tempPos = CoM.localPosition;
			tempPos.z = tmpMassShift;
			CoM.localPosition = tempPos;
			m_body.centerOfMass = new Vector3 (CoM.localPosition.x, CoM.localPosition.y, CoM.localPosition.z);
		}


		//MASS SHIFT HORIZONTAL
		if (outsideControls.HorizontalMassShift < 0) {
			Vector3 tempPos = CoM.localPosition;
			// Sideways input of 1 moves the CoM x by 0.025.
			tempPos.x = outsideControls.HorizontalMassShift/40;
			CoM.localPosition = tempPos;
			m_body.centerOfMass = new Vector3 (CoM.localPosition.x, CoM.localPosition.y, CoM.localPosition.z);
		}
		if (outsideControls.HorizontalMassShift > 0) {
			Vector3 tempPos = CoM.localPosition;
			tempPos.x = outsideControls.HorizontalMassShift/40;
			CoM.localPosition = tempPos;
			m_body.centerOfMass = new Vector3 (CoM.localPosition.x, CoM.localPosition.y, CoM.localPosition.z);
		}


		//BIKE STOP CONTROLS
		if (crashed==false && (outsideControls.Vertical == 0f && !outsideControls.rearBrakeOn) || (outsideControls.Vertical<0f && isFrontWheelInAir)) {
			Vector3 tempPos = CoM.localPosition;
			tempPos.y = normalCoM;
			tempPos.z = 0f + tmpMassShift;
			CoM.localPosition = tempPos;

			coll_frontWheel.motorTorque = 0f;
			coll_frontWheel.brakeTorque = 0f;
			coll_rearWheel.motorTorque = 0f;
			coll_rearWheel.brakeTorque = 0f;
			m_body.centerOfMass = new Vector3 (CoM.localPosition.x, CoM.localPosition.y, CoM.localPosition.z);
		}
			

		//MASS SHIFT RESET
		if (outsideControls.VerticalMassShift == 0) {
			Vector3 tempPos = CoM.localPosition;
			tempPos.z = 0;
			CoM.localPosition = tempPos;
			tmpMassShift = 0;
		}

		//BIKER CTRL SHIFT RESET
		if (outsideControls.HorizontalMassShift == 0) {
			Vector3 tempPos = CoM.localPosition;
			tempPos.x = 0;
			CoM.localPosition = tempPos;
		}






		//RESTART BIKE
		if (outsideControls.restartBike == true) {
			// Random.Range with ints returns 0 to 3, so bikepos needs at least four entries when
			// bpos is set.
			int rndR = Random.Range (0, 4);
			
			if (outsideControls.fullRestartBike == true) {
				if (bpos) {
					transform.position = bikepos [rndR].transform.position;
					transform.rotation = bikepos [rndR].transform.rotation;
				} else {
					transform.position = new Vector3 (158, 1f, 65);
					transform.rotation = Quaternion.Euler (0, 180f, 0);
				}
			}

			crashed = false;

			//back in track if fell
			if (transform.position.y < -10f) {
				if (bpos) {
					transform.position = bikepos [rndR].transform.position;
					transform.rotation = bikepos [rndR].transform.rotation;
				} else {
					transform.position = new Vector3 (158, 1f, 65);
					transform.rotation = Quaternion.Euler (0, 180f, 0);
				}
			} else {
				if (bpos) {
					transform.position = bikepos [rndR].transform.position;
					transform.rotation = bikepos [rndR].transform.rotation;
				} else {
					transform.position += new Vector3 (0, .1f, 0);
					transform.rotation = Quaternion.Euler (0, transform.localEulerAngles.y, 0);
				}
			}
			
			m_body.velocity = Vector3.zero;
			m_body.angularVelocity = Vector3.zero;
			Vector3 tempPos = CoM.localPosition;
			tempPos.x = 0f;
			tempPos.y = normalCoM;
			tempPos.z = 0f;
			CoM.localPosition = tempPos;

			coll_frontWheel.motorTorque = 0f;
			coll_frontWheel.brakeTorque = 0f;
			coll_rearWheel.motorTorque = 0f;
			coll_rearWheel.brakeTorque = 0f;
			m_body.centerOfMass = new Vector3 (CoM.localPosition.x, CoM.localPosition.y, CoM.localPosition.z);
		}
			
		

		//BIKE CRASH
		if ((transform.localEulerAngles.z >= crashAngle01 && transform.localEulerAngles.z <= crashAngle02) || (transform.localEulerAngles.x >= crashAngle03 && transform.localEulerAngles.x <= crashAngle04)) {
			m_body.drag = .1f;
			m_body.angularDrag = .01f;
			crashed = true;
			Vector3 tempPos = CoM.localPosition;
			tempPos.x = 0; 
			tempPos.y = CoMWhenCrahsed;
			tempPos.z = 0;
			CoM.localPosition = tempPos;
			m_body.centerOfMass = new Vector3 (CoM.localPosition.x, CoM.localPosition.y, CoM.localPosition.z);
		}

		//CRASHED ACCELERATION BLOCK
		if (crashed == true) {
			// Runs last, so no block earlier in the step can leave drive on the rear wheel after a
			// crash.
			coll_rearWheel.motorTorque = 0f;
		}
	}

	//SHIFT GEARS
	public void ShiftGears()
	{
		// Upward search picks the first gear in array order whose ratio keeps wheel rpm × ratio
		// under MaxEngineRPM. With wheel rpm 800 and ratios {4,3,2}, 3200 fails and gear 1 (2400)
		// is taken. If none fits, the current gear stays.
		int AppropriateGear = 0;
		if (EngineRPM >= MaxEngineRPM) {
			AppropriateGear = CurrentGear;
			for (int i = 0; i < GearRatio.Length; i++) {
				if (coll_rearWheel.rpm * GearRatio [i] < MaxEngineRPM) {
					AppropriateGear = i;
					break;
				}
			}

			CurrentGear = AppropriateGear;
		}
		if (EngineRPM <= MinEngineRPM) {
			AppropriateGear = CurrentGear;
			// Downward search scans from the last ratio and picks the first one that keeps wheel
			// rpm × ratio above MinEngineRPM.
			for (int j = GearRatio.Length - 1; j >= 0; j--) {
				if (coll_rearWheel.rpm * GearRatio [j] > MinEngineRPM) {
					AppropriateGear = j;
					break;
				}
			}
			CurrentGear = AppropriateGear;
		}
	}

	//WHEEL COLLIDER
	public void ApplyLocalPositionToVisuals(WheelCollider collider)
	{
		// The visual wheel must be the collider's first child. Without one, nothing is moved and
		// the air flag is left unchanged.
		if (collider.transform.childCount == 0) {
			return;
		}

		Transform visualWheel = collider.transform.GetChild (0);

		wheelCCenter=collider.transform.TransformPoint(collider.center);
		// Casts downward from the wheel center as far as full suspension travel plus the radius.
		// On a hit the wheel sits one radius above the contact point, otherwise it hangs at full
		// extension.
		bool bHit =Physics.Raycast(wheelCCenter,-collider.transform.up,out hit,collider.suspensionDistance+collider.radius);

		if (bHit){
			visualWheel.transform.position=hit.point+collider.transform.up*collider.radius;
			// Only a collider with exactly this name updates the front-wheel air flag that gates
			// the front brake.
			if (collider.name == "coll_front_wheel"){
				isFrontWheelInAir = false;
			}
		}
		else{
			visualWheel.transform.position=wheelCCenter-collider.transform.up*collider.suspensionDistance;
			if (collider.name == "coll_front_wheel"){
				isFrontWheelInAir = true;
			}
		}
		
		Vector3 position = Vector3.zero;
		Quaternion rotation = Quaternion.identity;
		collider.GetWorldPose(out position, out rotation);


		visualWheel.localEulerAngles = new Vector3(visualWheel.localEulerAngles.x, collider.steerAngle - visualWheel.localEulerAngles.z, visualWheel.localEulerAngles.z);

		// Spins the mesh by rpm converted to degrees for this step: 120 rpm at a 0.02 s step gives
		// 14.4°.
		visualWheel.Rotate (collider.rpm/60*360*Time.deltaTime, 0, 0);
	}
		
	//REAR SUSPENSION RESTORATION
	public void RearSuspensionRestoration(){
		// Lowers the rear spring by 500 per call until it is no longer above normal.
		if (coll_rearWheel.suspensionSpring.spring > normalRearSuspSpring) {
			JointSpring jSpring = coll_rearWheel.suspensionSpring;
			jSpring.spring -= 500;
			coll_rearWheel.suspensionSpring = jSpring;
		}
	}

	//FRONT SUSPENSION RESTORATION
	public void FrontSuspensionRestoration(int sprWeakness){
		// forkBlocked is set while the front brake is held, so the softened spring is applied
		// once, on the first frame after release. After that the spring climbs back by 500 per
		// physics step until it reaches the normal value.
		if (forkBlocked) {
			JointSpring jSpring = coll_frontWheel.suspensionSpring;
			// sprWeakness is the spring computed while braking, the normal one when nothing
			// softened it.
			jSpring.spring = sprWeakness;
			coll_frontWheel.suspensionSpring = jSpring;
			forkBlocked = false;
		}

		if (coll_frontWheel.suspensionSpring.spring < normalFrontSuspSpring) {
			JointSpring jSpring = coll_frontWheel.suspensionSpring;
			jSpring.spring += 500;
			coll_frontWheel.suspensionSpring = jSpring;
		}
	}



	/// <summary>
	/// Puts the bike back in riding state from outside the physics step: random spawn or fixed
	/// point, zero velocity, default CoM and all torques cleared. It then calls resetbiker on
	/// BikerAnim.ba.
	/// </summary>
	public void resetbike(){
		crashed = false;
		int rndR = Random.Range(0,4);

		if (bpos) {
			transform.position = bikepos [rndR].transform.position;
			transform.rotation = bikepos [rndR].transform.rotation;
		}
		else {
			transform.position = new Vector3 (158, 1f, 65);
			transform.rotation = Quaternion.Euler(0,180f,0);
		}

		m_body.velocity = Vector3.zero;
		m_body.angularVelocity = Vector3.zero;
		Vector3 tempPos = CoM.localPosition;
		tempPos.x = 0f;
		tempPos.y = normalCoM;
		tempPos.z = 0f;
		CoM.localPosition = tempPos;

		coll_frontWheel.motorTorque = 0f;
		coll_frontWheel.brakeTorque = 0f;
		coll_rearWheel.motorTorque = 0f;
		coll_rearWheel.brakeTorque = 0f;
		m_body.centerOfMass = new Vector3 (CoM.localPosition.x, CoM.localPosition.y, CoM.localPosition.z);
		BikerAnim.ba.resetbiker();
	}


	/// <summary>
	/// Hides popupcontinue and places the bike at the fixed start point and heading whatever bpos
	/// holds. The rest of the reset matches resetbike.
	/// </summary>
	public void resetsamebike(){
		crashed = false;
		popupcontinue.SetActive(false);
		if (bpos) {
			transform.position = new Vector3 (158, 1f, 65);
			transform.rotation = Quaternion.Euler(0,180f,0);
		}
		else {
			transform.position = new Vector3 (158, 1f, 65);
			transform.rotation = Quaternion.Euler(0,180f,0);
		}

		m_body.velocity = Vector3.zero;
		m_body.angularVelocity = Vector3.zero;
		Vector3 tempPos = CoM.localPosition;
		tempPos.x = 0f;
		tempPos.y = normalCoM;
		tempPos.z = 0f;
		CoM.localPosition = tempPos;

		coll_frontWheel.motorTorque = 0f;
		coll_frontWheel.brakeTorque = 0f;
		coll_rearWheel.motorTorque = 0f;
		coll_rearWheel.brakeTorque = 0f;
		m_body.centerOfMass = new Vector3 (CoM.localPosition.x, CoM.localPosition.y, CoM.localPosition.z);
		BikerAnim.ba.resetbiker();
	}
}
