/*
 * Shows the end-of-run results panel and animates it in over about two and a half seconds.
 * setInformation is the entry point: it resets the panel and loads the saved stage name. It then
 * fills the distance, wheelie, coin and time texts from the WorldController, decides whether a new
 * best record was set, builds the goal list, and turns on update. FixedUpdate does nothing until
 * update is set, then reveals each element on a fixed timeline. setVariables hides everything and
 * is called from both Start and setInformation, so every call to setInformation replays the reveal
 * from the start.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class FinishScreen : MonoBehaviour
{
    public GameObject worldControllerObject;
    /// <summary>
    /// Looked up from worldControllerObject in both Start and setInformation.
    /// </summary>
    private WorldController worldController;
    /// <summary>
    /// Filled by LoadSettings from PlayerPrefsManager. It is used as the suffix of the bestRecord
    /// key and matched against stageName to find the stage's goals.
    /// </summary>
    private String stageselection;

    /// <summary>
    /// Seconds since setInformation reset it to 0. Every fade and star scale in FixedUpdate is
    /// computed from it.
    /// </summary>
    private float time;
    /// <summary>
    /// Scratch value holding the start time of the element being checked. It is reassigned before
    /// each block in FixedUpdate.
    /// </summary>
    private float effectTime;
    /// <summary>
    /// Gate for FixedUpdate. It is false until setInformation sets it, and nothing here clears it.
    /// </summary>
    private bool update;

    /// <summary>
    /// Set by CheckBestRecord; when true, the notification fades in from 1.9 s.
    /// </summary>
    private bool newBestRecord;

    public Text StageNameText;

    public Text yourDistanceHeader;
    public Text yourDistanceMeters;
    public Text yourWheelieHeader;
    public Text yourWheelieMeters;
    public Text yourWheeliePercent;
    public Text yourCoinsHeader;
    public Text yourCoinsAmount;

    public Text bestRecordNotification;

    public GameObject buttonPlayAgain;

    public GameObject starGrey1;
    public GameObject starGrey2;
    public GameObject starGrey3;
    public GameObject starGrey4;

    public GameObject star1;
    public GameObject star2;
    public GameObject star3;
    public GameObject star4;

    public Text timeText;

    public GameObject goal1;
    public GameObject goal2;
    public GameObject goal3;
    public GameObject goal4;

    public GameObject stars1;
    public GameObject stars2;
    public GameObject stars3;
    public GameObject stars4;

    public Text goal1Meters;
    public Text goal2Meters;
    public Text goal3Meters;
    public Text goal4Meters;
    public Text goal1Coins;
    public Text goal2Coins;
    public Text goal3Coins;
    public Text goal4Coins;

    public GameObject goal1Checked;
    public GameObject goal1CheckedGrey;
    public GameObject goal2Checked;
    public GameObject goal2CheckedGrey;
    public GameObject goal3Checked;
    public GameObject goal3CheckedGrey;
    public GameObject goal4Checked;
    public GameObject goal4CheckedGrey;

    // Start is called before the first frame update
    void Start()
    {
        worldController = worldControllerObject.GetComponent<WorldController>();
        setVariables();
    }

    private void setVariables()
    {
        // Every result text starts fully transparent so FixedUpdate can raise its alpha from 0.
        bestRecordNotification.color = new Color(1, 1, 1, 0);
        yourDistanceHeader.color = new Color(1, 1, 1, 0);
        yourDistanceMeters.color = new Color(1, 1, 1, 0);
        yourWheelieHeader.color = new Color(1, 1, 1, 0);
        yourWheelieMeters.color = new Color(1, 1, 1, 0);
        yourWheeliePercent.color = new Color(1, 1, 1, 0);
        yourCoinsHeader.color = new Color(1, 1, 1, 0);
        yourCoinsAmount.color = new Color(1, 1, 1, 0);

        buttonPlayAgain.SetActive(false);

        // Grey stars stay active but invisible; they fade in together from 0.4 s.
        starGrey1.SetActive(true);
        starGrey2.SetActive(true);
        starGrey3.SetActive(true);
        starGrey4.SetActive(true);
        starGrey1.GetComponent<Image>().color = new Color(1, 1, 1, 0);
        starGrey2.GetComponent<Image>().color = new Color(1, 1, 1, 0);
        starGrey3.GetComponent<Image>().color = new Color(1, 1, 1, 0);
        starGrey4.GetComponent<Image>().color = new Color(1, 1, 1, 0);

        // Earned stars start hidden at three times normal size; FixedUpdate shrinks them to 1 once
        // each one shows.
        star1.transform.localScale = new Vector3(3, 3, 1);
        star2.transform.localScale = new Vector3(3, 3, 1);
        star3.transform.localScale = new Vector3(3, 3, 1);
        star4.transform.localScale = new Vector3(3, 3, 1);
        star1.SetActive(false);
        star2.SetActive(false);
        star3.SetActive(false);
        star4.SetActive(false);
    }

    public void setInformation()
    {
        worldController = worldControllerObject.GetComponent<WorldController>();
        // Resetting the UI here means a repeated call starts the reveal again from the hidden
        // state.
        setVariables();

        time = 0;
        update = true;

        newBestRecord = false;

        // Must run before the stage name is shown and before CheckBestRecord and SetGoalList,
        // which both depend on stageselection.
        LoadSettings();

        StageNameText.text = stageselection;

        // Rounded to one decimal, so 123.46 m shows as "123.5m".
        yourDistanceMeters.text = System.Math.Round(worldController.maxMeters, 1) + "m";
        yourWheelieMeters.text = System.Math.Round(worldController.allWheelieMeters, 1) + "m";
        // Wheelie share of the run's distance, rounded to one decimal. For example, 30 wheelie
        // metres over 120 metres gives 25%. When maxMeters is 0 the division is skipped and "0%"
        // is shown.
        yourWheeliePercent.text = (worldController.maxMeters > 0 ? System.Math.Round((worldController.allWheelieMeters / worldController.GetComponent<WorldController>().maxMeters) * 100, 1) : 0) + "%";
        yourCoinsAmount.text = "+" + worldController.tempCoins;

        // seconds is treated as a total: minutes * 60 is subtracted, and the remainder is
        // truncated and padded to two digits. For example, minutes 2 and seconds 135.7 give 15.7,
        // then 15, shown as "2:15".
        timeText.text = "" + worldController.GetComponent<WorldController>().minutes + ":" + ((int)(worldController.GetComponent<WorldController>().seconds - (worldController.GetComponent<WorldController>().minutes * 60))).ToString("00");


        CheckBestRecord();
        SetGoalList();
    }

    private void CheckBestRecord()
    {
        // A new record needs a saved record for this stage, and maxMeters must be strictly greater
        // than it. With no saved key, or with an equal distance, the flag stays false.
        if (PlayerPrefs.HasKey("bestRecord" + stageselection))
        {
            if (worldController.maxMeters > PlayerPrefs.GetFloat("bestRecord" + stageselection))
            {
                newBestRecord = true;
            }
            else
            {
                newBestRecord = false;
            }
        }
        else
        {
            newBestRecord = false;
        }
    }

    private void SetGoalList()
    {
        // Clears every star group, check mark and goal row so nothing from an earlier call stays
        // visible.
        stars1.SetActive(false);
        stars2.SetActive(false);
        stars3.SetActive(false);
        stars4.SetActive(false);
        goal1Checked.SetActive(false);
        goal1CheckedGrey.SetActive(false);
        goal2Checked.SetActive(false);
        goal2CheckedGrey.SetActive(false);
        goal3Checked.SetActive(false);
        goal3CheckedGrey.SetActive(false);
        goal4Checked.SetActive(false);
        goal4CheckedGrey.SetActive(false);

        // Dark grey marks goals not earned this run; white marks goals earned this run.
        Color goal = new Color(0.3f, 0.3f, 0.3f, 1);
        Color goalEarned = new Color(1, 1, 1, 1);
        goal1Meters.color = goal;
        goal2Meters.color = goal;
        goal3Meters.color = goal;
        goal4Meters.color = goal;
        goal1Coins.color = goal;
        goal2Coins.color = goal;
        goal3Coins.color = goal;
        goal4Coins.color = goal;

        goal1.SetActive(false);
        goal2.SetActive(false);
        goal3.SetActive(false);
        goal4.SetActive(false);

        // Linear search for the stage by name. If no name matches, the goal texts keep whatever
        // they held before.
        for (int i = 0; i < PlayerPrefsManager.instance.stagesQuantity; i++)
            {
            if (stageselection.Equals(PlayerPrefsManager.instance.stageName[i])){
                goal1Meters.text = PlayerPrefsManager.instance.goal1Meters[i] + "m";
                goal2Meters.text = PlayerPrefsManager.instance.goal2Meters[i] + "m";
                goal3Meters.text = PlayerPrefsManager.instance.goal3Meters[i] + "m";
                goal4Meters.text = PlayerPrefsManager.instance.goal4Meters[i] + "m";

                goal1Coins.text = "+" + PlayerPrefsManager.instance.goal1Coins[i] + " " + LocalizationManager.instance.GetLocalizedValue("COINS");
                goal2Coins.text = "+" + PlayerPrefsManager.instance.goal2Coins[i] + " " + LocalizationManager.instance.GetLocalizedValue("COINS");
                goal3Coins.text = "+" + PlayerPrefsManager.instance.goal3Coins[i] + " " + LocalizationManager.instance.GetLocalizedValue("COINS");
                // The fourth reward is looked up as a localization key rather than shown as a coin
                // count, so it gets no COINS suffix.
                goal4Coins.text = "+" + LocalizationManager.instance.GetLocalizedValue(PlayerPrefsManager.instance.goal4Coins[i]);

                // Goals already reached by bestDistance get a grey check and an empty reward text.
                // The test is >=, so exactly reaching the goal distance counts.
                if (worldController.bestDistance >= PlayerPrefsManager.instance.goal1Meters[i])
                {
                    goal1CheckedGrey.SetActive(true);
                    goal1Coins.text = string.Empty;
                }
                if (worldController.bestDistance >= PlayerPrefsManager.instance.goal2Meters[i])
                {
                    goal2CheckedGrey.SetActive(true);
                    goal2Coins.text = string.Empty;
                }
                if (worldController.bestDistance >= PlayerPrefsManager.instance.goal3Meters[i])
                {
                    goal3CheckedGrey.SetActive(true);
                    goal3Coins.text = string.Empty;
                }
                if (worldController.bestDistance >= PlayerPrefsManager.instance.goal4Meters[i])
                {
                    goal4CheckedGrey.SetActive(true);
                    goal4Coins.text = string.Empty;
                }
            }
        }


        // Goals flagged as earned in this run also get their star group, white text and coloured
        // check mark.
        if (worldController.earnedGoal1)
        {
            stars1.SetActive(true);
            goal1Meters.color = goalEarned;
            goal1Coins.color = goalEarned;
            goal1Checked.SetActive(true);
        }
        if (worldController.earnedGoal2)
        {
            stars2.SetActive(true);
            goal2Meters.color = goalEarned;
            goal2Coins.color = goalEarned;
            goal2Checked.SetActive(true);
        }
        if (worldController.earnedGoal3)
        {
            stars3.SetActive(true);
            goal3Meters.color = goalEarned;
            goal3Coins.color = goalEarned;
            goal3Checked.SetActive(true);
        }
        if (worldController.earnedGoal4)
        {
            stars4.SetActive(true);
            goal4Meters.color = goalEarned;
            goal4Coins.color = goalEarned;
            goal4Checked.SetActive(true);
        }
    }



    /// <summary>
    /// Timed reveal. Each element fades in from its start time with alpha = time - start, so it is
    /// fully visible one second later. Order: distance and wheelie at 0.1 to 0.2 s, grey stars at
    /// 0.4 s, earned stars at 0.6 to 1.8 s, the best-record notice and goal rows at 1.9 to 2.2 s,
    /// coins at 2.0 to 2.1 s, and the button at 2.4 s.
    /// </summary>
    private void FixedUpdate()
    {
        if (update)
        {
            // Accumulates elapsed time; each block below compares it with its own start time.
            time += Time.deltaTime;

            effectTime = 0.1f;
            if (time > effectTime)
            {
                // Alpha is time minus start time, so at 0.6 s the headers are at 0.5 alpha.
                yourDistanceHeader.color = new Color(1f, 1f, 1f, time - effectTime);
                yourWheelieHeader.color = new Color(1f, 1f, 1f, time - effectTime);
            }
            effectTime = 0.2f;
            if (time > effectTime)
            {
                yourDistanceMeters.color = new Color(1f, 1f, 1f, time - effectTime);
                yourWheelieMeters.color = new Color(1f, 1f, 1f, time - effectTime);
                yourWheeliePercent.color = new Color(1f, 1f, 1f, time - effectTime);
            }

            effectTime = 0.4f;
            if (time > effectTime)
            {
                starGrey1.GetComponent<Image>().color = new Color(1f, 1f, 1f, time - effectTime);
                starGrey2.GetComponent<Image>().color = new Color(1f, 1f, 1f, time - effectTime);
                starGrey3.GetComponent<Image>().color = new Color(1f, 1f, 1f, time - effectTime);
                starGrey4.GetComponent<Image>().color = new Color(1f, 1f, 1f, time - effectTime);
            }

            effectTime = 0.6f;
            // A star shows only if the run's maxMeters reached that goal's distance. Its scale is
            // (start - time + 0.5) * 4 + 1: 3 at its start time, 1 half a second later. After that
            // the check fails, so the last scale set is kept. For star1 at 0.7 s this gives 0.4 *
            // 4 + 1 = 2.6.
            if (time > effectTime && worldController.maxMeters >= worldController.goalMeters1)
            {
                star1.SetActive(true);
                if (effectTime - time + 0.5f >= 0f)
                {
                    float scale = (effectTime - time + 0.5f) * 4 + 1;
                    star1.transform.localScale = new Vector3(scale, scale, 1);
                }
            }
            effectTime = 1f;
            if (time > effectTime && worldController.maxMeters >= worldController.goalMeters2)
            {
                star2.SetActive(true);
                if (effectTime - time + 0.5f >= 0f)
                {
                    float scale = (effectTime - time + 0.5f) * 4 + 1;
                    star2.transform.localScale = new Vector3(scale, scale, 1);
                }
            }
            effectTime = 1.4f;
            if (time > effectTime && worldController.maxMeters >= worldController.goalMeters3)
            {
                star3.SetActive(true);
                if (effectTime - time + 0.5f >= 0f)
                {
                    float scale = (effectTime - time + 0.5f) * 4 + 1;
                    star3.transform.localScale = new Vector3(scale, scale, 1);
                }
            }
            effectTime = 1.8f;
            if (time > effectTime && worldController.maxMeters >= worldController.goalMeters4)
            {
                star4.SetActive(true);
                if (effectTime - time + 0.5f >= 0f)
                {
                    float scale = (effectTime - time + 0.5f) * 4 + 1;
                    star4.transform.localScale = new Vector3(scale, scale, 1);
                }
            }

            effectTime = 1.9f;
            if(time > effectTime && newBestRecord)
            {
                // Light blue text, faded in only when CheckBestRecord found a new record.
                bestRecordNotification.color = new Color(60f/255, 180f/255, 1, time - effectTime);
            }

            effectTime = 2f;
            if (time > effectTime)
            {
                // Coin header and amount fade in a tenth of a second apart, in a yellow tint.
                yourCoinsHeader.color = new Color(1, 245f/255, 100f/255, time - effectTime);
            }
            effectTime = 2.1f;
            if (time > effectTime)
            {
                yourCoinsAmount.color = new Color(1, 245f/255, 100f/255, time - effectTime);
            }

            // Goal rows switch on at 0.1 s steps without fading, starting at the same time as the
            // best-record notice.
            effectTime = 1.9f;
            if (time > effectTime)
            {
                goal1.SetActive(true);
            }
            effectTime = 2f;
            if (time > effectTime)
            {
                goal2.SetActive(true);
            }
            effectTime = 2.1f;
            if (time > effectTime)
            {
                goal3.SetActive(true);
            }
            effectTime = 2.2f;
            if (time > effectTime)
            {
                goal4.SetActive(true);
            }


            effectTime = 2.4f;
            if (time > effectTime)
            {
                // The play-again button appears last, after the rest of the reveal has started.
                buttonPlayAgain.SetActive(true);
            }
        }
    }

    private void LoadSettings()
    {
        // Reloads the manager's saved data so stageselection reflects the latest stored stage.
        PlayerPrefsManager.instance.Load();

        stageselection = PlayerPrefsManager.instance.stageselection;
    }
}
