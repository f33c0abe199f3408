using UnityEngine;

/// <summary>
/// Drives one truck from player input or from the waypoint path, and keeps its race state
/// (checkpoint index, laps, timers) in step with game_manager_script and truckClassReference.
/// </summary>
public class Vehicle : MonoBehaviour
{
	public Transform[] array3dp;
	private int array3Length;

	public truckClass truckClassReference;
	/// <summary>
	/// Index into array3dp of the waypoint last found nearest; getNearest moves it by at most one
	/// step per call.
	/// </summary>
	private int nearestID = 0;
	private GameObject go;
	private game_manager_script scpt;
	private bool firstTime = true;
	/// <summary>
	/// Index of the next checkpoint to hit; it starts at the number of checkpoints, so the first
	/// pass through checkpoints[0] counts as crossing the start line.
	/// </summary>
	private int check;

	//Global varianble declaration
	private Wheel[] wheels;

	public float suspensionRange = 0.1f;
	public float suspensionDamper = 50;
	public float suspensionSpringFront = 18500;
	public float suspensionSpringRear = 9000;

	public Transform centerOfMassObj;
	/// <summary>
	/// Static, so anim reads steer and throttle from here; they hold the player's truck's input, and
	/// vehicleia swaps its own in only while it drives.
	/// </summary>
	public static float throttle = 0.0f;
	public static float steer = 0.0f;
	public float steeringreduction;

	private bool handbrake;
	private float characterPos;
	private bool brake;

	public GameObject brakeObject;

	//Gearbox variables
	public float[] gearArray;
	private int currentGear;
	public float downgradeGearLimit = 2000;
	public float upgradeGearLimit = 5000;
	public float Bikepower = 100;
	private float backWheelRPM;
	private float minSpeed;
	public float maxEngineRPM = 10000;
	public float maxSpeed = 160;

	//Aerodynamics / Other variables
	private float engineRPM;
	private float clutchedEngineRPM;
	private float currentEnginePower; //The current power being put out by the engine

	private float currentSpeed;

	private WheelFrictionCurve wfc;
	private WheelFrictionCurve wfcS;
	public Transform[] frontWheels;
	public Transform[] rearWheels;

	//Wheel transform/collider references
	private Transform transfFR;
	private Transform transfFL;
	private Transform transfBR;
	private Transform transfBL;
	private WheelCollider collidFR;
	private WheelCollider collidFL;
	private WheelCollider collidBR;
	private WheelCollider collidBL;

	//Brake particles var
	public GameObject partL;
	private ParticleEmitter partLEmitter;
	public GameObject partR;
	private ParticleEmitter partREmitter;

	//Skidmark var
	private Skidmarks skidmarks;

	//Others
	private float resetTimer = 0.0f;
	private bool canSteer = false;
	private bool canDrive = false;

	//Sounds
	private float generalVolume = 0;
	private float fxVolume;
	public AudioSource engineIdleSrc;
	public AudioSource engineLowOnSrc;
	public AudioSource engineHighOnSrc;
	public AudioSource engineLowOffSrc;
	public AudioSource chocLow;
	public AudioSource chocHigh;
	public GameObject chocFX;

	//Others
	protected bool initRaceTruck = true;

	private Transform tarjette;
	private Transform tarjette2;
	private GameObject tarjetteGO;
	private GameObject tarjette2GO;

	private float timer;
	protected float initTime = 0;
	protected float lapTimer;
	protected float initLapTime = 0;
	private int lapNum;
	protected bool endRace;

	public GameObject bodyObj;
	public GameObject cockpitObj;

	private bool externalCam = true;

	/// <summary>
	/// Runs before any Start, so the waypoints must already be set in the Awake of m; Awake order
	/// across objects is not fixed by this code.
	/// </summary>
	public void Awake () {
		array3dp = game_manager_script.waypoints;
		array3Length = array3dp.Length;
		brakeObject.active = false;
		cockpitObj.SetActiveRecursively(false);
		externalCam = true;
	}

