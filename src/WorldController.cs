/*
 * Runs one ride and settles it. Each fixed step advances the clock from the first gas press,
 * tracks the furthest and wheelie metres, burns energy while gas is held and checks for the end of
 * the round. A crash, or running out of energy and staying slow, ends the round after a second.
 * EndRound then applies a coin multiplier and the goals, fills the finish screen, saves the
 * results and posts the score. The wheel contact flags are shared state: collision calls set them
 * between steps, and each step reads them and then clears them.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The ride's game logic: clock, distance, wheelie metres, energy and strength, crash and the end
/// of the round with its rewards. Metres are (trunk x - 82.6) / 4, as in Decorations and
/// SocialController.
/// </summary>
public class WorldController : MonoBehaviour {

	public GameObject trunk;
	public GameObject ghost;
	public GameObject ghostText;
	public GameObject opponentPosText;
	public GameObject finishScreen;

	public bool playerCrashed;
	public bool strengthOut;
	public bool energyOut;
	public bool challengeFinished;
	public bool gasButtonDown;
	public bool gasTouched;

	public float energyMultiplier = 1f;
	public float rearWheelTime;
	public float bestDistance;
	public float maxMeters;
	public float allWheelieMeters;
	public float seconds;
	public int minutes;
	public int tempCoins;

	public int goalMeters1;
	public int goalMeters2;
	public int goalMeters3;
	public int goalMeters4;
	public bool earnedGoal1;
	public bool earnedGoal2;
	public bool earnedGoal3;
	public bool earnedGoal4;

	public float energy = 100f;
	public float strength = 100f;

	private string stageselection;
	private int stageIndex;
	private float wheelieCoins;
	private int coinMultiX2;
	private int coinMultiX4;
	private int coinMultiX8;
	private float bikeStrengthMultiplier;

	/// <summary>
	/// Set by RearWheelCollides and cleared at the end of every FixedUpdate, so it is true only if
	/// a contact was reported since the previous step; frontWheelContact works the same way.
	/// </summary>
	private bool rearWheelContact;
	private bool frontWheelContact;
	private bool wheelie;
	private float lastMeters;
	private bool torqueReduced;
	private float crashTime;
	private float slowTime;
	private bool roundEnded;

	void Start () {
		trunk = GameObject.Find ("trunk");
		LoadSettings ();
		lastMeters = (trunk.transform.position.x - 82.6f) / 4f;

		energy = 100f;
		strength = 100f;

		if (GameObject.Find ("SocialController") != null) {
			GameObject.Find ("SocialController").GetComponent<SocialController> ().StartNewGame ();
		}
	}

	void FixedUpdate () {
		// The clock runs from the first gas press until the round ends.
		if (gasTouched && !roundEnded) {
			seconds += Time.deltaTime;
			// Seconds is the running total, not a remainder: 125.3 seconds gives minutes 2.
			minutes = (int)(seconds / 60);
		}

		// For example, trunk x 122.6 gives (122.6 - 82.6) / 4 = 10 metres.
		float meters = (trunk.transform.position.x - 82.6f) / 4f;
		if (meters > maxMeters) {
			maxMeters = meters;
		}

		if (rearWheelContact) {
			// Counts only unbroken steps with rear contact; a single step without it starts the
			// count again from zero.
			rearWheelTime += Time.deltaTime;
		} else {
			rearWheelTime = 0;
		}

		// Rear wheel down and front wheel up: the forward metres of this step count as wheelie.
		wheelie = rearWheelContact && !frontWheelContact;
		// Only forward movement counts. lastMeters is still updated when rolling back, so the next
		// step measures from the new position.
		if (wheelie && meters > lastMeters) {
			allWheelieMeters += meters - lastMeters;
		}
		lastMeters = meters;
		rearWheelContact = false;
		frontWheelContact = false;

		// If front wheel is in the air, fuel lasts longer.
		if (gasButtonDown && !energyOut) {
			// With multiplier 1 and a 0.02 second step, each step costs 0.02, or 0.01 in a
			// wheelie; a full tank of 100 lasts 5000 gas steps on the ground.
			energy -= energyMultiplier * Time.deltaTime * (wheelie ? 0.5f : 1f);
			if (energy <= 0) {
				energy = 0;
				energyOut = true;
			}
		}

		// The torques are reduced once a new personal best is reached.
		if (!torqueReduced && bestDistance > 0 && maxMeters > bestDistance) {
			torqueReduced = true;
			GetComponent<BikeControls> ().SetTrunkTorque ();
		}

		CheckRoundEnd ();
	}

	private void CheckRoundEnd () {
		if (roundEnded) {
			return;
		}
		// A crash takes precedence: once playerCrashed is set, the energy check below is skipped.
		if (playerCrashed) {
			crashTime += Time.deltaTime;
			if (crashTime >= 1f) {
				EndRound ();
			}
		} else if (energyOut) {
			Vector2 velocity = trunk.GetComponent<Rigidbody2D> ().velocity;
			// Speed is |x| + |y|: a velocity of (0.3, -0.1) gives 0.4 and counts as slow. Any
			// faster step resets slowTime, so the bike must stay slow for one continuous second.
			if (Mathf.Abs (velocity.x) + Mathf.Abs (velocity.y) < 0.5f) {
				slowTime += Time.deltaTime;
			} else {
				slowTime = 0;
			}
			if (slowTime >= 1f) {
				challengeFinished = true;
				EndRound ();
			}
		}
	}

	public void SetBikeStrength (float multiplier) {
		bikeStrengthMultiplier = multiplier;
	}

	// If front wheel is in the air, strength lasts longer.
	public void AddDamage (float damage) {
		// bikeStrengthMultiplier stays 0 until SetBikeStrength is called, and until then damage
		// has no effect. Example: damage 10 at multiplier 1.5 in a wheelie costs 7.5.
		strength -= damage * bikeStrengthMultiplier * (wheelie ? 0.5f : 1f);
		if (strength <= 0) {
			strength = 0;
			strengthOut = true;
		}
	}

	public void FillEnergy () {
		energy = 100f;
		energyOut = false;
	}

	public void FillDamage () {
		strength = 100f;
		strengthOut = false;
	}

	public void AddCoins (int amount) {
		tempCoins += amount;
	}

	public void AddGold () {
		tempCoins += 500;
	}

	public void RearWheelCollides () {
		rearWheelContact = true;
	}

	public void FrontWheelCollides () {
		frontWheelContact = true;
	}

	public void HeadCollides () {
		PlayerCrashed ();
	}

	public void PlayerCrashed () {
		if (!playerCrashed) {
			playerCrashed = true;
		}
	}

	/// <summary>
	/// FinishScreen.setInformation reloads the settings and reads the stored record, so nothing is
	/// written before it.
	/// </summary>
	private void EndRound () {
		// Set first, so that CheckRoundEnd returns at once and the clock stops.
		roundEnded = true;

		// Wheelie coins are truncated and added before the multiplier, so they are multiplied too:
		// 40.7 m at 2 per metre adds 81. Only the largest multiplier in stock is used, one of it
		// is spent, and the counts are written back in SaveSettings.
		tempCoins += (int)(allWheelieMeters * wheelieCoins);
		if (coinMultiX8 > 0) {
			tempCoins *= 8;
			coinMultiX8--;
		} else if (coinMultiX4 > 0) {
			tempCoins *= 4;
			coinMultiX4--;
		} else if (coinMultiX2 > 0) {
			tempCoins *= 2;
			coinMultiX2--;
		}

		// A goal counts only the first time it is passed: with goal 100 and best 120, a ride of
		// 150 earns nothing.
		earnedGoal1 = maxMeters >= goalMeters1 && bestDistance < goalMeters1;
		earnedGoal2 = maxMeters >= goalMeters2 && bestDistance < goalMeters2;
		earnedGoal3 = maxMeters >= goalMeters3 && bestDistance < goalMeters3;
		earnedGoal4 = maxMeters >= goalMeters4 && bestDistance < goalMeters4;

		finishScreen.SetActive (true);
		finishScreen.GetComponent<FinishScreen> ().setInformation ();

		SaveSettings ();
		PostScore ();

		if (GameObject.Find ("SocialController") != null) {
			GameObject.Find ("SocialController").GetComponent<SocialController> ().GameRoundEnded (maxMeters);
		}
	}

	private void PostScore () {
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			// The board is named after the stage; fractional metres are truncated.
			AppleGameCenter.Instance ().SetCurrentLeaderboard (stageselection);
			AppleGameCenter.Instance ().PostScoreOnLeaderBoard ((int)maxMeters);
		} else {
			GooglePGames.Instance ().SetCurrentLeaderboard (stageselection);
			GooglePGames.Instance ().OnAddScoreToLeaderBoard ((long)maxMeters);
		}
	}

	public void StartChallenge (string stageName) {
		// Saved before loading because a new round's LoadSettings calls Load and then reads
		// stageselection.
		PlayerPrefsManager.instance.heyplayChallenge = true;
		PlayerPrefsManager.instance.stageselection = stageName;
		PlayerPrefsManager.instance.Save ();
		SceneManager.LoadScene ("GameRunning");
	}

	public void ClickPlayAgain () {
		SceneManager.LoadScene ("GameRunning");
	}

	public void ClickMenu () {
		FlurryManager.fromGameToMainMenu = true;
		SceneManager.LoadScene ("Menu");
	}

	private void LoadSettings () {
		PlayerPrefsManager.instance.Load ();
		stageselection = PlayerPrefsManager.instance.stageselection;
		// This index selects each stage's goal metres and rewards, so it must be within those
		// arrays.
		stageIndex = PlayerPrefsManager.instance.GetStageNumber (stageselection);
		bestDistance = PlayerPrefsManager.instance.bestDistance;
		wheelieCoins = PlayerPrefsManager.instance.wheelieCoins;
		coinMultiX2 = PlayerPrefsManager.instance.coinMultiX2;
		coinMultiX4 = PlayerPrefsManager.instance.coinMultiX4;
		coinMultiX8 = PlayerPrefsManager.instance.coinMultiX8;

		goalMeters1 = PlayerPrefsManager.instance.goal1Meters [stageIndex];
		goalMeters2 = PlayerPrefsManager.instance.goal2Meters [stageIndex];
		goalMeters3 = PlayerPrefsManager.instance.goal3Meters [stageIndex];
		goalMeters4 = PlayerPrefsManager.instance.goal4Meters [stageIndex];
	}

	/// <summary>
	/// Runs after FinishScreen has read the settings: adds the coins and goal rewards, counts the
	/// ride and writes the record when it is beaten.
	/// </summary>
	private void SaveSettings () {
		PlayerPrefsManager prefs = PlayerPrefsManager.instance;
		int rewards = 0;
		if (earnedGoal1) {
			rewards += prefs.goal1Coins [stageIndex];
		}
		if (earnedGoal2) {
			rewards += prefs.goal2Coins [stageIndex];
		}
		if (earnedGoal3) {
			rewards += prefs.goal3Coins [stageIndex];
		}
		if (earnedGoal4) {
			// The fourth reward is a coin amount as text, or the name of a bike to unlock.
			int goal4Coins;
			// If the text parses, such as "250", the coins are added. A bike name fails the parse
			// and adds nothing, but the loop below matches it and unlocks that bike. The award is
			// marked owned in either case.
			if (int.TryParse (prefs.goal4Coins [stageIndex], out goal4Coins)) {
				rewards += goal4Coins;
			}
			for (int i = 0; i < prefs.bikesQuantity; i++) {
				if (prefs.bikeName [i].Equals (prefs.goal4Coins [stageIndex])) {
					prefs.bikeLocked [i] = false;
				}
			}
			prefs.goalAwardOwned [stageIndex] = 1;
		}

		// Goal rewards are added after the multiplier, so they are never multiplied.
		prefs.coins += tempCoins + rewards;
		prefs.coinMultiX2 = coinMultiX2;
		prefs.coinMultiX4 = coinMultiX4;
		prefs.coinMultiX8 = coinMultiX8;
		prefs.countDrive++;
		if (prefs.specialOfferEnabled == 1) {
			prefs.specialOfferRideCount++;
		}
		prefs.bonusMeters += maxMeters;
		prefs.fromGameScreen = 1;
		prefs.Save ();

		// The record is stored under a per-stage PlayerPrefs key, apart from prefs.Save, and only
		// ever raised.
		if (!PlayerPrefs.HasKey ("bestRecord" + stageselection) || maxMeters > PlayerPrefs.GetFloat ("bestRecord" + stageselection)) {
			PlayerPrefs.SetFloat ("bestRecord" + stageselection, maxMeters);
		}
	}
}
