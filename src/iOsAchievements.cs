using UnityEngine;

public class iOsAchievements : MonoBehaviour {

	public static iOsAchievements instance;

	void Awake() {
		instance = this;
	}

	// Reports the achievement as complete.
	public void SendAchievement(string achievementId) {
		Social.ReportProgress (achievementId, 100, (bool success) => {
			if (success) {
				Debug.Log ("Achievement reported: " + achievementId);
			} else {
				Debug.Log ("unsuccessful report achievement");
			}
		});
	}
}
