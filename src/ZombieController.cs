/*
 * Drives one zombie. At start it picks random attack and move clips. It plays random moans at
 * uneven intervals and attacks the player when close. Health is lowered from outside, for example
 * by WeaponSystem hits. Update checks it each frame, and on death the zombie pays the player,
 * spawns the DeadZombie prefab and destroys itself.
 */
using UnityEngine;


[System.Serializable]
public class Moans
{
	public AudioClip Moan1;
	public AudioClip Moan2;
	public AudioClip Moan3;
	public AudioClip Moan4;
	public AudioClip Moan5;
	public AudioClip Moan6;
}

[System.Serializable]
public class Anims
{
	public AnimationClip Death;
	public AnimationClip Walk;
	public AnimationClip Run;
	public AnimationClip RunSecond;
	public AnimationClip Idle;
	public AnimationClip Attack;
	public AnimationClip AttackSecond;
	public AnimationClip AttackThird;
}

[System.Serializable]
public class ZombieController : MonoBehaviour 
{
	public Moans MoansClips;
	
	public Anims Animations;
	
	public GameObject Player;
	public float Health = 100;
	public int Damage = 5;
	public bool Alive = true;
	public float MinDistance = 6;
	
	public GameObject DeadZombie;
	
	private RaycastHit hit;
	private RaycastHit hit2;
	
	private bool moving;
	private bool play = true;

	private bool rot = true;
	
	private int r = 10;
	
	private float ran;
	
	private AnimationClip att;
	private AnimationClip wlk;
	
	private int tik = 0;
	
	private float mn = 0;
	
	private AudioClip au;
	
	public void Start()
	{
		if(Player == null) Player = GameObject.Find("Player");
		
		var ran = Random.Range(0, 3);
		if(ran >= 0 && ran < 1)
			att = Animations.Attack;
		
		if(ran >= 1 && ran < 2)
			att = Animations.AttackSecond;
		
		if(ran >= 2 && ran < 3)
			att = Animations.AttackThird;
		
		// Agents with speed 9 or more run with one of two run clips; slower agents walk.
		if(GetComponent<NavMeshAgent>().speed >= 9) 
		{
			var ran2 = Random.Range(0, 2);
			if(ran2 >= 0 && ran2 < 1)
				wlk = Animations.Run;
		
			if(ran2 >= 1 && ran2 < 2)
				wlk = Animations.RunSecond;
		}
		else wlk = Animations.Walk;
		
		GetComponent<Animation>()[Animations.Walk.name].speed = 2f;
		GetComponent<Animation>()[Animations.Run.name].speed = 1f;
		GetComponent<Animation>()[Animations.RunSecond.name].speed = 1f;
	}
	
	public void Awake()
	{
		// A zero destination counts as unset and is replaced by the player's position at spawn;
		// this script never updates it afterwards.
		if(GetComponent<NavMeshAgent>().destination == Vector3.zero) GetComponent<NavMeshAgent>().destination = GameObject.Find("Player").transform.position;
	}
	
	public void Update()
	{
		if(Health <= 0 && Alive == true)
		{
			GetComponent<Animation>().CrossFade(Animations.Death.name);
			Alive = false;
			GetComponent<AudioSource>().Stop();
			
			// The reward is 100, plus Damage/5 in integer division, plus Level*10, plus a random
			// 0–19. For example, Damage 5 and Level 2 give 100 + 1 + 20 + r.
			Player.GetComponent<PlayerController>().Money = Player.GetComponent<PlayerController>().Money + (100 + Mathf.Round(Damage/5*100)/100 + GameObject.Find("ZombieSpawner").GetComponent<ZombieSpawnController>().Level*10 + 
				Mathf.Round(Random.Range(0,20)*100)/100);
			
			Instantiate(DeadZombie, transform.position, transform.rotation);
			Destroy(this.gameObject);
		}	
	}
	
	public void FixedUpdate()
	{
		// mn grows by 0.1–1 per fixed step and a moan plays at 200, so moans come roughly every
		// 200 to 2000 steps.
		if(mn < 200)
			mn += Random.Range(0.1f, 1);
		else 
		{
			// The integer range gives 0–5, one value per moan clip.
			var ra = Random.Range(0, 6);
			AudioClip mo = null;
			if(ra >= 0 && ra < 1)
				mo = MoansClips.Moan1;
			if(ra >= 1 && ra < 2)
				mo = MoansClips.Moan2;
			if(ra >= 2 && ra < 3)
				mo = MoansClips.Moan3;
			if(ra >= 3 && ra < 4)
				mo = MoansClips.Moan4;
			if(ra >= 4 && ra < 5)
				mo = MoansClips.Moan5;
			if(ra >= 5 && ra < 6)
				mo = MoansClips.Moan6;
				
			GetComponent<AudioSource>().clip = mo;
			GetComponent<AudioSource>().Play();
			
			mn = 0;
		}
		
		if(Alive)
		{
			// tik counts attack steps. At 60, damage is sent if the player is within 6 units, then
			// tik restarts; the reset at 65 keeps it from growing past that point.
			if(tik >= 65) tik = 0;
			if(Player != null && Vector3.Distance(Player.transform.position, transform.position) <= 6 && tik >= 60) 
			{
				Player.BroadcastMessage("ApplyDamage", Damage);
				tik = 0;
			}
			
			if(GetComponent<NavMeshAgent>().path != null) 
			{
				moving = true;
				play = true;
			}
			else 
			{
				moving = false;
				play = true;
			}
			
			float dis = 0;
			if(Player != null) dis = Vector3.Distance(transform.position, Player.transform.position);
			
			if(GetComponent<NavMeshAgent>().path == null) GetComponent<Animation>().CrossFade(Animations.Idle.name);
			// Within MinDistance, the zombie attacks instead of playing its move clip.
			if(Player != null && dis <= MinDistance)
			{
				moving = false;
				play = true;
				Attack();
			}
		}
		
		// play is set true on every living step, so the move crossfade is re-issued each step
		// while moving.
		if(moving == true && play == true)
		{
			GetComponent<Animation>().CrossFade(wlk.name);
			play = false;
		}
	}
	
	public void Attack()
	{
		GetComponent<Animation>().CrossFade(att.name);
		
		// Only attacking advances tik, so damage starts after 60 consecutive or accumulated attack
		// steps.
		tik++;
	}
}