	public void Start()
	{
		// Fills wheels, which Main must allocate first; the remaining setup indexes wheels[0..3],
		// so four wheels, fronts first, are assumed.
		SetupWheelColliders(); //Creates colliders
		SetupCenterOfMass(); //Sets the center of mass if it has been overwritten
		InitalizeGearBox(); //Sets the min speed at which the vehicle can shift up
		InitparticlesBrake();
		SetupCenterOfMass();
		
		tarjetteGO = new GameObject();
		tarjette2GO = new GameObject();
		tarjette = tarjetteGO.transform;
		tarjette2 = tarjette2GO.transform;
		
		go = GameObject.Find("game_manager");
	   	scpt = go.GetComponent<game_manager_script>();
	   	check = game_manager_script.checkpoints.Length;
	   	
	   	skidmarks = GameObject.FindWithTag("skidmark").GetComponent<Skidmarks>();
		fxVolume = scene_manager_script.volumeFx;
		generalVolume = 0;
		// Gives a forward shove at spawn, then initSound fades the volume in from zero.
		initPush();
		initSound();
		chocFX.active = false;
		InitializeWheelVars();
	}

	public void initPush()
	{
		rigidbody.AddRelativeForce(Vector3.forward*2000000);
	}

	public void initSound()
	{
		// Raises generalVolume by 0.01 every 0.01 s until it reaches the general volume, so a
		// level of 1 takes about 100 steps, roughly one second.
		if(generalVolume<scene_manager_script.volumeGeneral) 
		{
			generalVolume +=0.01f;
			Invoke("initSound",0.01f);
		}
	}

	public virtual void Update () 
	{
		// During the start phase the truck follows the waypoints at no more than 60 km/h; once
		// raceInit goes false it gets full speed and the race and lap timers start.
		if(initRaceTruck)
		{
			GetAutomaticInput();
			maxSpeed = 60;
			if(!game_manager_script.raceInit)
			{
				maxSpeed = 160;
				initRaceTruck = false;
				startTimer();
				scpt.startTimer();
				scpt.stopLapTimer();
				scpt.startLapTimer();
				stopLapTimer();
				startLapTimer();
			}
		}
		else if(endRace)
		{
			GetAutomaticInput();
			maxSpeed = 60;
		}
		else GetInput();
			
		Drive();
		scpt.vitesse = Mathf.FloorToInt(currentSpeed);
		// The race ends after lapMax+1 start-line crossings, because the first crossing only
		// starts lap counting; gameMode 1 never ends here. The time and place are taken once.
		if(lapNum == game_manager_script.lapMax+1 && scene_manager_script.gameMode != 1 && !endRace)
		{
			endRace = true; 
			// Setting initTime to 0 freezes timer at its final value, since 0 stands for "not
			// running".
			initTime=0;
			scene_manager_script.score = timer;
			scene_manager_script.pos = truckClassReference.rank;
		}
		if(initTime!=0)
		{
			timer = Time.time - initTime;
			truckClassReference.totalTime = timer;
		}
		if(initLapTime!=0) lapTimer = Time.time - initLapTime;
		
		if(externalCam != gui_script.camExt)
		{
			externalCam = gui_script.camExt;
			if(externalCam) camOut();
			else camIn();
		}
	}

	/// <summary>
	/// One frame of driving from the current throttle and steer; vehicleia drives with it too.
	/// </summary>
	public void Drive()
	{
		// Forward velocity in m/s times 3.6 gives km/h; it is negative when reversing.
		currentSpeed = transform.InverseTransformDirection(rigidbody.velocity).z * 3.6f;
		Check_If_Car_Is_Flipped(); //Next few lines calculate general values utilized in later calculations
		ApplySteering();
		SoundManager();
		UpdateGears();
		getNearest();
		ApplyThrottle(); //Applies throttle
		UpdateWheelGraphics();
	}

	public void FixedUpdate(){ApplyStabilizator(); }

	public void camIn()
	{
		cockpitObj.SetActiveRecursively(true);
		bodyObj.SetActiveRecursively(false);
	}

	public void camOut()
	{
		cockpitObj.SetActiveRecursively(false);
		bodyObj.SetActiveRecursively(true);
	}

