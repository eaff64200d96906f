/*
 * One localized string, where key maps to value in the lookup.
 */
using System;

[Serializable]
public class LocalizationItem {
	public string key;
	public string value;
}
