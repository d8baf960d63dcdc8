/*
 * Holds a handler that quits the application; Update does nothing.
 */
using UnityEngine;

[System.Serializable]
public class MainMenu : MonoBehaviour 
{
	public void Update()
	{
	
	}
	
	public void ExitGame() 
	{
		Application.Quit();
	}
}