	public void OnTriggerEnter(Collider other)
	{
		// Checkpoint 0 counts only after every other checkpoint has been passed in order, which
		// blocks shortcuts; check runs from 1 to the number of checkpoints, where all are passed.
		if(other==game_manager_script.checkpoints[0] && check == game_manager_script.checkpoints.Length)
		{
			// The first crossing is the race start, so no lap time is stored.
			countPlayerLap(!firstTime);
			if(firstTime) firstTime = false;
			else 
			{
				stopLapTimer();
				startLapTimer();
			}
			check = 1;
			lapNum++;
			truckClassReference.lap = truckClassReference.lap+1;
		}
		else if(check < game_manager_script.checkpoints.Length && other == game_manager_script.checkpoints[check]) check++;
	}

	/// <summary>
	/// The player's share of a lap: the HUD lap timer (not on the first crossing) and
	/// game_manager_script.lapNum. vehicleia keeps its laps to itself.
	/// </summary>
	public virtual void countPlayerLap(bool timed)
	{
		if(timed)
		{
			scpt.stopLapTimer();
			scpt.startLapTimer();
		}
		game_manager_script.lapNum++;
	}

	public void OnCollisionEnter(Collision col)
	{
		// Impact effects and sounds play only against layer 8.
		if(col.gameObject.layer==8)
		{
			chocFX.transform.position = col.contacts[0].point;
			chocFX.active = true;
			
			// A hit over 25 plays both sounds, since both checks are independent; volume grows
			// with impact speed, so 50 gives 0.35 times the base volume for the high one.
			if(col.relativeVelocity.magnitude > 25)
			{
				chocHigh.volume = fxVolume*generalVolume*col.relativeVelocity.magnitude*0.007f;
				chocHigh.Play();
			}
			if(col.relativeVelocity.magnitude > 8)
			{
				chocLow.volume = fxVolume*generalVolume*col.relativeVelocity.magnitude*0.01f;
				chocLow.Play();
			}
		}
	}

	public void OnCollisionExit(Collision col)
	{
		chocFX.active = false;
	}
	public void InitalizeGearBox () 
	{
		// (2*wheels[1].collider.radius*PI) is the wheel circumference, RPM Equations
		//The 60 is for (60 minutes in an hour), while min speed is in km/hr
		minSpeed = (2 * wheels[1].collider.radius * Mathf.PI *(1000/gearArray[0]))* 0.060f;
	}

	//Input - Sets the initial particle emitter values
	public void InitparticlesBrake() 
	{
		partLEmitter = partL.particleEmitter;
		partREmitter = partR.particleEmitter;
	}

	public void SetupWheelColliders()
	{
		SetupWheelFrictionCurve(); //Sets up the wheel friction curve

	    int i = 0;

		foreach (Transform wheelTransform in this.frontWheels) //Loops through all the front wheels
		{
			// Front wheels take the lower indices; InitializeWheelVars and ApplySteering rely on 0
			// and 1 being front and 2 and 3 being rear.
			wheels[i] = SetupWheel(wheelTransform, true);
			i++;
		}
		foreach (Transform wheelTransform in this.rearWheels) //Loops through all the rear wheels
		{
			wheels[i] = SetupWheel(wheelTransform, false);
			i++;
		}
	}

	public void SetupWheelFrictionCurve () {
		wfc = new WheelFrictionCurve();
		//Extremum slip
		//How much the wheel slips relative to the ground before skidding
		this.wfc.extremumSlip  = 0.5f;
		//Extremum value
		//The grip of the wheel at its extremum slip
		this.wfc.extremumValue = 150f;
		//Asymptote slip
		//How much the wheel slips relative to the ground before skidding at a gradual pace
		this.wfc.asymptoteSlip  = 1f;
		//Asymptote value
		//The grip of the wheel at its asymptote slip
		this.wfc.asymptoteValue = 70f;
		//Multiplier for of the xy axises of the wheel friction, making it stiffer or loose
		this.wfc.stiffness  = 7f;
		//For the Sideways
		wfcS = new WheelFrictionCurve();
		this.wfcS.extremumSlip  = 3f;
		this.wfcS.extremumValue = 160f;
		this.wfcS.asymptoteSlip  = 8f;
		this.wfcS.asymptoteValue = 70f;
		this.wfcS.stiffness  = 7f;
	}

