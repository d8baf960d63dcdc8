using UnityEngine;

[System.Serializable]
public class WeaponAnims
{
	public AnimationClip Fire;
	public AnimationClip Run;
	public AnimationClip Reload;
	public float FireSpeed = 1;
	public float RunSpeed = 1;
	public float ReloadSpeed = 1;
	
	/// <summary>
	/// Seconds an auto reload waits before its animation; the refill follows ReloadTime - WaitForReload
	/// after the animation starts.
	/// </summary>
	public float WaitForReload;
}

/// <summary>
/// One slot of WeaponSystem.Weapons. ClipSize is the rounds in the clip and Clips the rounds in
/// reserve. FireInterval counts fixed steps; ReloadTime is in seconds.
/// </summary>
[System.Serializable]
public class WeaponIDs
{
	public string Name;
	public bool Enabled;
	public bool OneShot;
	
	public GameObject WeaponModel;
	public Transform WeaponLocation;
	public Vector3 ModelScale = Vector3.one;
	
	public GameObject MuzzleFlash;
	public Transform MuzzleSocket;
	public GameObject BulletHole;
	public GameObject BulletEffect;
	public GameObject BulletBloodEffect;
	
	public AudioClip FireSound;
	public AudioClip ReloadSound;
	public AudioClip HitSound;
	
	public float Damage;
	public float DamageDistance;
	public float Impulse;
	public int Bullets = 1;
	public float Randomize;
	public float FireInterval;
	
	public int ClipSize;
	public int MaxClipSize;
	public int Clips;
	public float ReloadTime;
	
	public WeaponAnims Animations = new WeaponAnims();
}
