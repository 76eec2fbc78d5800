/*
 * Plays the game's sound effects and background music. All effects share the AudioSource on this
 * object, so each play call first sets that source's clip, volume and pitch. The music plays on a
 * separate AudioSource found on the bg transform.
 */
using UnityEngine;

public class Audio : MonoBehaviour
{
    public AudioClip jumpSound;
    public AudioClip deadSound;
    public AudioClip scoreSound;

    public Transform bg;
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void playBGMusic()
    {
        bg.GetComponent<AudioSource>().Play();
    }

    /// <summary>
    /// True pauses the music; false resumes it from the point where it was paused.
    /// </summary>
    public void pauseBGMusic(bool state)
    {
        if(state==true)
        {
            bg.GetComponent<AudioSource>().Pause();
        }
        else
        {
            bg.GetComponent<AudioSource>().UnPause();
        }
    }

    public void playJumpSound()
    {
        // While the shared source is playing anything, the jump sound is skipped, so quick
        // repeated jumps do not cut off a death or score sound.
        if (!GetComponent<AudioSource>().isPlaying)
        {
            GetComponent<AudioSource>().clip = jumpSound;
            GetComponent<AudioSource>().volume = 0.3f;
            // The float overload of Random.Range includes both ends, so the pitch falls between
            // 0.75 and 1.25 and repeated effects sound slightly different.
            GetComponent<AudioSource>().pitch = Random.Range(0.75f, 1.25f);
            GetComponent<AudioSource>().Play();
        }
    }

    public void playDeadSound()
    {
        GetComponent<AudioSource>().clip = deadSound;
        GetComponent<AudioSource>().volume = 1.0f;
        GetComponent<AudioSource>().pitch = Random.Range(0.75f, 1.25f);
        GetComponent<AudioSource>().Play();
    }

    public void playScoreSound()
    {
        GetComponent<AudioSource>().clip = scoreSound;
        GetComponent<AudioSource>().volume = 1.0f;
        // The pitch is reset to 1 because an earlier jump or death sound may have left a random
        // pitch on the shared source.
        GetComponent<AudioSource>().pitch = 1.0f;
        GetComponent<AudioSource>().Play();
    }
}
