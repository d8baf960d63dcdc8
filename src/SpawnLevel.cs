/*
 * Holds one day's zombie roster, with day length and spawn period counted in fixed-update steps.
 */
#pragma warning disable 168, 219

using System;
using Boo.Lang.Runtime;

[System.Serializable]
public class SpawnLevel
{
    public ZombieSpawnEntry[] Zombies;

    public System.Single LevelTime;

    public System.Single SpawInterval;

    public SpawnLevel()
    {
        LevelTime = 1000;
        SpawInterval = 200;
    }
}
