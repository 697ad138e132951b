/*
 * Starts the background music, plays ambient sounds at random intervals measured in milliseconds,
 * and lowers the music while the game is paused. Update draws an interval and counts the elapsed
 * time up to it. When the interval is reached, the AmbientAudio sources are asked in turn, and the
 * one played last is skipped.
 */
using System;
using UnityEngine;

public class GameAudioController : MonoBehaviour
{
    public AudioClip BackgroundAudioClip;
    public int LowerAudioPlayTime;
    public int UpperAudioPlayTime;
    public bool ForcePlay;

    [SerializeField]
    public AmbientAudio[] AmbientAudios;
    private int _AudioPlayTime = -1;
    private AmbientAudio _LastPlayed;
    private float _ElapsedPlayTime = 0;

    private void GetNextAudioPlayTime() {
        System.Random RandomGenerator = new System.Random(Guid.NewGuid().GetHashCode());
        // Next's upper bound is exclusive, and it throws if LowerAudioPlayTime is greater than
        // UpperAudioPlayTime.
        _AudioPlayTime = RandomGenerator.Next(LowerAudioPlayTime, UpperAudioPlayTime);
    }

    private void PlayAmbientAudio() {
        bool bPlayed = false;
        // Sources are asked in array order and the first to pass ShouldPlay is played, so earlier
        // entries get more chances.
        foreach(AmbientAudio audioSource in AmbientAudios) {
            if(_LastPlayed != audioSource) {
                if(audioSource.ShouldPlay()) {
                    audioSource.PlayAmbientAudio();
                    _LastPlayed = audioSource;
                    bPlayed = true;
                    break;
                }
            }
        }

        // The forced pick can repeat the last source and does not update _LastPlayed.
        if(!bPlayed && ForcePlay) {
            System.Random RandomGenerator = new System.Random(Guid.NewGuid().GetHashCode());
            int Result = RandomGenerator.Next(0, AmbientAudios.Length);
            AmbientAudios[Result].PlayAmbientAudio();
        }   
    }

    // Start is called before the first frame update
    void Start()
    {
        AudioManager.Instance.PlayMusic(BackgroundAudioClip);
        GameManager.Instance.GameStateChanged += OnGameStateChanged;
    }

    private void OnGameStateChanged(object sender, GameManager.GameStateChangedEventArgs e) {
        if (AudioManager.Instance != null) {
            if (e.NewState == Constants.GameState.Paused) {
                // Pausing scales the volume by 0.2 and resuming scales it by 5, which restores it:
                // 0.8 becomes 0.16 and then 0.8 again.
                AudioManager.Instance.SetMusicVolume(AudioManager.Instance.GetMusicVolume() * 0.2f);
            }
            else {
                AudioManager.Instance.SetMusicVolume(AudioManager.Instance.GetMusicVolume() * 5);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {

        // -1 marks that no interval has been drawn yet.
        if (_AudioPlayTime <= -1) {
            GetNextAudioPlayTime();
        }

        _ElapsedPlayTime += Time.deltaTime * 1000;
        if(_ElapsedPlayTime >= _AudioPlayTime) {
            PlayAmbientAudio();
            _ElapsedPlayTime = 0;
            GetNextAudioPlayTime();
        }
    }
}
