/*
 * On enable, stops and clears every particle system on the object and its children. It then
 * replays them all one frame later from a coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CFX_ShurikenThreadFix : MonoBehaviour
{
    private ParticleSystem[] systems;

    void OnEnable()
    {
        systems = GetComponentsInChildren<ParticleSystem>();
        foreach(ParticleSystem system in systems) {
            system.Stop(true);
            system.Clear(true);
        }
        StartCoroutine("WaitFrame");
    }

    IEnumerator WaitFrame()
    {
        // Yielding null resumes on the next frame, so Play runs one frame after Stop and Clear.
        yield return null;

        foreach(ParticleSystem system in systems) {
            system.Play(true);
        }
    }
}