	//Parents the wheels, sets position/size, adds components, then returns the wheel
	public Wheel SetupWheel (Transform wheelTransform, bool isFrontWheel) 
	{
		//Create the wheel collider gameobject
			GameObject wheelColliderGO = new GameObject(wheelTransform.name + " Collider");
			// Layer 11 for the wheel collider objects.
			wheelColliderGO.layer = 11;
			
		//Set the position/rotation of the wheelcollider GO to the wheel transform
			wheelColliderGO.transform.position = wheelTransform.position;
			wheelColliderGO.transform.parent = this.transform;
			wheelColliderGO.transform.rotation = wheelTransform.rotation;
			
		//Create a reference wheelcollider and set its position to the wheel transform's
			WheelCollider wheelCollider = wheelColliderGO.AddComponent<WheelCollider>();
		
		//Set the suspension ragne, stiffness, damper, and bias
			wheelCollider.suspensionDistance = suspensionRange;
			JointSpring spring = wheelCollider.suspensionSpring;
			if(isFrontWheel) spring.spring = suspensionSpringFront;
			else spring.spring = suspensionSpringRear;
			
			spring.damper = suspensionDamper;
			wheelCollider.suspensionSpring = spring;
		
		//Create a wheel object to hold the wheel graphic and particle system
			Wheel wheel = new Wheel();
			wheel.collider = wheelCollider;
			wheel.colliderObject = wheelCollider.transform;
			
		//Set the wheelFrictionCurves
			wheelCollider.forwardFriction = wfc;
			wheelCollider.sidewaysFriction = wfcS;
			
		//Set the wheelgraphics
			wheel.wheelGraphic = wheelTransform;
			
		//Create a wheelhit object
			wheel.wheelHit = new WheelHit();
			
		//Set the wheelcollider's radius to the wheel's size
			wheel.collider.radius = wheel.wheelGraphic.renderer.bounds.size.y/2;
			
		//Create a steer wheel
		//We need to create a gameobject that we can rotate, so we create a new GO with the name SteerColumn and position it
			if(isFrontWheel) {
				wheel.steerWheel = true;
				// The graphic is put under a separate steer column so the steer yaw on the parent
				// stays apart from the roll about X that UpdateWheelGraphics applies to the wheel
				// itself.
				wheelColliderGO = new GameObject(wheelTransform.name + " Steer Column");
				wheelColliderGO.transform.position = wheelTransform.position;
				wheelColliderGO.transform.rotation = wheelTransform.rotation;
				wheelColliderGO.transform.parent = this.transform;
				wheelTransform.parent = wheelColliderGO.transform;
			}
			else
				wheel.driveWheel = true;
		
			return wheel;
	}

	//Sets the center of mass if it has been set
	public void SetupCenterOfMass () 
	{ 
		rigidbody.centerOfMass = centerOfMassObj.localPosition; 
	}  
	public void InitializeWheelVars () 
	{
		// Index 1 is front right and 3 is back right, which assumes the right wheel is listed
		// second in frontWheels and rearWheels.
		transfFR = wheels[1].collider.transform;
		transfFL = wheels[0].collider.transform;
		transfBR = wheels[3].collider.transform;
		transfBL = wheels[2].collider.transform;
		
		collidFR = wheels[1].collider;
		collidFL = wheels[0].collider;
		collidBR = wheels[3].collider;
		collidBL = wheels[2].collider;	
	}
	public void GetInput () {
		//Throttle = Value between 1 and -1
		//For steering
		throttle = InputManagerIphone.throttle;
		steer =  InputManagerIphone.steer;
	}

	public void GetAutomaticInput()
	{
		float sensitivity = 0.02f;
		float cs = 1;
		
		moveTar1();
		
		// Adds the local offsets of the near target (2 ahead) and the far target (6 ahead);
		// dividing x by 8 and clamping gives full lock at a combined sideways offset of 8.
		Vector3 localTarget = this.transform.InverseTransformPoint(tarjetteGO.transform.position) + this.transform.InverseTransformPoint(tarjette2GO.transform.position);
		
		// cs is reset every call, so the damping carries no velocity from frame to frame.
		steer = Mathf.SmoothDamp(steer, Mathf.Clamp(localTarget.x/8, -1,1), ref cs, sensitivity);
	}

