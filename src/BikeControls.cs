using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;



public class BikeControls : MonoBehaviour {


	GameObject worldController;

    //player preferences vars
    String bikeselection;
    float trunkTorque;
    float motorSpeed;
    float motorTorque;
    float bikeStrengthMultiplier = 1f;
    float angularDragThrottleOn = 0f;
    float angularDragThrottleOff = 0f;
    int powerLevel;
    int energyLevel;
    public float strengthLevel;

    float trunkSpeedMultiplier = 1f;
    float trunkSpeedAssist = 0.5f;
    float trunkSpeedXY;
    float trunkAngle;
    float trunkAngleMultiplier = 1f;
    float trunkAngleAssist = 0.5f;
    float trunkAngleTemp;

    float angleStabilization = 0.5f;

    float energyMultiplier = 1f;

    //components
    GameObject trunk;
    GameObject frontWheel;
    Rigidbody2D trunkRigidBody;
    Rigidbody2D frontWheelRigidBody;
    WheelJoint2D[] wheelJoints;
    WheelJoint2D rearWheelJoint;
    JointMotor2D jointRearMotor;

    //bool states
    bool uiButtonsUsed = false;
    bool gasButtonDownBool = false;
    bool brakeButtonDownBool = false;
    int platform; //0 = other, 1 = android, 2 = iphone

    bool gasPressedFlag;
    bool gasReleasedFlag;

    //emissions vars
    public ParticleSystem gasSystem;
	ParticleSystem.EmissionModule em;
	ParticleSystem.MinMaxCurve c;

    //UI objects
    public GameObject buttonBrake;
    public GameObject buttonGas;

	public GameObject gasArrow;


