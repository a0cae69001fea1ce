/*
 * Switches a particle smoke emitter on and off. Awake stops any emission. Show and ShowTrain
 * restart looping emission with a particle lifetime range. Hide stops emitting while existing
 * particles finish their lifetime.
 */
using UnityEngine;

public class Motion_Smoke : MonoBehaviour
{

    public float Speed = 0.01f;
    float offsetY=0.01f;
	public ParticleSystem Smoke;
	bool m_bstarted;



    ParticleSystem.MinMaxCurve MinMaxLivetimeStopped = new ParticleSystem.MinMaxCurve(3, 8);
    ParticleSystem.MinMaxCurve MinMaxLivetimeMoving = new ParticleSystem.MinMaxCurve(1, 3);

	public GameObject Arrow;

	/// <summary>
	/// These module handles write through to Smoke, so the changes made later in Show and Hide take
	/// effect.
	/// </summary>
	ParticleSystem.MainModule main;
	ParticleSystem.EmissionModule emissionMod;

	// Use this for initialization
	void Awake ()
	{
		main = Smoke.main;
        main.loop = false;
        emissionMod = Smoke.emission;

		if (Smoke.isPlaying)
        {
            Smoke.Stop(false, ParticleSystemStopBehavior.StopEmitting);
        }
        emissionMod.enabled = false;

    }

	public void Show(bool bMoving)
	{
        m_bstarted = true;

		// Moving smoke lives 1 to 3 seconds, and standing smoke 3 to 8.
		if (bMoving)
			main.startLifetime = MinMaxLivetimeMoving;
		else
			main.startLifetime = MinMaxLivetimeStopped;


        emissionMod.enabled = true;
        main.loop = true;
        Smoke.Play(false);
    }

	public void ShowTrain()
	{
        m_bstarted = true;

        main.startLifetime = new ParticleSystem.MinMaxCurve(15, 18);

        emissionMod.enabled = true;
        main.loop = true;

        Smoke.Play(false);
    }
    public void Hide()
	{
        m_bstarted = false;

		// Nothing is changed when the system is not playing.
		if (Smoke.isPlaying)
		{
            main.loop = false;
            Smoke.Stop(false,ParticleSystemStopBehavior.StopEmitting);
            emissionMod.enabled = false;
        }

	}
}
