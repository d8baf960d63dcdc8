using UnityEngine;

/// <summary>
/// The player's state that the weapons, zombies and spawner read and set.
/// </summary>
[System.Serializable]
public class PlayerController : MonoBehaviour 
{
	public bool inv;
	public bool pause;
	public bool Move;
	public bool End;
	
	public float Money;
	public float Health = 100;
	
	public void Update()
	{
		// Move is set while either movement axis is off zero.
		Move = CnControls.CnInputManager.GetAxis("Horizontal") != 0 || CnControls.CnInputManager.GetAxis("Vertical") != 0;
	}
	
	public void ApplyDamage(int Damage)
	{
		Health -= Damage;
	}
}