	void Start (){

        if(Application.platform == RuntimePlatform.Android)
        {
			platform = 1;
		}
        else if(Application.platform == RuntimePlatform.IPhonePlayer)
        {
			platform = 2;
		}
        else
        {
			platform = 0;
		}

		worldController = GameObject.Find("WorldController");

		LoadSettings ();

		trunk = GameObject.Find ("trunk");
		frontWheel = GameObject.Find ("frontwheel");
		gasArrow.SetActive (false);

        //enables the blinking gas arrow tutorial hint if player count drive less than 3
        SetGasArrow();

		// Common scale factor applied to every energyMultiplier below.
		float t = 1.3f;


		gasSystem = GameObject.Find("Smoke Particle System").GetComponent<ParticleSystem>();


        //bike controls settings
        if (bikeselection.Equals ("Grand Pappa")) {

			// Tuning per model. A higher powerLevel lowers trunkTorque but raises motor speed and
			// torque. Example: powerLevel 5 gives 34 - 3 = 31 trunk torque and 730 + 190 = 920
			// motor speed.
			trunkTorque = 34f + powerLevel * -0.6f;
			motorSpeed = 730 + powerLevel * 38;
			motorTorque = 16 + powerLevel * 0.5f;
			bikeStrengthMultiplier = 0.0f;

            // Energy use shrinks with energyLevel. Example: level 5 gives 1.3 * (5.7 - 1.7) = 5.2.
            // A high enough level would make it zero or negative.
            energyMultiplier = 5.7f * t - energyLevel * 0.34f * t;
			trunkSpeedAssist = 4f;
			trunkAngleAssist = 0.8f;
			angleStabilization = 1.3f;

			angularDragThrottleOn = 3.0f;
			angularDragThrottleOff = 6.0f;

		} else if (bikeselection.Equals ("Retro Rider")) {

			trunkTorque = 27f + powerLevel * -1f;
			motorSpeed = 770 + powerLevel * 70;
			motorTorque = 20 + powerLevel * 0.35f;
			bikeStrengthMultiplier = 0.0f;

            energyMultiplier = 5.1f * t - energyLevel * 0.26f * t;
			trunkSpeedAssist = 4f;
			trunkAngleAssist = 0.5f;
			angleStabilization = 0.9f;

			angularDragThrottleOn = 7f;
			angularDragThrottleOff = 12f;

        } else if (bikeselection.Equals ("Custom Bike")) {

			trunkTorque = 28f + powerLevel * -0.2f;
			motorSpeed = 840f + powerLevel * 100f;
			motorTorque = 24 + powerLevel * 0.35f;
			// strengthLevel 5 gives 1 - 0.4 = 0.6; levels above 12.5 make it negative.
			bikeStrengthMultiplier = 1f - strengthLevel * 0.04f * 2f;

            energyMultiplier = 4.7f * t - energyLevel * 0.22f * t;
			trunkSpeedAssist = 2.2f;
			trunkAngleAssist = 0.3f;
			angleStabilization = 0.8f;

			angularDragThrottleOn = 10f;
			angularDragThrottleOff = 15f;

        } else if (bikeselection.Equals ("Monster")) {

			trunkTorque = 33f + powerLevel * -0.4f;
			motorSpeed = 500f + powerLevel * 60f;
			motorTorque = 50f + powerLevel * 1f;
			bikeStrengthMultiplier = 0.7f - strengthLevel * 0.025f * 2f;

            energyMultiplier = 3.6f * t - energyLevel * 0.14f * t;
			trunkSpeedAssist = 2f;
			trunkAngleAssist = 0.6f;
			angleStabilization = 0.5f;

			angularDragThrottleOn = 10f;
			angularDragThrottleOff = 15f;


		} else if (bikeselection.Equals ("Street Racer")) {

			trunkTorque = 28f + powerLevel * -0.35f;
			motorSpeed = 1200f + powerLevel * 100f;
			motorTorque = 25f + powerLevel * 0.3f;
			bikeStrengthMultiplier = 0.48f - strengthLevel * 0.022f;

            energyMultiplier = 3.9f * t - energyLevel * 0.18f * t;
			trunkSpeedAssist = 1f;
			trunkAngleAssist = 0.4f;
			angleStabilization = 0.6f;

			angularDragThrottleOn = 10f;
			angularDragThrottleOff = 15f;


		} else if (bikeselection.Equals ("Mini Moto")) {

			trunkTorque = 16 + powerLevel * -1f;
			motorSpeed = 1500 + powerLevel * 100;
			motorTorque = 17 + powerLevel * 1f;
			bikeStrengthMultiplier = 1f - strengthLevel * 0.04f * 2f;

            energyMultiplier = 3.1f * t - energyLevel * 0.15f * t;
			trunkSpeedAssist = 4f;
			trunkAngleAssist = 0.3f;
			angleStabilization = 0.5f;

			angularDragThrottleOn = 10f;
			angularDragThrottleOff = 30f;

		
		} else if (bikeselection.Equals ("Trial Bike")) {

			trunkTorque = 30f + powerLevel * -0.8f;
			motorSpeed = 830 + powerLevel * 65;
			motorTorque = 28 + powerLevel * 0.6f;
			bikeStrengthMultiplier = 0.5f - strengthLevel * 0.033f;

            energyMultiplier = 2.9f * t - energyLevel * 0.18f * t;
			trunkSpeedAssist = 3f;
			trunkAngleAssist = 0.5f;
			angleStabilization = 0.5f;

			angularDragThrottleOn = 10f;
			angularDragThrottleOff = 15f;


		} else if (bikeselection.Equals ("Super Cross")) {

			trunkTorque = 30 + powerLevel * -0.3f;
			motorSpeed = 1250 + powerLevel * 190;
			motorTorque = 24 + powerLevel * 0.6f;
			bikeStrengthMultiplier = 0.6f - strengthLevel * 0.04f;

            energyMultiplier = 2.75f * t - energyLevel * 0.17f * t;
			trunkSpeedAssist = 2f;
			trunkAngleAssist = 0.5f;
			angleStabilization = 0.5f;

			angularDragThrottleOn = 10f;
			angularDragThrottleOff = 15f;

		
		} else if (bikeselection.Equals ("Quad Moto")) {

			trunkTorque = 13f + powerLevel * -1.5f;
			motorSpeed = 1200f + powerLevel * 60f;
			motorTorque = 50f + powerLevel * 1.1f;
			bikeStrengthMultiplier = 0.3f - strengthLevel * 0.02f;

            energyMultiplier = 2.75f * t - energyLevel * 0.24f * t;
			trunkSpeedAssist = 2f;
			trunkAngleAssist = 0.5f;
			angleStabilization = 0.5f;

			angularDragThrottleOn = 10f;
			angularDragThrottleOff = 15f;


		} else if(bikeselection.Equals("Super Sport")){

			trunkTorque = 33 + powerLevel * -0.4f;
			motorSpeed = 1400 + powerLevel * 50;
			motorTorque = 22 + powerLevel * 0.6f;
			bikeStrengthMultiplier = 0.8f - strengthLevel * 0.05f;
            energyMultiplier = 3f * t - energyLevel * 0.2f * t;
			trunkSpeedAssist = 1f;
			trunkAngleAssist = 0.4f;
			angleStabilization = 0.4f;

			angularDragThrottleOn = 10f;
			angularDragThrottleOff = 15f;

		} else if(bikeselection.Equals("Road Fighter")){
			

			trunkTorque = 35f + powerLevel * -0.3f;
			motorSpeed = 1350 + powerLevel * 50;
			motorTorque = 25f + powerLevel * 0.6f;
			bikeStrengthMultiplier = 0.8f - strengthLevel * 0.05f;

            energyMultiplier = 2.85f * t - energyLevel * 0.2f * t;
			trunkSpeedAssist = 1f;
			trunkAngleAssist = 0.4f;
			angleStabilization = 0.6f;

			angularDragThrottleOn = 10f;
			angularDragThrottleOff = 15f;

		}

		// Must run after the per-bike block so the world controller gets the selected values, not
		// the defaults.
		worldController.GetComponent<WorldController> ().SetBikeStrength (bikeStrengthMultiplier);

        worldController.GetComponent<WorldController>().energyMultiplier = energyMultiplier;

        //touch buttons
        uiButtonsUsed = false;
		gasButtonDownBool = false;
		brakeButtonDownBool = false;

		//components
		trunkRigidBody = trunk.GetComponent<Rigidbody2D>();
		frontWheelRigidBody = frontWheel.GetComponent<Rigidbody2D>();
		wheelJoints = trunk.GetComponents<WheelJoint2D> ();
		// Assumes the first WheelJoint2D on the trunk is the rear wheel; the order of the joints
		// on the object decides which wheel gets the motor.
		rearWheelJoint = wheelJoints[0];
		// JointMotor2D is a struct, so this is a copy; every change must be written back through
		// rearWheelJoint.motor to take effect.
		jointRearMotor = rearWheelJoint.motor;

	}