	//Check if the vehicle is flipped
	public void Check_If_Car_Is_Flipped () 
	{
		// A roll between 80 and 280 degrees means the truck is on its side or its roof; after 5 s
		// of this it is righted.
		if(this.transform.localEulerAngles.z > 80 && this.transform.localEulerAngles.z < 280) //Checks if the vehicle is vertical
			resetTimer += Time.deltaTime; //Adds to the restTimer - RT
		else 
			resetTimer = 0; //Resets RT

		if(resetTimer > 5f) //If RT is higher then X, call flipCar()
			FlipCar();
	}

	public void FlipCar () //Flips the car
	{
		// LookRotation with the default up keeps the heading but clears roll.
		this.transform.rotation = Quaternion.LookRotation(this.transform.forward); //Sets the car's rotation so its level with the world, but still facing the same global direction
		this.transform.position = this.transform.position + Vector3.up * 0.5f; //Bumps the car up slightly
		this.rigidbody.velocity = Vector3.zero;  //Resets the car's velocity
		this.rigidbody.angularVelocity = Vector3.zero; //Resets the car's angluarVelocity
		resetTimer = 0;
		currentEnginePower = 0;
	}

	public void UpdateWheelGraphics () //Updates the wheel graphics position/rotation & creates skidmarks
	{
		int i = -1;
		foreach (Wheel wheel in wheels) //Loop through each wheel collider in the wheel array
		{
			i++;
			WheelCollider wheelCollider = wheel.collider;
			WheelHit wheelHit = wheel.wheelHit;
			
			if(wheelCollider.GetGroundHit(out wheelHit)) //Retrieve the wheel's ground hit and check if it is grounded
			{
				//Set the wheel graphic's positions/rotations to the collider's positions/rotations
				wheel.wheelGraphic.position = new Vector3(wheel.colliderObject.position.x, wheelHit.point.y + 0.5f, wheel.colliderObject.position.z);

				// A dynamic friction of exactly 0.25 marks a surface type that gets stiffer grip;
				// ApplyStabilizator skips its drag force on the same value.
				if (wheelHit.collider.material.dynamicFriction == 0.25f)
				{
					WheelFrictionCurve forwardCurve = wheelCollider.forwardFriction;
					forwardCurve.stiffness = 9f;
					wheelCollider.forwardFriction = forwardCurve;
					WheelFrictionCurve sidewaysCurve = wheelCollider.sidewaysFriction;
					sidewaysCurve.stiffness = 11f;
					wheelCollider.sidewaysFriction = sidewaysCurve;
				}
				else
				{
					WheelFrictionCurve forwardCurve = wheelCollider.forwardFriction;
					forwardCurve.stiffness = 5f;
					wheelCollider.forwardFriction = forwardCurve;
					WheelFrictionCurve sidewaysCurve = wheelCollider.sidewaysFriction;
					sidewaysCurve.stiffness = 7f;
					wheelCollider.sidewaysFriction = sidewaysCurve;
				}
				
				Vector3 tmpTransform;
				
				float sidewaysSlip = Mathf.Abs(wheelHit.sidewaysSlip); //Vehicle slip rate on the side - drifting
				float forwardsSlip = Mathf.Abs(wheelHit.forwardSlip); //Vehicle slip rate in the front - Burnout
				float skidLimit = 6f;
				float skidLimit2 = 0.5f;
				
				//Creates a skidmark
				tmpTransform = new Vector3(0,0.1f,0);
				// Rear skidmarks are offset sideways, 0.2 to one side for index 2 and 0.2 to the
				// other for index 3, so they sit under the rear tyres.
				if(i==2)
					tmpTransform = new Vector3(0.2f,0.13f,0);
				if(i==3)
					tmpTransform = new Vector3(-0.2f,0.13f,0);
				// Front wheels need more slip before they mark, and leave a fainter mark.
				if(wheel.steerWheel)
				{
					skidLimit=9f;
					skidLimit2=0.3f;
				}

				// The mark is pushed ahead by one frame of velocity so it lines up with the wheel
				// after the physics step.
				if(sidewaysSlip > skidLimit && skidmarks!=null)
				wheel.lastSkidMark = skidmarks.AddSkidMark(transform.TransformPoint(transform.InverseTransformPoint(wheelHit.point) + tmpTransform) + rigidbody.velocity * Time.deltaTime, -wheelHit.normal, (sidewaysSlip - skidLimit)*2, wheel.lastSkidMark ,skidLimit2);
				else if(forwardsSlip > skidLimit && skidmarks!=null)
					wheel.lastSkidMark = skidmarks.AddSkidMark(transform.TransformPoint(transform.InverseTransformPoint(wheelHit.point) + tmpTransform) + rigidbody.velocity * Time.deltaTime, -wheelHit.normal, (forwardsSlip - skidLimit)*2, wheel.lastSkidMark ,skidLimit2);
				else
					wheel.lastSkidMark = -1;
			}
			else
			{
				wheel.wheelGraphic.position = wheelCollider.transform.position + new Vector3(0,-suspensionRange,0);
			}
			
			//Additionally rotate the steering wheels relative to the max angle and the current speed
			if (wheel.steerWheel) 
			{
				Vector3 tmpVector = wheel.wheelGraphic.parent.localEulerAngles;
				// Steer angle shrinks with speed: at a speed equal to steeringreduction the limit
				// is 22.5 degrees, not 45.
				tmpVector.y = steer * (45 / (1 + Mathf.Abs(currentSpeed) / steeringreduction));
				wheel.wheelGraphic.parent.localEulerAngles = tmpVector;
			}
			
			// rpm times 360/60 gives degrees per second.
			wheel.wheelGraphic.Rotate(wheelCollider.rpm * 6 * Time.deltaTime,0,0);
		}
	}

