/*
 * When the dead body appears, it pushes one bone backwards with the player's current weapon
 * impulse and plays one of three death sounds at random.
 */
using UnityEngine;

[System.Serializable]
public class DeadZombieController : MonoBehaviour 
{
	public AudioClip Dead1;
	public AudioClip Dead2;
	public AudioClip Dead3;
	
	public int Type = 1;

	public void Start() 
	{
		var sc = GameObject.Find("Player").GetComponent<WeaponSystem>();
		// Type picks which child path leads to the pushed bone; Weapon is 1-based, hence Weapon-1.
		if(Type == 1) transform.GetChild(1).GetChild(1).GetChild(0).GetComponent<Rigidbody>().AddForce(-transform.forward*sc.Weapons[sc.Weapon-1].Impulse);
		if(Type == 2) transform.GetChild(1).GetChild(1).GetChild(0).GetChild(2).GetComponent<Rigidbody>().AddForce(-transform.forward*sc.Weapons[sc.Weapon-1].Impulse);
		
		// The integer Random.Range excludes 3, so ran is 0, 1 or 2.
		var ran = Random.Range(0, 3);
		AudioClip a = null;
		if(ran >= 0 && ran < 1)
		a = Dead1;
		if(ran >= 1 && ran < 2)
		a = Dead2;
		if(ran >= 2 && ran < 3)
		a = Dead3;
		
		GetComponent<AudioSource>().clip = a;
		GetComponent<AudioSource>().Play();
	}
	
	public void Update () 
	{
	
	}
}
