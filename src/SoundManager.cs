using UnityEngine;

/// <summary>
/// Audio on the persistent game object: the background music channel plays one looping clip at
/// the BGM volume of the settings.
/// </summary>
public class SoundManager : MonoBehaviour
{
    public static BGMChannel BGM;

    public AudioSource BGMSource;

    void Awake()
    {
        BGM = new BGMChannel(BGMSource);
    }

    static AudioClip Clip(string name)
    {
        return Resources.Load<AudioClip>("Sound/" + name);
    }

    public class BGMChannel
    {
        public AudioClip Intro = Clip("BGM/Intro");

        private AudioSource Source;

        public BGMChannel(AudioSource source)
        {
            Source = source;
        }

        // The clip already playing goes on rather than starting over.
        public void Play(AudioClip clip)
        {
            if (Source.clip == clip && Source.isPlaying)
                return;
            Source.clip = clip;
            Source.loop = true;
            Source.volume = ConfigGame.instance.BGMVolume;
            Source.Play();
        }
    }
}