	public void UpdateGears () 
	{
		// Engine RPM is taken from wheel 2 only, the first rear wheel.
		Wheel tmpWheel = wheels[2];
		backWheelRPM = tmpWheel.collider.rpm; //Stores the back wheel's RPMs
		engineRPM = backWheelRPM * gearArray[currentGear]; //engineRPMs is calculated through the back wheel's RPMs * gear value
		// Power falls with speed: at 80 km/h it is half of Bikepower.
		currentEnginePower = Bikepower / (1 + currentSpeed / 80);//Applies engine power

		//The if statements shift up & down through the gears
		if (engineRPM < downgradeGearLimit && currentGear != 0) //If in higher gear than 0, and engineRPM is lower than the downgrade limit
			currentGear--; //Go to a lower gear value
		else //Otherwise
			if (engineRPM > upgradeGearLimit && currentGear != gearArray.Length - 1) //If not in the last gear, and engineRPM is higher than the upgrade limit
				currentGear++; //Upgrade gear
	}

	public void CalculateState() //Checks if vehicle is grounded to wheel colliders
	{
		canDrive = false; //Can Drive varies with the collider grounding
		canSteer = false; //Can Steer varies with the collider grounding
		
		foreach (Wheel wheel in wheels)
		{
			if(wheel.collider.isGrounded)
			{
				if (wheel.steerWheel) 
					canSteer = true;
				if (wheel.driveWheel) 
					canDrive = true;
			}
		}
	}

	//Makes truck move up and go faster or slow down
	public void ApplyThrottle()
	{
		float tmpMotorTorque = 0;
		float tmpBrakeTorque = 0;

		//Throttle/brake controls
		//If braking
		if(Mathf.Sign(throttle) < 0 && currentSpeed > 0)
		{//Slows you down through braking torque
			if(!brake)
			{
				brakeObject.active = true;
				brake = true;
			}
			// Braking scales with how hard the reverse input is: -1 gives 300.
			tmpBrakeTorque = -throttle * 300; //-input key multiple by smooth value
			
			if(currentSpeed > 70)
			{
					partLEmitter.emit=true;
					partREmitter.emit=true;
			}
			else
			{
					partLEmitter.emit=false;
					partREmitter.emit=false;
			}
		}
		else
		{//Buildup motor torque
			partLEmitter.emit=false;
			partREmitter.emit=false;
			if(brake)
			{
				brakeObject.active = false;
				brake = false;
			}
		}
		
		if(Mathf.Sign(throttle) > 0 && currentSpeed < maxSpeed) //Speed limit
			tmpMotorTorque = throttle * currentEnginePower;
		else if(Mathf.Sign(throttle) < 0 && currentSpeed <= 0 && currentSpeed > -20) tmpMotorTorque = throttle * currentEnginePower;


		WheelCollider tmpWheelCollider;
		
		foreach (Wheel wheel in wheels)
		{
			tmpWheelCollider = wheel.collider;
			if (wheel.driveWheel) //If it is a drive wheel,	
				tmpWheelCollider.motorTorque = tmpMotorTorque;	 //Sets motor torque to the motor torque value
			tmpWheelCollider.brakeTorque = tmpBrakeTorque; //Sets brake torque
		}
	}

