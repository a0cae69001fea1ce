/*
 * Plays a soldier's looping footstep sound on MovementAudioSource. Awake starts it deactivated, so
 * walk and run calls do nothing until Activate runs; both Activate and DeActivate keep the sources
 * at 2D. Walk and run choose a random clip from their list, loop it, and delay its start according
 * to the avoidance counter.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoldierAudio : MonoBehaviour
{
    private bool m_bSoundON;

    public AudioSource MovementAudioSource;
    public AudioSource SFXAudioSource;

    public List<AudioClip> aWalkingClip = new List<AudioClip>();
    public List<AudioClip> aRunningClip = new List<AudioClip>();
    private float fTimeDelay = 0.1133f;
    private void Awake()
    {
        DeActivate();
    }

    public void Activate()
    {
        m_bSoundON = true;
        SFXAudioSource.spatialBlend = 0f;
        MovementAudioSource.spatialBlend = 0f;
    }

    public void DeActivate()
    {
        m_bSoundON = false;
        SFXAudioSource.spatialBlend = 0f;
        MovementAudioSource.spatialBlend = 0f;
    }

   


    /// <summary>
    /// Does not check m_bSoundON, so it also silences a loop started before DeActivate.
    /// </summary>
    public void AudioStop()
    {
        MovementAudioSource.loop = false;
        MovementAudioSource.Stop();
        MovementAudioSource.enabled = false;
    }

    public void AudioRun(int m_nAvoidanceCounter)
    {
        if (!m_bSoundON) return;
        MovementAudioSource.enabled = true;

        MovementAudioSource.Stop();
        int nrRandom = Random.Range(0, aRunningClip.Count);
        MovementAudioSource.clip = aRunningClip[nrRandom];
        MovementAudioSource.loop = true;
        float randomaTime = Random.Range(0f, 0.02f);
        // Staggers units by 0.1133 s per counter step plus up to 0.02 s of jitter; a counter of 3
        // starts the loop after 0.2266 to 0.2466 s, and a counter of 1 starts it after at most
        // 0.02 s.
        MovementAudioSource.PlayDelayed((m_nAvoidanceCounter-1) * fTimeDelay+ randomaTime);//0.1133f
    }
    public void AudioWalk(int m_nAvoidanceCounter)
    {
        if (!m_bSoundON) return;
        MovementAudioSource.enabled = true;
        MovementAudioSource.Stop();
        int nrRandom = Random.Range(0, aWalkingClip.Count);

        MovementAudioSource.clip = aWalkingClip[nrRandom];
        MovementAudioSource.loop = true;
        float randomaTime = Random.Range(0f, 0.02f);
        MovementAudioSource.PlayDelayed((m_nAvoidanceCounter - 1) * fTimeDelay + randomaTime);

    }
}
