/*
 * Keeps one persistent set of AudioSources and plays or stops them by name. TryPlaySound and
 * StopSound use reflection to find the public field named by the string, so callers must pass
 * exact field names such as "rain1".
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public static AudioManager instance;

    public AudioSource button1;
    public AudioSource chillTrap;
    public AudioSource eroika;
    public AudioSource eroika2;
    public AudioSource frankumTechno;
    public AudioSource jumping1;
    public AudioSource rain1;
    public AudioSource running1;
    public AudioSource city;
    public AudioSource spray;

    /// <summary>
    /// The first instance becomes the shared one, and any later copy destroys its own GameObject.
    /// </summary>
    private void Awake()
    {
        if (instance == null) {
            instance = this;
        }
        else {
            Destroy(gameObject);
        }

        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Without force, a source that is already playing is left alone, so calling this every frame
    /// keeps a loop going instead of restarting it. With force, the source restarts.
    /// </summary>
    public void TryPlaySound(string sound, bool loop=false, bool force=false)
    {
        AudioSource a = (AudioSource)typeof(AudioManager).GetField(sound).GetValue(this);
        if (a.isPlaying && !force) {
            return;
        }
        a.loop = loop;
        a.Play();
    }

    public void stopAllSounds()
    {
        // Stops each AudioSource component on this GameObject, found by component lookup rather
        // than through the fields.
        AudioSource[] sounds = GetComponents<AudioSource>();
        foreach (AudioSource sound in sounds) {
            sound.Stop();
        }
    }

    public void StopSound(string sound)
    {
        AudioSource a = (AudioSource)typeof(AudioManager).GetField(sound).GetValue(this);
        a.Stop();
    }
}
