/*
 * An empty behaviour whose Main method has no body and does nothing.
 */
#pragma warning disable 168, 219

using System;
using Boo.Lang.Runtime;

[System.Serializable]
public class ZombieControllerCopy : UnityEngine.MonoBehaviour
{
    public virtual void Main()
    {
    }
}
