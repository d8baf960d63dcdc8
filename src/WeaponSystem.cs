/*
 * Runs the player's guns. Each frame it reads the Fire and Reload buttons and the number keys. It
 * fires rays from the screen centre and applies damage to zombies by the tag of the part hit, then
 * refills magazines from spare ammo after a delay. Weapon is a 1-based index into Weapons.
 * ChangeWeapon spawns the current model as Ob, which Update, Fire and PlayAudio need for
 * animations, so Start must run it first. The fire counter set in Fire and lowered in FixedUpdate
 * gates shots. The reloading flag blocks firing, switching and new reloads until ReloadWeapon
 * clears it.
 */
using UnityEngine;

[System.Serializable]
public class WeaponSystem : MonoBehaviour 
{
	GameObject SpawnPoint;
	public int Weapon = 1;
	public bool UseNums;
	
	public LayerMask mask;
	
	public WeaponIDs[] Weapons;

	private int fire;
	private int FireSpeed;
	private bool CanFire = true;
	private int Ran;
	
	private bool firing;
	private bool start = true;
	private RaycastHit rayc;
	
	public void  Start () 
	{
		Screen.lockCursor = true;
		SpawnPoint = GameObject.Find("SpawnPoint");
		
		// start lets ChangeWeapon build the model even though ID equals the current Weapon.
		start = true;
		ChangeWeapon(Weapon);
		start = false;
	}

	
	
	Transform Sock;
	bool reloading;
	GameObject Ob;
	bool down;
	public void  Update () 
	{
		// fire is 0 only once the interval has run out. Automatic weapons fire every such frame
		// while firing is set; one-shot weapons fire only after a fresh press sets CanFire.
		if(firing && fire == 0)
		{
			if(!Weapons[Weapon-1].OneShot)
			Fire();
			if(Weapons[Weapon-1].OneShot == true && CanFire)
			Fire();
		}
	
		// Holding the button keeps automatic weapons firing, unless the player's inv or pause flag
		// is set.
		if(CnControls.CnInputManager.GetButton("Fire")  && !Weapons[Weapon-1].OneShot && !GameObject.Find("Player").GetComponent<PlayerController>().inv && !GameObject.Find("Player").GetComponent<PlayerController>().pause)
		firing = true;
		if(CnControls.CnInputManager.GetButtonDown("Fire") && Weapons[Weapon-1].OneShot == true && !GameObject.Find("Player").GetComponent<PlayerController>().inv && !GameObject.Find("Player").GetComponent<PlayerController>().pause)
		{
			CanFire = true;
			firing = true;
		}
		
		if(CnControls.CnInputManager.GetButtonUp("Fire"))
		firing = false;
		
		if(UseNums)
		{
			// Each number key indexes its slot directly, so Weapons needs nine entries when
			// UseNums is on. down blocks further keys until a number key is released, and it is
			// set even when the switch is refused for an empty slot or a reload.
			if(Input.GetKeyDown("1") && !down)
			{  if(Weapons[0].WeaponModel != null && !reloading) ChangeWeapon(1);
				down = true;}
		
			if(Input.GetKeyDown("2") && !down)
			{
				if(Weapons[1].WeaponModel != null && !reloading) ChangeWeapon(2);
					down = true;
			}
		
			if(Input.GetKeyDown("3") && !down)
			{
				if(Weapons[2].WeaponModel != null && !reloading) ChangeWeapon(3);
					down = true;
			}
	
			if(Input.GetKeyDown("4") && !down)
			{
				if(Weapons[3].WeaponModel != null && !reloading) ChangeWeapon(4);
					down = true;
			}

			if(Input.GetKeyDown("5") && !down)
			{
				if(Weapons[4].WeaponModel != null && !reloading) ChangeWeapon(5);
					down = true;
			}

			if(Input.GetKeyDown("6") && !down)
			{
				if(Weapons[5].WeaponModel != null && !reloading) ChangeWeapon(6);
					down = true;
			}

			if(Input.GetKeyDown("7") && !down)
			{
				if(Weapons[6].WeaponModel != null && !reloading) ChangeWeapon(7);
					down = true;
			}

			if(Input.GetKeyDown("8") && !down)
			{
				if(Weapons[7].WeaponModel != null && !reloading) ChangeWeapon(8);
					down = true;
			}

			if(Input.GetKeyDown("9") && !down)
			{
				if(Weapons[8].WeaponModel != null && !reloading) ChangeWeapon(9);
					down = true;
			}
		
			if(Input.GetKeyUp("1") || Input.GetKeyUp("2") || Input.GetKeyUp("3") || Input.GetKeyUp("4")
		|| Input.GetKeyUp("5") || Input.GetKeyUp("6") || Input.GetKeyUp("7") || Input.GetKeyUp("8")
		|| Input.GetKeyUp("9"))
					if(down == true) down = false;
		}
		
		// A manual reload needs spare clips and a magazine that is not full. The animation and
		// sound start at once, and the refill follows after ReloadTime minus WaitForReload; for
		// example, 2.5 - 0.5 gives 2 seconds.
		if(CnControls.CnInputManager.GetButtonDown("Reload") && Weapons[Weapon-1].Clips > 0 && Weapons[Weapon-1].ClipSize != Weapons[Weapon-1].MaxClipSize && !reloading && !GameObject.Find("Player").GetComponent<PlayerController>().inv && !GameObject.Find("Player").GetComponent<PlayerController>().pause)
		{
			reloading = true;
			Invoke("ReloadWeapon", Weapons[Weapon-1].ReloadTime - Weapons[Weapon-1].Animations.WaitForReload);
			Invoke("PlayAudio", 0);
		}
		
		// The run clip plays while the player moves and is neither firing nor reloading. Otherwise
		// its speed is set to 0, which freezes the clip instead of stopping it.
		if(GetComponent<PlayerController>().Move == true && fire == 0 && !reloading)
		{
			if(Weapons[Weapon-1].Animations.Run != null)
			{
				Ob.GetComponent<Animation>()[Weapons[Weapon-1].Animations.Run.name].speed = Weapons[Weapon-1].Animations.RunSpeed;
				Ob.GetComponent<Animation>().CrossFade(Weapons[Weapon-1].Animations.Run.name);
			}
		}
		else if(Weapons[Weapon-1].Animations.Run != null)
			Ob.GetComponent<Animation>()[Weapons[Weapon-1].Animations.Run.name].speed = 0.0f;
	}
	
