// Stand-in for UnityEngine.Playables.PlayableDirector and PlayableAsset (Timeline playback). No tracks are evaluated: Play
// raises played and starts the clock; each Update (a MonoBehaviour here, so it gets Update) time advances by the frame's
// deltaTime and, on reaching duration (the asset's), playback stops and stopped is raised. Without an asset duration is 0.
namespace UnityEngine.Playables
{
    public class PlayableAsset : ScriptableObject
    {
        // The timeline's length in seconds (a Timeline asset works it out from its clips; here it is set).
        public double duration;
    }

    public class PlayableDirector : MonoBehaviour
    {
        public PlayableAsset playableAsset;
        public double time;
        [System.NonSerialized] bool playing;

        [field: System.NonSerialized] public event System.Action<PlayableDirector> played;
        [field: System.NonSerialized] public event System.Action<PlayableDirector> stopped;

        public double duration => playableAsset != null ? playableAsset.duration : 0.0;

        public void Play()
        {
            time = 0.0;
            playing = true;
            played?.Invoke(this);
        }

        public void Stop()
        {
            if (!playing) return;
            playing = false;
            time = 0.0;
            stopped?.Invoke(this);
        }

        void Update()
        {
            if (!playing) return;
            time += Time.deltaTime;
            if (time >= duration) Stop();
        }
    }
}
