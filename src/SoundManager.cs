/*
 * Plays music and one-shot sounds through static methods. Awake stores this object's AudioSource
 * in a static field used by ChangeMusic, Pause and Continue, so an instance must be awake before
 * those run, and a later instance replaces the stored source.
 */
using UnityEngine;
public class SoundManager : MonoBehaviour {

    static AudioSource audiosource;

    void Awake() {
        audiosource = transform.GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update() {

    }

    public static void ChangeMusic(string name)
    {
        // A missing clip leaves the music unchanged; a found clip starts after a one-second delay.
        AudioClip clip = Resources.Load("Sound/" + name) as AudioClip;
        if (clip)
        {
            audiosource.clip = clip;
            audiosource.PlayDelayed(1);
        }
    }

    public static void PlaySound(string name) {
        // Loads from Resources/Sound and plays at the world origin.
        AudioClip clip = Resources.Load("Sound/" + name) as AudioClip;
        AudioSource.PlayClipAtPoint(clip, Vector3.zero);
    }

    public static void PlaySound(string name,float volume) {
        AudioClip clip = Resources.Load("Sound/" + name) as AudioClip;
        AudioSource.PlayClipAtPoint(clip, Vector3.zero,volume);
    }

    public static void Stop() {
        if (audiosource) {
            audiosource.Stop();
        }
    }

    public static void Pause() {
        audiosource.Pause();
    }

    public static void Continue() {
        audiosource.Play();
    }




}
