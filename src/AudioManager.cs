/*
 * Plays background music and sound effects from a pool of AudioSources. Effects rotate through
 * SFXSource, so a new effect does not cut off the one before it. PlayMusic only assigns the music
 * clip; Update then starts it through CheckIfEndGame, which returns to scene 0 after the clip has
 * played three times.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour {

    private static AudioManager _instance;
    public AudioSource MusicSource;
    public AudioSource[] SFXSource;
    
    public int SFXSourceIndex;
    public AudioClip SFXPunk;
    public AudioClip SFXHendrix;
    public AudioClip SFXWoman;
    public AudioClip SFXHipster;
    public AudioClip SFXMistake;
    public AudioClip[] SFXBoo;
    private int count;

    private bool musicBegan; 

    public static AudioManager instance
    {
        get
        {
            // Finds the scene's AudioManager on first use and caches it, so later calls skip the
            // search.
            if (_instance == null)
            {
                _instance = FindObjectOfType<AudioManager>();
            }

            return _instance;
        }
    }

    public void PlayMusic(AudioClip music)
    {
        MusicSource.loop = false;
        
        // Only a different clip is assigned, and Play is not called here; the music starts on the
        // next Update, when MusicSource is seen not playing.
        if(MusicSource.clip != music)
        {
            MusicSource.clip = music;
            musicBegan = true;
        }

    }

    void Update()
    {
        if (musicBegan)
        {
            CheckIfEndGame();
        }
    }


    public void PlaySFX(AudioClip fx)
    {
        SFXSource[SFXSourceIndex].clip = fx;
        SFXSource[SFXSourceIndex].Play();
        // Round-robin index: with three sources, successive calls use 0, 1, 2, 0, so each effect
        // takes the source that was used longest ago.
        SFXSourceIndex = (SFXSourceIndex + 1) % SFXSource.Length;
    }

    public void PlaySFX(string tName)
    {
        // Each use of a source starts at 0.5; the per-clip volumes below are set before Play, as a
        // change of volume applies at once to the sound that is playing.
        SFXSource[SFXSourceIndex].volume = 0.5f;
        switch(tName)
        {
            case "Band (1)":
                SFXSource[SFXSourceIndex].clip = SFXPunk;
                break;
            case "Band (2)":
                SFXSource[SFXSourceIndex].clip = SFXHendrix;
                break;
            case "Band (3)":
                SFXSource[SFXSourceIndex].clip = SFXWoman;
                SFXSource[SFXSourceIndex].volume=0.6f;
                break;
            case "Band (4)":
                SFXSource[SFXSourceIndex].clip = SFXHipster;
                SFXSource[SFXSourceIndex].volume = 0.7f;
                break;
            case "erro":
                SFXSource[SFXSourceIndex].clip = SFXMistake;
                SFXSource[SFXSourceIndex].volume = 0.7f;
                break;
            case "boo":
                // The integer Random.Range excludes its upper bound, so this picks only SFXBoo[0]
                // or SFXBoo[1].
                SFXSource[SFXSourceIndex].clip = SFXBoo[Random.Range(0,2)];
                break;
            default:
                print("objeto não encontrado!");
                break;
        }

        SFXSource[SFXSourceIndex].Play();
        SFXSourceIndex = (SFXSourceIndex + 1) % SFXSource.Length;
      
        

    }

    /// <summary>
    /// Looping is off, so isPlaying turns false when the clip ends. The first three starts raise
    /// count to 1, 2 and 3; when the third play ends, count is 3 and scene 0 is loaded.
    /// </summary>
    private void CheckIfEndGame()
    {

        if (!MusicSource.isPlaying)
        {
            if(count == 3)
            {
                print("end");
                UnityEngine.SceneManagement.SceneManager.LoadScene(0);

            }
            

            MusicSource.Play();
            count++;
            
        }
    }

}
