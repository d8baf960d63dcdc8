/*
 * Describes one zombie spawned per wave: its prefab, its spawn transform, and the health, damage
 * and speed copied onto it.
 */
#pragma warning disable 168, 219

using System;
using Boo.Lang.Runtime;

[System.Serializable]
public class ZombieSpawnEntry
{
    public UnityEngine.GameObject Type;

    public UnityEngine.Transform SpawnPoint;

    public System.Single HP;

    public System.Single Speed;

    public System.Int32 Damage;

    public ZombieSpawnEntry()
    {
        HP = 500;
        Speed = 5;
        Damage = 20;
    }
}