    //enables the blinking gas arrow tutorial hint if player count drive less than 3
    void SetGasArrow()
    {
        // Shows the hint only during the first three drives.
        if(PlayerPrefsManager.instance.countDrive < 3)
        {
            gasArrow.SetActive(true);
        }
    }


    //this sets the bike speed depending on the bike selected
    //the torques are reduced if a new pb is reached to make the game harder
    public void SetTrunkTorque()
    {

        // Applied on every call, so the reductions compound: two calls on a Retro Rider give 0.9 *
        // 0.95 squared, about 0.73 of the starting torque.
        trunkTorque = trunkTorque * 0.9f;
        motorTorque = motorTorque * 0.9f;

        if (bikeselection.Equals("Grand Pappa"))
        {
            trunkTorque = trunkTorque *  0.85f; 
            motorTorque = motorTorque* 0.85f;

        }
        else if (bikeselection.Equals("Retro Rider"))
        {
            trunkTorque = trunkTorque * 0.95f;
            motorTorque = motorTorque * 0.95f;

        }
        else if (bikeselection.Equals("Mini Moto"))
        {
            trunkTorque = trunkTorque * 0.9f;
            motorTorque = motorTorque * 0.9f;

        }
        else if (bikeselection.Equals("Custom Bike"))
        {
            trunkTorque = trunkTorque * 0.85f;
            motorTorque = motorTorque * 0.85f;

        }
        else if (bikeselection.Equals("Monster"))
        {
            trunkTorque = trunkTorque * 0.85f;
            motorTorque = motorTorque * 0.85f;

        }
        else if (bikeselection.Equals("Super Cross"))
        {
            trunkTorque = trunkTorque * 0.8f;
            motorTorque = motorTorque * 0.8f;

        }
        else if (bikeselection.Equals("Street Racer"))
        {
            trunkTorque = trunkTorque * 0.85f;
            motorTorque = motorTorque * 0.85f;

        }
        else if (bikeselection.Equals("Quad Moto"))
        {
            trunkTorque = trunkTorque * 0.8f;
            motorTorque = motorTorque * 0.8f;

        }
        else if (bikeselection.Equals("Trial Bike"))
        {
            trunkTorque = trunkTorque * 0.85f;
            motorTorque = motorTorque * 0.85f;

        }
        else if (bikeselection.Equals("Road Fighter"))
        {
            trunkTorque = trunkTorque * 0.8f;
            motorTorque = motorTorque * 0.8f;

        }

    }





    //this is triggered when the gas button has been pressed
	public void gasButtonDown()
        {
			uiButtonsUsed = true;
			gasButtonDownBool = true;

			// The press and release rotations must stay paired; an unmatched down or up leaves the
			// button tilted.
			buttonGas.transform.Rotate (35f, 0f, 0f);

        //switch to higher emission rate
			em = gasSystem.emission;
			c = em.rateOverTime;
			c.mode = ParticleSystemCurveMode.Constant;
			c.constantMin = 50f;
			c.constantMax = 50f;
			c.constant = 50f;
			em.rateOverTime = c;

    }


