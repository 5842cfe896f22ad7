using UnityEngine;

/// <summary>
/// The sounds of the main scene and of the games that have no sound class of their own. Music
/// values are the button and chip sounds, played on musicSource; Effects are the wheel and win
/// sounds, played on effectsSource. Each is a one-shot, so sounds may overlap.
/// </summary>
public class AudioManager : MonoBehaviour
{
    public static AudioManager Instance;

    public AudioSource musicSource;
    public AudioSource effectsSource;

    [Space]
    // One clip per value, in the order of the Music and Effects enums; a missing clip plays nothing.
    public AudioClip[] musicClips;
    public AudioClip[] effectClips;

    [Space]
    // The looping wheel sounds that UIManager gives the game's wheel source.
    public AudioClip wheelSpinClipJJ;
    public AudioClip wheelR;

    void Awake()
    {
        Instance = this;
    }

    public void PlayMusic(Music music)
    {
        Play(musicSource, musicClips, (int)music);
    }

    public void PlayEffects(Effects effect)
    {
        Play(effectsSource, effectClips, (int)effect);
    }

    /// <summary>
    /// As in the games' sound classes the flag is inverted: true lets both sources sound, false
    /// mutes them. Header passes the inverse of its mute state.
    /// </summary>
    public void Mute(bool mute)
    {
        musicSource.mute = !mute;
        effectsSource.mute = !mute;
    }

    void Play(AudioSource source, AudioClip[] clips, int index)
    {
        if (source == null || clips == null || index < 0 || index >= clips.Length || clips[index] == null)
        {
            return;
        }
        source.PlayOneShot(clips[index]);
    }
}
