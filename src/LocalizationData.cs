/*
 * JSON root read by JsonUtility: an items array of key–value pairs.
 */
using System;

[Serializable]
public class LocalizationData {
	public LocalizationItem[] items;

}
