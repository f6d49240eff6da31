/*
 * Holds a list of ActionPackData entries and returns the first one whose characterID matches the
 * given ID, or null when none matches.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActionPack : ScriptableObject {
	/* === Parameters === */
	public List<ActionPackData> listOfActionPackData;
	
	
	public ActionPackData GetActionPackDataByCharacterID(int characterID) {
		foreach (ActionPackData actionPackItem in listOfActionPackData) {
			if (actionPackItem.characterID == characterID) {
				return actionPackItem;
			}
		}
		
		return null;
	}
}
