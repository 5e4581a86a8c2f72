/*
 * Plays background music for each game phase through the one AudioSource this component requires.
 * Each public Play method hands its clip array to PlayMusic, which picks one clip at random and
 * loops it. The single-player win and lose clips are the exception and play once. Start caches the
 * AudioSource and applies the saved music volume, so the Play and Stop methods rely on Start
 * having run first.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class AudioManager : MonoBehaviour {
    
    public AudioClip[] mainMenuBgm;
    public AudioClip[] matchLoadingMusic;
    public AudioClip[] matchEndMusic;
    public AudioClip[] spWinMusic;
    public AudioClip[] spLoseMusic;
    public AudioClip[] matchBGM;

    /// <summary>
    /// Awake sets this only while it is empty, so the first AudioManager to wake keeps it and a
    /// later one does not replace it.
    /// </summary>
    public static AudioManager Instance;
    private AudioSource audioSource;

    private void Awake() {
        if(Instance == null) {
            Instance = this;
        }
    }

    // Use this for initialization
    void Start () {
        audioSource = GetComponent<AudioSource>();
        // With this set, AudioListener.volume no longer scales the music, so only this source's
        // own volume controls it.
        audioSource.ignoreListenerVolume = true;
        audioSource.volume = SettingsManager.MusicVolume;
    }



    public void PlayMainMenuBGM() {
        PlayMusic(mainMenuBgm);
    }

    public void PlayMatchLoadingMusic() {
        PlayMusic(matchLoadingMusic);
    }

    public void PlayMatchBGM() {
        PlayMusic(matchBGM);
    }

    public void PlayMatchEndingMusic() {
        PlayMusic(matchEndMusic);
    }

    public void PlaySPWinMusic() {
        PlayMusic(spWinMusic, false);
    }

    public void PlaySPLoseMusic() {
        PlayMusic(spLoseMusic, false); 
    }



    /// <summary>
    /// The current track is stopped before anything else, so an empty array leaves silence.
    /// Random.Range on ints excludes the upper bound, so three clips give index 0, 1 or 2.
    /// </summary>
    private void PlayMusic(AudioClip[] clips, bool loop = true) {
        audioSource.Stop();

        AudioClip clip;
        if(clips.Length > 0) {
            clip = clips[Random.Range(0, clips.Length)];
        } else {
            return;
        }

        if(clip == null) {
            Debug.LogError("Trying to play audio but no clip to play for audioSource on " + audioSource.gameObject.name);
            return;
        }

        audioSource.clip = clip;
        audioSource.time = 0f;
        audioSource.loop = loop;
        audioSource.Play();
    }

    public void SetVolume(float volume) {
        // A call before Start has no source yet and is dropped; Start later applies
        // SettingsManager.MusicVolume instead.
        if(audioSource != null) {
            audioSource.volume = volume;
        }
    }

    public void StopMusic() {
        audioSource.Stop();
    }

}