    //this is triggered when the gas button has been released
    public void gasButtonUp()
    {

			// Releasing one button keeps uiButtonsUsed while the other button is still held.
			uiButtonsUsed = brakeButtonDownBool;
			gasButtonDownBool = false;

			buttonGas.transform.Rotate (-35f, 0f, 0f);

        // switch to lower emission rate
			em = gasSystem.emission;
			c = em.rateOverTime;
			c.mode = ParticleSystemCurveMode.Constant;
			c.constantMin = 10f;
			c.constantMax = 10f;
			c.constant = 10f;
			em.rateOverTime = c;

    }


    //this is triggered when the brake button has been pressed
    public void brakeButtonDown()
    {
        uiButtonsUsed = true;
        brakeButtonDownBool = true;

        buttonBrake.transform.Rotate(35f, 0f, 0f);

    }


    //this is triggered when the brake button has been released
    public void brakeButtonUp()
    {
        uiButtonsUsed = gasButtonDownBool;
        brakeButtonDownBool = false;

        buttonBrake.transform.Rotate(-35f, 0f, 0f);

    }



    //main physics update function
    void FixedUpdate()
    {

		//keyboard controls
		if (platform == 0) {  //neither android nor iphone

			// Keyboard input is ignored while a touch button is held, so releasing a key cannot
			// cancel a held UI button.
			if (!uiButtonsUsed) {
				if (Input.GetKey (KeyCode.D)) {
					gasButtonDownBool = true;
				} else {
					gasButtonDownBool = false;
				}
				if (Input.GetKey (KeyCode.A)) {
					brakeButtonDownBool = true;
				} else {
					brakeButtonDownBool = false;
				}
			}

		}

        //if bike has no energy left the smoke system is stopped
		if (worldController.GetComponent<WorldController> ().energyOut) {
			gasSystem.Stop ();
		}

        //if player crashed or finished the track no gas or break is used - only physics system effect the bike
        if (worldController.GetComponent<WorldController>().playerCrashed || worldController.GetComponent<WorldController>().challengeFinished)
        {
            
            gasButtonDownBool = false;
            brakeButtonDownBool = false;

            if (worldController.GetComponent<WorldController>().energyOut)
            {
                gasSystem.Stop();
            }

        }

        //calculate angleMultiplier which is used tp manage bike stability
        trunkSpeedXY = Mathf.Abs (trunkRigidBody.velocity.x) + Mathf.Abs (trunkRigidBody.velocity.y);

        //the faster the bike drives the more stability it gets
        trunkSpeedMultiplier = 1f + trunkSpeedXY * 0.03f * trunkSpeedAssist;

        trunkAngle = trunk.transform.eulerAngles.z;

        // eulerAngles.z is always in 0..360, so tilts past 180 are not wrapped to negative values
        // here.
        if (trunkAngle > 0f && trunkAngle < 180f) {
            // Maps the tilt onto 0..1: 0 when the trunk points straight up at 90 degrees, 1 at 0
            // or 180. Example: angle 45 gives 45 * 0.0111 = 0.5.
            trunkAngleTemp = Mathf.Abs(trunkAngle - 90f) * 0.0111f; // 1/90 = 0.0111
            // Blends toward full torque as the tilt grows. With assist 0.5 and the trunk at 90
            // degrees the multiplier is 0.5; at 0 or 180 it is 1. The value is only updated for
            // angles between 0 and 180, otherwise the previous frame's value stays.
            trunkAngleMultiplier = 1f - trunkAngleAssist + trunkAngleTemp * trunkAngleAssist ;
        }

        //player is falling backwards => bike tilted back
        if (trunkAngle > 60f && trunkAngle < 100f) {
            //stabilization 
            trunkRigidBody.AddTorque((-20 - trunkAngle * 0.4f) * angleStabilization  * (1f - powerLevel * 0.04f)); 
        }
        //player is falling forwards => bike tilted forward
        else if (trunkAngle > 100f && trunkAngle < 200f) {
            //stabilization 
            trunkRigidBody.AddTorque((-35 - trunkAngle * 0.4f) * angleStabilization* (1f - powerLevel * 0.04f)); 
        }




        //switch to lower emission rate
		if (!gasButtonDownBool && !gasReleasedFlag) {
			gasReleasedFlag = true;
			gasPressedFlag = false;
			em = gasSystem.emission;
			c = em.rateOverTime;
			c.mode = ParticleSystemCurveMode.Constant;
			c.constantMin = 10f;
			c.constantMax = 10f;
			c.constant = 10f;
			em.rateOverTime = c;
		}


        //when gas button has been pressed
		if (gasButtonDownBool && !worldController.GetComponent<WorldController>().energyOut)
        {
            
			gasReleasedFlag = false;

            	//switch to higher emission rate
            	if (!gasPressedFlag) {
	                em = gasSystem.emission;
	                c = em.rateOverTime;
	                c.mode = ParticleSystemCurveMode.Constant;
	                c.constantMin = 50f;
	                c.constantMax = 50f;
	                c.constant = 50f;
	                em.rateOverTime = c;
	            }

	            //the gas button has been used once
	            gasPressedFlag = true;

                //this signalizes the game the player used gas once which makes it subject to points and reset controls
                worldController.GetComponent<WorldController>().gasButtonDown = true;

	            //show that the gas has been pressed once (hides the pud-pud-pud arrow which is an onboarding element)
	            if (!worldController.GetComponent<WorldController> ().gasTouched) {
	                worldController.GetComponent<WorldController>().gasTouched = true;
	                gasArrow.SetActive(false);
	            }

                //sets the angular drag of the bike
	            trunkRigidBody.angularDrag = angularDragThrottleOn;

                //adds torque (rotation speed) to forward the bike
                trunkRigidBody.AddTorque(trunkTorque * trunkAngleMultiplier * trunkSpeedMultiplier);                

                //sets the rear motor speed which makes the wheel rotate and results in a forwarding bike movement
                if (worldController.GetComponent<WorldController>().rearWheelTime > 0.1f)
                {
                    // Rear motor speed is negated because a negative joint motor speed drives the
                    // bike forward; braking uses the positive value.
                    jointRearMotor.motorSpeed = -motorSpeed * 1.3f;
                }
                else
                {
                    jointRearMotor.motorSpeed = -motorSpeed;
                }
                jointRearMotor.maxMotorTorque = motorTorque;
				// Writes the modified struct copy back, without this the motor change is lost.
				rearWheelJoint.motor = jointRearMotor;

                //the front wheel can roll freely
                frontWheelRigidBody.angularDrag = 0.05f;

            }
            else if (brakeButtonDownBool)
            {

                 worldController.GetComponent<WorldController>().gasButtonDown = false;

                //sets the angular drag of the bike
                trunkRigidBody.angularDrag = angularDragThrottleOn;


                if (!worldController.GetComponent<WorldController>().energyOut)
                {
                    //adds torque (rotation speed) to backwards the bike
                    trunkRigidBody.AddTorque(-trunkTorque * trunkAngleMultiplier * trunkSpeedMultiplier);
                }


                //breaks the front wheel during breaking
                if (trunkRigidBody.velocity.x > 0f)
                {
                    frontWheelRigidBody.angularDrag = 500f;
                }

                //rear break is inverted drive
                if (!worldController.GetComponent<WorldController>().energyOut)
                {
                    jointRearMotor.motorSpeed = motorSpeed;
                    jointRearMotor.maxMotorTorque = motorTorque;
                    rearWheelJoint.motor = jointRearMotor;
                }
                else
                {
                    // With no energy the rear motor is held at zero speed with full torque, so it
                    // acts as a brake instead of driving backwards.
                    jointRearMotor.motorSpeed =  0f;
                    jointRearMotor.maxMotorTorque = motorTorque;
                    rearWheelJoint.motor = jointRearMotor;
                }

            }

        //no controls are used => reset of controls
        else
        {

            worldController.GetComponent<WorldController>().gasButtonDown = false;

            // Zero torque has no effect; the drag change below is what slows the rotation.
            trunkRigidBody.AddTorque(0f);
            // Higher drag with the throttle off damps spinning in the air.
            trunkRigidBody.angularDrag = angularDragThrottleOff;
            frontWheelRigidBody.angularDrag = 0.05f;

            jointRearMotor.motorSpeed = 0f;
            // Zero max torque lets the rear wheel roll freely.
            jointRearMotor.maxMotorTorque = 0f;
            rearWheelJoint.motor = jointRearMotor;



        }
    }


    //loads all the bike configuration settings
    void LoadSettings()
    {

        // Must run before bikeselection is read in Start, which depends on these values.
        PlayerPrefsManager.instance.Load();
        bikeselection = PlayerPrefsManager.instance.bikeselection;
        powerLevel = PlayerPrefsManager.instance.powerLevel;
        energyLevel = PlayerPrefsManager.instance.energyLevel;
        strengthLevel = PlayerPrefsManager.instance.strengthLevel;
    }


}
