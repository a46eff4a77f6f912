using UnityEngine;

/// <summary>
/// Audio on the persistent game object: a background music channel that plays one looping clip at
/// the BGM volume of the settings, and a sound effect channel at the SFX volume.
/// </summary>
public class SoundManager : MonoBehaviour
{
    public static BGMChannel BGM;
    public static SFXChannel SFX;

    public AudioSource BGMSource;
    public AudioSource SFXSource;

    void Awake()
    {
        BGM = new BGMChannel(BGMSource);
        SFX = new SFXChannel(SFXSource);
    }

    static AudioClip Clip(string name)
    {
        return Resources.Load<AudioClip>("Sound/" + name);
    }

    public class BGMChannel
    {
        public AudioClip Intro = Clip("BGM/Intro");
        public AudioClip Menu = Clip("BGM/Menu");
        public AudioClip Arena = Clip("BGM/Arena");
        public AudioClip BattleBoss = Clip("BGM/BattleBoss");
        public AudioClip BattleStage = Clip("BGM/BattleStage");
        public AudioClip GameOver = Clip("BGM/GameOver");
        public AudioClip Victory = Clip("BGM/Victory");
        public AudioClip Sad = Clip("BGM/Sad");
        public AudioClip StoryCharacter = Clip("BGM/StoryCharacter");
        public AudioClip StoryChill = Clip("BGM/StoryChill");
        public AudioClip StoryFast = Clip("BGM/StoryFast");
        public AudioClip StoryFunny = Clip("BGM/StoryFunny");
        public AudioClip StorySecret = Clip("BGM/StorySecret");
        public AudioClip StorySlow = Clip("BGM/StorySlow");

        private AudioSource Source;
        // The clip to come back to after a temporary one (a cutscene's music).
        private AudioClip OriginalClip;

        public BGMChannel(AudioSource source)
        {
            Source = source;
        }

        public void Play(AudioClip clip)
        {
            Play(clip, true, false, false);
        }

        public void Play(AudioClip clip, bool loop)
        {
            Play(clip, loop, false, false);
        }

        public void Play(AudioClip clip, bool loop, bool temporary)
        {
            Play(clip, loop, temporary, false);
        }

        /// <summary>
        /// The clip already playing goes on unless a restart is asked for. A temporary clip keeps
        /// the one it replaces, for RestoreClip.
        /// </summary>
        public void Play(AudioClip clip, bool loop, bool temporary, bool restart)
        {
            if (temporary && OriginalClip == null)
                OriginalClip = Source.clip;
            if (!temporary)
                OriginalClip = null;
            if (Source.clip == clip && Source.isPlaying && !restart)
                return;
            Source.clip = clip;
            Source.loop = loop;
            Source.volume = ConfigGame.instance.BGMVolume;
            Source.Play();
        }

        public void Pause()
        {
            Source.Pause();
        }

        // Goes back to the clip a temporary one replaced, or resumes the current one.
        public void RestoreClip()
        {
            if (OriginalClip != null)
            {
                AudioClip clip = OriginalClip;
                OriginalClip = null;
                Play(clip);
            }
            else if (Source.clip != null && !Source.isPlaying)
            {
                Source.Play();
            }
        }

        public void UnsetOriginalClip()
        {
            OriginalClip = null;
        }
    }

    public class SFXChannel
    {
        public AudioClip OK = Clip("SFX/OK");
        public AudioClip Cancel = Clip("SFX/Cancel");
        public AudioClip Menu = Clip("SFX/Menu");
        public AudioClip Select = Clip("SFX/Select");
        public AudioClip Collect = Clip("SFX/Collect");
        public AudioClip Warp = Clip("SFX/Warp");

        private AudioSource Source;

        public SFXChannel(AudioSource source)
        {
            Source = source;
        }

        public void Play(AudioClip clip)
        {
            Play(clip, true);
        }

        // With interrupt false the effect waits its turn rather than cutting the one playing.
        public void Play(AudioClip clip, bool interrupt)
        {
            if (interrupt)
                Source.Stop();
            Source.PlayOneShot(clip, ConfigGame.instance.SFXVolume);
        }

        // One of the clips, picked at random.
        public void Play(AudioClip[] clips, float volume)
        {
            Source.PlayOneShot(clips[Random.Range(0, clips.Length)], ConfigGame.instance.SFXVolume * volume);
        }
    }
}
