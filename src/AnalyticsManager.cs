using UnityEngine;

/// <summary>
/// Component with no behaviour of its own; Start does nothing.
/// </summary>
public class AnalyticsManager : MonoBehaviour {
    /// <summary>
    /// Static slot for one shared instance, reachable without a scene lookup.
    /// </summary>
    public static AnalyticsManager instance = null;
    // Use this for initialization
    void Start () {
		
	}
}
