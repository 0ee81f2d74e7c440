using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Draws a trophy when the portal user name reported by the dispatcher is in a fixed list.
/// </summary>
public class KongregateThankYouList : MonoBehaviour {
	
	private List<string> peopleToThank;
	
	public Rect thankYouLayout;
	
	public Texture2D thankYouTrophy;
	
	// Use this for initialization
	public void Start () {
		ThankYouList();
	}
	
	void ThankYouList() {
		
		// Creates a new list
		peopleToThank = new List<string>();
		// adds people to be thanked to it. Users names acquired from KongregateAchievementDispatcher
		peopleToThank.Add("PlayerOne");
		peopleToThank.Add("PlayerTwo");
		peopleToThank.Add("PlayerThree");
		peopleToThank.Add("PlayerFour");
	}
	
	void OnGUI() {
		// Contains is an exact, case-sensitive match; an empty UserName before the API loads
		// matches no entry here.
		if(peopleToThank.Contains(KongregateAchievementDispatcher.UserName)) {
			GUIContent thankYouContent = new GUIContent();
			thankYouContent.image = thankYouTrophy;
			GUI.Label(thankYouLayout, thankYouContent);
		}
	}
}
