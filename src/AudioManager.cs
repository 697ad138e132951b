using System;
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    private static AudioManager _Instance;

    /// <summary>
    /// The audio manager of the scene, looked up again once the one found is destroyed.
    /// </summary>
    public static AudioManager Instance
    {
        get
        {
            if (_Instance == null)
            {
                _Instance = FindObjectOfType<AudioManager>();
            }

            return _Instance;
        }
    }

    public AudioClip HiderRevealAudio;
    public AudioClip HintHotAudio;
    public AudioClip HintColdAudio;
    public float MusicVolume = 0.5f;
    public float SFXVolume = 1f;

    /// <summary>
    /// Seconds a fade out takes from full volume.
    /// </summary>
    public float FadeOutTime = 0.5f;

    private AudioSource _MusicSource;
    private readonly List<AudioSource> _SFXSources = new List<AudioSource>();
    private readonly List<AudioSource> _FadingSources = new List<AudioSource>();

    private void Awake()
    {
        _MusicSource = gameObject.AddComponent<AudioSource>();
        _MusicSource.loop = true;
        _MusicSource.volume = MusicVolume;
    }

    public void PlayMusic(AudioClip clip)
    {
        _MusicSource.clip = clip;
        _MusicSource.Play();
    }

    /// <summary>
    /// Plays a sound effect on a free source.
    /// </summary>
    /// <param name="randomizePitch">Varies the pitch slightly, so that repeated world sounds differ; cues keep theirs.</param>
    /// <returns>The source that plays the clip.</returns>
    public AudioSource PlaySFX(AudioClip clip, bool randomizePitch = true)
    {
        var source = _SFXSources.Find(s => !s.isPlaying && !_FadingSources.Contains(s));
        if (source == null)
        {
            source = gameObject.AddComponent<AudioSource>();
            _SFXSources.Add(source);
        }

        source.clip = clip;
        source.volume = SFXVolume;
        source.pitch = randomizePitch ? 0.9f + (float)new System.Random(Guid.NewGuid().GetHashCode()).NextDouble() * 0.2f : 1f;
        source.Play();
        return source;
    }

    /// <summary>
    /// Lowers the source's volume over the following frames, then stops it.
    /// </summary>
    public void FadeOutAudioSource(AudioSource source)
    {
        if (!_FadingSources.Contains(source))
        {
            _FadingSources.Add(source);
        }
    }

    public float GetMusicVolume()
    {
        return _MusicSource.volume;
    }

    public void SetMusicVolume(float volume)
    {
        _MusicSource.volume = volume;
    }

    // Update is called once per frame
    void Update()
    {
        // Fades run on unscaled time, so a sound stopped while paused still ends.
        foreach (var source in _FadingSources.ToArray())
        {
            source.volume -= SFXVolume * Time.unscaledDeltaTime / FadeOutTime;
            if (source.volume <= 0f || !source.isPlaying)
            {
                source.Stop();
                _FadingSources.Remove(source);
            }
        }
    }
}
