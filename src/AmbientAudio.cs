/*
 * Holds ambient clips and a play chance: ShouldPlay rolls against AmbientChance, and
 * PlayAmbientAudio sends one randomly chosen clip to the shared AudioManager.
 */
using System;
using UnityEngine;

public class AmbientAudio : MonoBehaviour
{
    [SerializeField]
    public AudioClip[] AudioClips;
    public int AmbientChance;

    public bool ShouldPlay() {
        System.Random RandomGenerator = new System.Random(Guid.NewGuid().GetHashCode());
        // Next(1, 100) yields 1 to 99, so an AmbientChance of 30 passes 30 of 99 draws and 99 or
        // more always passes.
        int Result = RandomGenerator.Next(1, 100);

        return Result <= AmbientChance;
    }

    public void PlayAmbientAudio() {
        if(AudioClips != null && AudioClips.Length > 0 && AudioManager.Instance != null) {
            System.Random RandomGenerator = new System.Random(Guid.NewGuid().GetHashCode());
            int Result = RandomGenerator.Next(0, AudioClips.Length);
            AudioManager.Instance.PlaySFX(AudioClips[Result]);
        }
    }
}