	//Applies downward stabalizer force so the vehicle doesn't flip too easily
	public void ApplyStabilizator()
	{
		WheelHit hit;
		float travelFL = 1.0f;
		float travelFR = 1.0f;
		float travelBR = 1.0f;
		float travelBL = 1.0f;
		
		float antiRoll = 150000.0f;
		
		// Drag against the velocity, applied at each grounded wheel, except on surfaces with
		// friction 0.25.
		Vector3 vel = -(rigidbody.velocity*500);
		
		bool groundedFL = collidFL.GetGroundHit(out hit); //returns true/false to see if the front left wheel is grounded
		if(groundedFL) 
		{
			// Travel is 1 when a wheel is in the air; the offset of 0.5 and factor of 4 map the
			// contact depth onto that scale.
			travelFL = (-transfFL.InverseTransformPoint(hit.point).y - 0.5f) * 4;
				if(hit.collider.material.dynamicFriction != 0.25f )
				{
					rigidbody.AddForceAtPosition(vel, transfFL.position);
				}
		}
		bool groundedFR = collidFR.GetGroundHit(out hit); //returns true/false to see if the front right wheel is grounded
		if(groundedFR) 
		{
			travelFR = (-transfFR.InverseTransformPoint(hit.point).y - 0.5f) * 4;
				if(hit.collider.material.dynamicFriction != 0.25f )
				{
					rigidbody.AddForceAtPosition(vel, transfFR.position);
				}
		}
		
		bool groundedBL = collidBL.GetGroundHit(out hit); //returns true/false to see if the back left wheel is grounded
		if(groundedBL) 
		{
			travelBL = (-transfBL.InverseTransformPoint(hit.point).y - 0.5f) * 4;
				if(hit.collider.material.dynamicFriction != 0.25f )
				{
					rigidbody.AddForceAtPosition(vel, transfBL.position);
				}
		}
		bool groundedBR = collidBR.GetGroundHit(out hit); //returns true/false to see if the back right wheel is grounded
		if(groundedBR) 
		{
			travelBR = (-transfBR.InverseTransformPoint(hit.point).y - 0.5f) * 4;
				if(hit.collider.material.dynamicFriction != 0.25f )
				{
					rigidbody.AddForceAtPosition(vel, transfBR.position);
				}
		}

		float discount = 0.25f;
		// Side-to-side and front-to-back travel differences push the wheels back level; the
		// front-to-back terms take a quarter of the weight.
		float antiRollF = (travelFL - travelFR) * antiRoll;
		float antiRollR = (travelBL - travelBR) * antiRoll;
		float antiRollLeft = (travelFL - travelBL) * antiRoll*discount;
		float antiRollRight = (travelFR - travelBR) * antiRoll*discount;
		
		if(groundedFL) rigidbody.AddForceAtPosition(transfFL.up * -(antiRollF-antiRollLeft), transfFL.position); 
		if(groundedFR) rigidbody.AddForceAtPosition(transfFR.up * (antiRollF+antiRollRight), transfFR.position); 
		if(groundedBL) rigidbody.AddForceAtPosition(transfBL.up * -(antiRollR-antiRollLeft), transfBL.position); 
		if(groundedBR) rigidbody.AddForceAtPosition(transfBR.up * (antiRollR+antiRollRight), transfBR.position); 
	}

	//Sets the steer angle of the front wheels from the steering input and the current speed
	public void ApplySteering () 
	{
		wheels[0].collider.steerAngle = (45 / (1 + Mathf.Abs(currentSpeed) / steeringreduction))*steer;
		wheels[1].collider.steerAngle = (45 / (1 + Mathf.Abs(currentSpeed) / steeringreduction))*steer;
	}

