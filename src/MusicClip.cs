/*
 * Plays music clips from aMusicClips, indexed by the MusiClip value, with crossfading. Fade stores
 * the next clip, its volume and loop flag. If a clip is playing, Update lowers the volume at
 * FadeSpeed per second down to FadeOutThreshold; FadeToNextClip then swaps the clip and Update
 * raises the volume back to the stored target. Play stops any fade and plays a clip as a one-shot.
 */
using UnityEngine;

public class MusicClip : MonoBehaviour {
    public enum AmbientMapType
    {
        Undefined,
        Beach,
        Town,
        Forest,
        Country
    }  
    public AmbientMapType AmbientMap_Type;

    public AudioClip[] aMusicClips = new AudioClip[15];
    public AudioSource audioSource;
    /// <summary>
    /// With the defaults, fading out from volume 1 takes (1 - 0.05) / 0.05 = 19 seconds, and fading
    /// back in runs at the same rate.
    /// </summary>
    public float FadeOutThreshold = 0.05f;
    public float FadeSpeed = 0.05f;
    /// <summary>
    /// Asking for the clip already assigned stops it and clears the clip, so Fade does not ignore
    /// it and the clip restarts with a fade in. The shorter overloads default to looping and to
    /// volume 1.
    /// </summary>
    public void FadeinClip(MusiClip n, float volume, bool bLoop) {
        if (Clip == aMusicClips[(int)n]) {
            Stop();
            audioSource.clip = null;
        }
        Fade(aMusicClips[(int)n], volume, bLoop);
    }
    public void FadeinClip(MusiClip n, float volume) {
        if (Clip == aMusicClips[(int)n]) {
            Stop();
            audioSource.clip = null;
        }
        Fade(aMusicClips[(int)n], volume, true);
    }
    public void FadeinClip(MusiClip n) {
        if (Clip == aMusicClips[(int)n]) {
            Stop();
            audioSource.clip = null;
        }
        Fade(aMusicClips[(int)n], 1f, true);
    }
    public void Play(MusiClip n) {
        Stop();
        audioSource.PlayOneShot(aMusicClips[(int)n], 1);
    }
    public void Play(MusiClip n, float volume) {
        Stop();     
        audioSource.PlayOneShot(aMusicClips[(int)n], volume);
    }
    public AudioClip Clip {
        get {
            return audioSource.clip;
        }
    }
    public bool IsPlaying {
        get {
            return audioSource.isPlaying;
        }
    }
    public bool Loop {
        get {
            return audioSource.loop;
        }
    }
    public float Volume {
        get {
            return audioSource.volume;
        }
    }
    private AudioClip nextClip;
    private bool nextClipLoop;
    private float nextClipVolume;
    /// <summary>
    /// A null clip, or the clip already assigned, is ignored. While the source is disabled Update
    /// does no fading, so the switch happens at once.
    /// </summary>
    private void Fade(AudioClip clip, float volume, bool loop) {
        if (clip == null || clip == audioSource.clip)
            return;
        this.nextClip = clip;
        this.nextClipVolume = volume;
        this.nextClipLoop = loop;
        if (audioSource.enabled) {
            if (IsPlaying) {
                this.fadeState = FadeState.FadingOut;
                return;
            }
            FadeToNextClip();
        }else FadeToNextClip();
    }
    private void Play() {
        this.fadeState = FadeState.FadingIn;
        this.audioSource.Play();
    }
    /// <summary>
    /// Resetting fadeState cancels a pending fade out, so Update never starts the stored next clip.
    /// </summary>
    public void Stop() {
        if (audioSource) {
            audioSource.Stop();
        }
        this.fadeState = FadeState.None;
    }
    #region private
    void Awake() {    
    }
    private void FadeToNextClip() {
        // The volume is only capped at nextClipVolume here, so fading in starts from the faded-out level.
        audioSource.volume = Mathf.Min(audioSource.volume, nextClipVolume);
        audioSource.clip = nextClip;
        audioSource.loop = nextClipLoop;
        this.fadeState = FadeState.FadingIn;
        if (audioSource.enabled) {
            audioSource.Play();
        }
    }
    public enum FadeState
    {
        None,
        FadingOut,
        FadingIn
    }
    FadeState fadeState = FadeState.None;
    /// <summary>
    /// The fade in ends once the volume reaches nextClipVolume, and it may overshoot by one frame's
    /// step.
    /// </summary>
    void Update() {
        if (audioSource == null || audioSource.enabled == false)
            return;
        if (this.fadeState == FadeState.FadingOut) {
            if (audioSource.volume > FadeOutThreshold) {
                audioSource.volume -= FadeSpeed * Time.deltaTime;
            } else {
                FadeToNextClip();
            }
        } else if (this.fadeState == FadeState.FadingIn) {
            if (audioSource.volume < nextClipVolume) {
                audioSource.volume += FadeSpeed * Time.deltaTime;
            } else {
                this.fadeState = FadeState.None;
            }
        }
    }
    #endregion
}