	public void FixedUpdate()
	{
		// fire is an int and the cast truncates, so 5 - 0.1 = 4.9 becomes 4. The counter drops by
		// one per fixed step, and FireInterval counts fixed steps with its fraction dropped.
		if(fire > 0)
			fire = (int)(fire - 0.1f);
	}

	public void Fire () 
	{
		if(Weapons[Weapon-1].ClipSize > 0 && !reloading)
		{
			if(Weapons[Weapon-1].Animations.Fire != null)
			{
				Ob.GetComponent<Animation>()[Weapons[Weapon-1].Animations.Fire.name].speed = Weapons[Weapon-1].Animations.FireSpeed;
				Ob.GetComponent<Animation>().Stop();
				Ob.GetComponent<Animation>().Play(Weapons[Weapon-1].Animations.Fire.name);
			}
			
			// Each of the Bullets pellets gets its own muzzle flash and ray.
			for (int f = 0; f < Weapons[Weapon-1].Bullets; f++) 
			{
				GameObject clone;
				clone = (GameObject)Instantiate(Weapons[Weapon-1].MuzzleFlash, Weapons[Weapon-1].MuzzleSocket.position, Weapons[Weapon-1].MuzzleSocket.rotation);
				clone.transform.parent = SpawnPoint.transform;
				
				// Spread comes from casting each ray through a pixel up to Randomize away from the
				// screen centre on each axis.
				var randomValV = Random.Range(-Weapons[Weapon-1].Randomize, Weapons[Weapon-1].Randomize);
				var randomValH = Random.Range(-Weapons[Weapon-1].Randomize, Weapons[Weapon-1].Randomize);
				
				Ray r = Camera.main.ScreenPointToRay(new Vector2(Screen.width / 2 + randomValH, Screen.height / 2  + randomValV));
				
				// Only colliders in mask within DamageDistance are hit.
				if(Physics.Raycast(r, out rayc, Weapons[Weapon-1].DamageDistance, mask))
				{
					var rot = Quaternion.FromToRotation(Vector3.up, rayc.normal);
					GameObject o = null;
					GameObject bb = null;
					// Each hit needs a ZombieController on the hit's root. Body hits take Damage,
					// hand or leg hits half, and head hits ten times; Damage 20 gives 20, 10 and
					// 200.
					if(rayc.transform.root.tag == "Enemy" || rayc.transform.tag == "Body" || rayc.transform.tag == "Hand" || rayc.transform.tag == "Head"
					|| rayc.transform.tag == "Leg")
					{
						
						bb = (GameObject)Instantiate(Weapons[Weapon-1].BulletBloodEffect, rayc.point, rot);
						
						bb.GetComponent<AudioSource>().clip = Weapons[Weapon-1].HitSound;
						bb.GetComponent<AudioSource>().Play();
						
						if(rayc.transform.tag == "Body") rayc.transform.root.GetComponent<ZombieController>().Health -= Weapons[Weapon-1].Damage;
						if(rayc.transform.tag == "Hand" || rayc.transform.tag == "Leg") rayc.transform.root.GetComponent<ZombieController>().Health -= Weapons[Weapon-1].Damage / 2;
						if(rayc.transform.tag == "Head") rayc.transform.root.GetComponent<ZombieController>().Health -= Weapons[Weapon-1].Damage * 10;
					}
					else if(rayc.transform.root.tag == "Dead")
					{
						// On a dead body, the hole is parented to the hit bone so it moves with
						// the body.
						o = (GameObject)Instantiate(Weapons[Weapon-1].BulletHole, rayc.point, rot);
						bb = (GameObject)Instantiate(Weapons[Weapon-1].BulletBloodEffect, rayc.point, rot);
						
						o.transform.parent = rayc.transform;
					}
					else 
					{
						bb = (GameObject)Instantiate(Weapons[Weapon-1].BulletEffect, rayc.point, rot);
						o = (GameObject)Instantiate(Weapons[Weapon-1].BulletHole, rayc.point, rot);
						o.transform.Rotate(0, 90, 0);
					}
					
					// Every impact effect gets the same extra -90 degree turn on X.
					bb.transform.Rotate(-90, 0, 0);
				}
			}
			
			SpawnPoint.GetComponent<AudioSource>().clip = Weapons[Weapon-1].FireSound;
			SpawnPoint.GetComponent<AudioSource>().Play();
			
			if(!Weapons[Weapon-1].OneShot)
			fire = (int)Weapons[Weapon-1].FireInterval;
			// Clearing CanFire makes a one-shot weapon wait for the next press.
			if(Weapons[Weapon-1].OneShot==true) { CanFire = false; fire = (int)Weapons[Weapon-1].FireInterval;}
			Weapons[Weapon-1].ClipSize--;
			
			// An automatic reload on an empty magazine waits the full ReloadTime for the refill
			// and starts the animation after WaitForReload, the reverse split of a manual reload.
			if(Weapons[Weapon-1].ClipSize <= 0 && Weapons[Weapon-1].Clips > 0 && Weapons[Weapon-1].ClipSize != Weapons[Weapon-1].MaxClipSize)
			{
				reloading = true;
				Invoke("ReloadWeapon", Weapons[Weapon-1].ReloadTime);
				Invoke("PlayAudio", Weapons[Weapon-1].Animations.WaitForReload);
			}
		}
	}

