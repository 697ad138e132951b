/*
 * Plays a movement sound chosen by the name of the tile being walked on. It keeps one AudioSource
 * and the tile name it belongs to, so the sound restarts only when it has stopped or the tile
 * changes.
 */
using System;
using UnityEngine;

public class TileAudio : MonoBehaviour
{
    private AudioSource _MovementAudioSource;
    private string _CurrentTileName;

    [Serializable]
    public struct TileAudios {
        public Sprite TileSprite;
        public AudioClip MovementAudioClip;
    }
    public TileAudios[] AudioClips;

    public void PlayTileAudio(string tileName) {
        if(_MovementAudioSource != null && _MovementAudioSource.isPlaying) {
            if (AudioManager.Instance != null && _CurrentTileName != tileName) {
                PlayMovementAudio(tileName);
            }
        }
        else if((_MovementAudioSource == null || !_MovementAudioSource.isPlaying) && AudioManager.Instance != null) {
            PlayMovementAudio(tileName);
        }
    }

    public void TryFadeOutTileAudio() {
        if(_MovementAudioSource != null && _MovementAudioSource.isPlaying) {
            AudioManager.Instance.FadeOutAudioSource(_MovementAudioSource);
            // Clearing the reference makes the next PlayTileAudio call start a new sound.
            _MovementAudioSource = null;
        }
    }

    private void PlayMovementAudio(string tileName) {
        foreach(TileAudios TileAudio in AudioClips) {
            // The tile name is compared with the sprite's name and the first match wins; with no
            // match, the source and tile name are left as they were.
            if(TileAudio.TileSprite.name == tileName) {
                _CurrentTileName = tileName;
                _MovementAudioSource = AudioManager.Instance.PlaySFX(TileAudio.MovementAudioClip);
                break;
            }
        }
    }
}