	//Puts the sounds thorugh their paces - Sound Functions - Front RPM Revs
	public void SoundManager()
	{
		float sing = engineRPM/maxEngineRPM;
			
		// sing is engine RPM as a share of max RPM; idle fades out as it nears 0.5, and the
		// on-throttle sounds scale with throttle.
		engineIdleSrc.volume = (1-Mathfx.Sinerp(0, 1,Mathf.Clamp(sing*2,0,1)))*fxVolume*generalVolume;
			engineIdleSrc.pitch = Mathfx.Lerp(0.9f,1.1f,sing, true);
			
		engineLowOnSrc.volume = Mathfx.Parerp(0, 1,Mathf.Clamp(sing+0.2f,0,1))*throttle*fxVolume*generalVolume ;
			engineLowOnSrc.pitch = Mathfx.Lerp(0.8f,1.2f, sing, true);
			
		engineHighOnSrc.volume = Mathfx.Sinerp(0, 1,Mathf.Clamp(sing*2-0.1f,0,1))*throttle*fxVolume*generalVolume;
			engineHighOnSrc.pitch = Mathfx.Lerp(0.4f,0.8f, sing, true);
			
		engineLowOffSrc.volume = Mathfx.Sinerp(0, 1,Mathf.Clamp(sing*4-0,0,1))*(0.8f-Mathf.Clamp(throttle,0,0.8f))*fxVolume*generalVolume;
			engineLowOffSrc.pitch = Mathfx.Lerp(0.8f,1.2f, sing, true);
	}

	/// <summary>
	/// Only looks at the waypoints next to the current one, so it follows the path; a fast truck or
	/// a large skip can fall behind the true nearest point.
	/// </summary>
	public int getNearest()
	{
		int index = nearestID+1;
		if(index >array3Length-1) index=0;
		
		
		Vector3 pos = array3dp[index].position;
		Vector3 position = transform.position;

		float sDist = Vector3.Distance(array3dp[nearestID].position,position);
		float dist = Vector3.Distance(pos,position);
		
		float dista = sDist;
		
		if(dist < sDist)
		{
			nearestID=index;
			dista = dist;
		}
		else
		{
			int index2 = nearestID-1;
			// When stepping back from index 0 it wraps to the second-to-last waypoint, not the
			// last.
			if(index2 <0)
				index2 = array3Length-2;
				
			float dist2 = Vector3.Distance(array3dp[index2].position, position);
			
			if(dist2 < sDist)
			{
				nearestID=index2;
				dista = dist2;
			}
			
		
		}
		truckClassReference.curvePoint = nearestID;
		truckClassReference.curvePointDist = dista;
		return nearestID;
	}

	public void moveTar1()
	{
		int n1 = getNearest();
		// Targets 2 and 6 waypoints ahead, wrapped round the end of the loop.
		int n2 = n1+2;
		int n3 = n1+6;

		float r = 0;

		if(n2 > array3Length-1)
			n2 = -array3Length+n1+2;
		if(n3 > array3Length-1)
			n3 = - array3Length+n1+6;

		tarjetteGO.transform.position = array3dp[n2].transform.position;
		tarjette2GO.transform.position = array3dp[n3].transform.position;

		float abs = Mathf.Abs(transform.InverseTransformPoint(tarjette2GO.transform.position).x);

		// Target speed drops by 6 km/h for each unit of sideways offset of the far target,
		// starting from 170.
		float ltmpperspeed = Mathf.Abs(170-(abs*6));

		if(currentSpeed < ltmpperspeed)
		{
			// r is new on each call, and a random smoothing time makes each AI truck behave a
			// little differently.
			throttle = Mathf.SmoothDamp(throttle,1,ref r, Random.Range(0.02f, 0.18f));
		}
		else
		{
			throttle = Mathf.SmoothDamp(throttle,-1,ref r, Random.Range(0.01f, 0.14f));
		}


	}


	public void startTimer()
	{
		initTime = Time.time;
	}


	public void startLapTimer()
	{
		initLapTime = Time.time;
	}

	public void stopLapTimer()
	{
		// A lap time of 0 means the lap timer was not running, so it is never taken as a best lap.
		if(lapTimer <= truckClassReference.bestLap && lapTimer!= 0)
			truckClassReference.bestLap = lapTimer;
		initLapTime = 0;
		lapTimer = 0;
	}

	//Sets the wheels array
	public void Main () { wheels = new Wheel[frontWheels.Length + rearWheels.Length]; }
}
