/*
 * Turns a scene object into a menu button. When SimpleText is off, it tints grey on hover and
 * white on exit. On click it broadcasts the method named in Action, so one of the handlers below
 * runs with Param1–Param3 as its arguments.
 */
using UnityEngine;

[System.Serializable]
public class Buttons : MonoBehaviour 
{
	public bool SimpleText;
	public string Action;
	public int Param1;
	public int Param2;
	public float Param3;
	
	public void OnMouseEnter ()
	{
		if(!SimpleText) GetComponent<Renderer>().material.color = Color.grey;
	}
	
	public void OnMouseExit ()
	{
		if(!SimpleText) GetComponent<Renderer>().material.color = Color.white;
	}
	
	public void OnMouseDown ()
	{
		if(!SimpleText) 
		{
			// BroadcastMessage reaches the components on this object and its children, so Action
			// must hold a handler name such as "Volume" or "Quality".
			BroadcastMessage(Action);
		}
	}
	
	public void NewGame()
	{
		Application.LoadLevel(1);
	}
	
	public void GoToOptions()
	{
		// Param1 0 plays the forward camera animation and 1 plays the return one; any other value
		// does nothing.
		if(Param1 == 0) GameObject.Find("Camera").GetComponent<Animation>().Play("Options");
		if(Param1 == 1) GameObject.Find("Camera").GetComponent<Animation>().Play("OptionsBack");
	}
	
	public void Resolutions()
	{
		Screen.SetResolution(Param1, Param2, Screen.fullScreen);
	}
	
	public void Fullscreen()
	{
		if(Param1 == 1) Screen.fullScreen = true; else Screen.fullScreen = false;
	}
	
	public void Quality()
	{
		// Param1 1, 2 or 3 selects the quality level; any other value leaves it unchanged.
		if(Param1 == 1) QualitySettings.currentLevel = QualityLevel.Fastest;
		if(Param1 == 2) QualitySettings.currentLevel = QualityLevel.Good;
		if(Param1 == 3) QualitySettings.currentLevel = QualityLevel.Fantastic;
	}
	
	public void Volume()
	{
		AudioListener.volume = Param3;
	}
	
	public void Controls()
	{
		if(Param1 == 0) GameObject.Find("Camera").GetComponent<Animation>().Play("Help");
		if(Param1 == 1) GameObject.Find("Camera").GetComponent<Animation>().Play("HelpBack");
	}
	
	public void Exit()
	{
		GameObject.Find("Camera").GetComponent<Animation>().Play("Exit");
	}
	
	public void Update()
	{
	
	}
}
