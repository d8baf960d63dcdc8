/*
 * Runs a cycle of days. On each fixed step while a Player object exists, two counters advance. The
 * first ends the current day once it reaches Levels[Level].LevelTime, and the second calls
 * SpawnZombies every SpawInterval steps. Ending a day moves Level forward and replays the start
 * sound. Ending the last day or reaching MaxLevels freezes time and sets the player's End flag.
 */
#pragma warning disable 168, 219

using System;
using Boo.Lang.Runtime;

[System.Serializable]
public class ZombieSpawnController : UnityEngine.MonoBehaviour
{
    public System.Int32 Level;

    public System.Int32 MaxLevels;

    public SpawnLevel[] Levels;

    public UnityEngine.GUISkin Gui;

    public UnityEngine.AudioClip StartSound;

    public UnityEngine.AudioClip AmbSound;

    /// <summary>
    /// Steps counted in the current day; set back to 0 when a day ends.
    /// </summary>
    private System.Int32 time;

    /// <summary>
    /// Steps since the last wave; it is not reset when Level advances, so a wave's timing carries
    /// across days.
    /// </summary>
    private System.Int32 stime;

    private System.Int32 i;

    public ZombieSpawnController()
    {
        MaxLevels = 10;
    }

    public virtual void Start()
    {
        GetComponent<UnityEngine.AudioSource>().clip = StartSound;
        GetComponent<UnityEngine.AudioSource>().Play();
        // Ambient music plays on a separate object named AudioSource, so the start sound on this
        // object does not replace it.
        UnityEngine.GameObject.Find("AudioSource").GetComponent<UnityEngine.AudioSource>().clip = AmbSound;
        UnityEngine.GameObject.Find("AudioSource").GetComponent<UnityEngine.AudioSource>().Play();
    }

    public virtual void FixedUpdate()
    {
        // A day ends after LevelTime counted steps. On the last configured day, Level stays put
        // and the game ends with it.
        if (time >= Levels[Level].LevelTime)
        {
            System.Boolean lastDay;
            lastDay = Level == Levels.Length - 1;
            if (!lastDay)
            {
                Level++;
                GetComponent<UnityEngine.AudioSource>().clip = StartSound;
                GetComponent<UnityEngine.AudioSource>().Play();
            }
            time = 0;
            // Play freezes once Level reaches MaxLevels or the last configured day ends. With
            // timeScale 0, FixedUpdate stops being called, and mouse look is zeroed.
            if (Level >= MaxLevels || lastDay)
            {
                UnityEngine.Time.timeScale = 0;
                UnityEngine.GameObject.Find("Player").GetComponent<UnityStandardAssets.Characters.FirstPerson.FirstPersonController>().m_MouseLook.XSensitivity = 0;
                UnityEngine.GameObject.Find("Player").GetComponent<UnityStandardAssets.Characters.FirstPerson.FirstPersonController>().m_MouseLook.YSensitivity = 0;
                UnityEngine.GameObject.Find("Player").GetComponent<PlayerController>().End = true;
            }
        }
        else
        {
            // Counting only while a Player object exists holds the day still once that object is
            // gone.
            if (UnityEngine.GameObject.Find("Player") != null)
            {
                time++;
            }
        }
        // This reads Levels[Level] after any advance above, so a new day's interval applies on the
        // same step.
        if (stime >= Levels[Level].SpawInterval)
        {
            stime = 0;
            SpawnZombies();
        }
        else
        {
            if (UnityEngine.GameObject.Find("Player") != null)
            {
                stime++;
            }
        }
    }

    public virtual void SpawnZombies()
    {
        if (Levels[Level].Zombies.Length > 0)
        {
            i = 0;
            for (; i < Levels[Level].Zombies.Length; i++)
            {
                UnityEngine.GameObject Spawned;
                // Each entry yields one zombie per wave, so a roster of 3 with SpawInterval 200
                // spawns 3 zombies every 200 steps.
                Spawned = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(Levels[Level].Zombies[i].Type, Levels[Level].Zombies[i].SpawnPoint.position, Levels[Level].Zombies[i].SpawnPoint.rotation);
                Spawned.GetComponent<ZombieController>().Health = Levels[Level].Zombies[i].HP;
                Spawned.GetComponent<ZombieController>().Damage = Levels[Level].Zombies[i].Damage;
                Spawned.GetComponent<UnityEngine.NavMeshAgent>().speed = Levels[Level].Zombies[i].Speed;
            }
        }
    }

    public virtual void OnGUI()
    {
        // Shows the day as Level + 1 for steps 0 to 150 of each day, so Level 0 shows day 1. After
        // play freezes, time stays 0 and the label stays up.
        if (time >= 0 && time <= 150)
        {
            UnityEngine.GUI.skin = Gui;
            System.Int32 day;
            day = Level + 1;
            UnityEngine.GUI.Label(new UnityEngine.Rect(UnityEngine.Screen.width / 2 - 150, 200, 300, 200), "День " + day);
        }
    }

    public virtual void Main()
    {
    }
}