	public void  ChangeWeapon ( int ID ) 
	{
		// Switching happens only to a different enabled slot, or to any enabled slot during Start.
		// The old model is found by the name "Unique", so the new one must take that name.
		if(ID != Weapon || start == true)
		if(Weapons[ID-1].Enabled == true)
		{
			Weapon = ID;
			
			Destroy(GameObject.Find("Unique"));
				Ob = (GameObject)Instantiate(Weapons[Weapon-1].WeaponModel, Weapons[Weapon-1].WeaponLocation.position, Weapons[Weapon-1].WeaponLocation.rotation);
				Ob.transform.localScale = Weapons[Weapon-1].ModelScale;
				Ob.transform.parent = Weapons[Weapon-1].WeaponLocation;
				Ob.name = "Unique";
		}
	}
	
	public void ReloadWeapon()
	{
		// shot is the number of missing rounds. With MaxClipSize 30, ClipSize 12 and Clips 10,
		// shot is 18 and exceeds Clips, so the magazine becomes 22 and Clips 0.
		int shot = Weapons[Weapon-1].MaxClipSize - Weapons[Weapon-1].ClipSize;
			
				if(Weapons[Weapon-1].Clips >= shot)
				{
					Weapons[Weapon-1].ClipSize += shot;
					Weapons[Weapon-1].Clips = Weapons[Weapon-1].Clips - shot;
				}
				else
				{
					Weapons[Weapon-1].ClipSize += Weapons[Weapon-1].Clips;
					Weapons[Weapon-1].Clips = 0;
				}
					
		reloading = false;
	}
	
	public int GetClipSize() {return Weapons[Weapon-1].ClipSize;}
	public int GetClips() {return Weapons[Weapon-1].Clips;}
	
	public int FindByName (string Name)
	{	for(int i = 0; i < Weapons.Length; i ++)
		{
			if(Weapons[i].Name == Name) return i;
		}
		// An unmatched name returns 0, the same result as a match in the first slot; the index is
		// 0-based, unlike Weapon.
		return 0;
	}
	
	/// <summary>
	/// Invoked by name from both reload paths; starts the reload animation and the reload sound.
	/// </summary>
	public void PlayAudio()
	{
		if(Weapons[Weapon-1].Animations.Reload != null)
		{
			Ob.GetComponent<Animation>()[Weapons[Weapon-1].Animations.Reload.name].speed = Weapons[Weapon-1].Animations.ReloadSpeed;
			Ob.GetComponent<Animation>().Stop();
			Ob.GetComponent<Animation>().Play(Weapons[Weapon-1].Animations.Reload.name);
		}
		
		SpawnPoint.GetComponent<AudioSource>().clip = Weapons[Weapon-1].ReloadSound;
		SpawnPoint.GetComponent<AudioSource>().Play();
	}
	
	/// <summary>
	/// ID is 1-based, like Weapon.
	/// </summary>
	public void ActivateWeapon(int ID) {Weapons[ID-1].Enabled = true;}
}
