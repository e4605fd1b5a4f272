/*
 * Plays sound effects from pools of clips and controls the music and ambiance sources, following
 * two stored switches for sounds and music. Awake keeps the object across scenes, reads both
 * switches, and builds one child AudioSource per clip under a separate AudioPool object, indexing
 * each pool by its AudioType. Effect playback goes through PlayFromPool, which does nothing while
 * sounds is off; music needs both switches on. AudioPool plays a random source per call and skips
 * calls that come within minInterval of the last play.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SoundManager : MonoBehaviour
{
    private static SoundManager _ins;
    public static SoundManager ins{get { if(_ins==null){  	_ins = FindObjectOfType<SoundManager>();	} 	return _ins; }}

    [HideInInspector] public bool sounds;
    [HideInInspector] public bool music;

    public AudioSource audioAmbiance;
    public AudioSource audioMusic;

    public AudioPool[] pool;

#region AUDIO_POOL
    private Dictionary<AudioType,AudioPool> audioList;
#endregion

    void Awake()
    {
        DontDestroyOnLoad(gameObject);

        sounds = UserPrefs.GetBool("Sounds",true);
        music = UserPrefs.GetBool("Music",true);

        GameObject poolObject = new GameObject();
        poolObject.name = "AudioPool";
        poolObject.AddComponent<DontDestroy>();

        audioList = new Dictionary<AudioType,AudioPool>();

        foreach(AudioPool obj in pool)
        {
            // length and sources are rebuilt here from clips, since neither is serialized.
            obj.length = obj.clips.Length;
            obj.sources = new AudioSource[obj.length];
            for(int i = 0; i < obj.length; i++)
            {
                AudioClip clip = obj.clips[i];
                GameObject child = new GameObject();
                child.name = clip.name;
                child.transform.parent = poolObject.transform;
                child.AddComponent<AudioSource>();
                child.GetComponent<AudioSource>().clip = clip;
                child.GetComponent<AudioSource>().volume = 1;
                child.GetComponent<AudioSource>().rolloffMode = AudioRolloffMode.Linear;
                obj.sources[i] = child.GetComponent<AudioSource>();
            }

            // A later pool with the same AudioType replaces an earlier one in the lookup.
            audioList[obj.type] = obj;
        }
    }


    public void SoundsChanged(bool newValue)
    {
        sounds = newValue;
        UserPrefs.SetBool("Sounds",sounds);

        // Turning sounds back on restarts music only if music is still on; turning it off stops
        // music and every source in the scene.
        if(sounds)
        {
            if(music)
                StartMusic();
            else
                StopMusic();
        }
        else
        {
            StopMusic();
            StopAllSounds();
        }
    }

    public void MusicChanged(bool newValue)
    {
        music = newValue;
        UserPrefs.SetBool("Music",music);

        if(music)
            StartMusic();
        else
            StopMusic();
    }

    public void StopAllSounds()
    {
        AudioSource[] audios = FindObjectsOfType(typeof(AudioSource)) as AudioSource[];  	
        for (int i = 0; i < audios.Length; i++) 
        {
            // Every loaded AudioSource is stopped except those on an object named MenuGUI.
            if(audios[i]!=null && audios[i].name != "MenuGUI")
            audios[i].Stop(); 		
        }
    }

    //////////////////////////////////////////////////////////

    public void PlayFromPoolDelayed(AudioType audioType, float delay)
    {
        if(!sounds) return;
        
        StartCoroutine(PlayDelayed(audioType, delay));
    }

    private IEnumerator PlayDelayed(AudioType audioType, float delay)
    {
        yield return new WaitForSeconds(delay);

        // PlayFromPool checks sounds again, so a sound switched off during the delay plays
        // nothing.
        PlayFromPool(audioType, 1f);
    }

    public void PlayFromPool(AudioType audioType)
    {
        if(!sounds) return;
        
        PlayFromPool(audioType, 1f);
    }

    private void PlayFromPool(AudioType audioType, float volume)
    {
        if(!sounds) return;
        
        // The dictionary indexer throws KeyNotFoundException for a type that has no pool in the
        // inspector array.
        audioList[audioType].Play(volume);
    }

    public void PlayFromPoolPitch(AudioType audioType, float pitch)
    {
        if(!sounds) return;
        
        // While the current source is playing, only its pitch changes, so repeated calls bend the
        // sound without restarting it.
        if(!audioList[audioType].isPlaying)
            audioList[audioType].Play(1, pitch);
        else
            audioList[audioType].SetPitch(pitch);
    }

    /////////////////////////////////////////////////////////////////

    public void StartMusic()
    {
        if(!music || !sounds) return;
        
        // A playing track is left alone rather than restarted.
        if(!audioMusic.isPlaying) audioMusic.Play();
    }

    public void StopMusic()
    {
        audioMusic.Stop();
    }

    public void ResumeMusic()
    {
        if(!music || !sounds) return;
        
        if(!audioMusic.isPlaying) audioMusic.Play();
    }

    public void FadeInMusic()
    {
        if(!music || !sounds) return;
        
        StartMusic();
        StartCoroutine( FadeMusic(true));
    }

    public void FadeOutMusic()
    {
        if(!music || !sounds) return;
        
        StartCoroutine( FadeMusic(false));
    }

    private IEnumerator FadeMusic(bool fadeIn)
    {
        // Ten steps of 0.1 every 0.05 seconds, so a fade from 1 to 0 takes about half a second;
        // the bounds checks skip steps once the limit is reached.
        for(int i=0; i<10;i++)
        {
            yield return new WaitForSeconds(0.05f);
            if(!fadeIn)
            {
                if(audioMusic.volume > 0) audioMusic.volume -= 0.1f;
            }
            else
            {
                if(audioMusic.volume < 1) audioMusic.volume += 0.1f;
            }
        }
    }

    /////////////////////////////////////////////////////////////////

    public void FadeInAmbiance()
    {
        if(!sounds) return;
        
        if(!audioAmbiance.isPlaying) audioAmbiance.Play();
        // The fade starts from the current volume, so a source already at 1 stays at 1.
        StartCoroutine( FadeAmbiance(true));
    }

    public void FadeOutAmbiance()
    {
        if(!sounds) return;
        
        StartCoroutine( FadeAmbiance(false));
    }

    private IEnumerator FadeAmbiance(bool fadeIn)
    {
        for(int i=0; i<10;i++)
        {
            yield return new WaitForSeconds(0.05f);
            if(!fadeIn)
            {
                if(audioAmbiance.volume > 0) audioAmbiance.volume -= 0.1f;
            }
            else
            {
                if(audioAmbiance.volume < 1) audioAmbiance.volume += 0.1f;
            }
        }
    }
}

////////////////////////////////////////////////////

////////////////////////////////////////////////////
#region AudioClip POOL
[System.Serializable]
public class AudioPool
{
    public string name;
    public AudioType type;
    [System.NonSerialized] public AudioSource[] sources;
    public AudioClip[] clips;
    [System.NonSerialized] public int index = 0;
    [System.NonSerialized] public int length = 0;
    public float minInterval;
    public bool loop = false;

    private float lastPlay;

    public void Play()
    {
        Play(1);
    }

    public void Play(float volume, float pitch = 1)
    {
        // Plays only when more than minInterval seconds have passed since the last play; with
        // minInterval 0.2, calls at 1.0 and 1.1 seconds give one play.
        if(Time.time - lastPlay > minInterval)
        {
            lastPlay = Time.time;

            // Any clip may be picked, including the last one; Stop, SetPitch, SetPosition and
            // isPlaying all act on this chosen source.
            index = UnityEngine.Random.Range(0, length);
            float initVolume = sources[index].volume;
            sources[index].loop = loop;
            sources[index].pitch = pitch;
            sources[index].volume = initVolume * volume;
            sources[index].Play();

            sources[index].volume = initVolume;
        }
    }

    public void Stop()
    {
        sources[index].Stop();
    }


    public void SetPosition(Vector3 position)
    {
        sources[index].transform.position = position;
    }

    public void SetPitch(float pitch)
    {
        sources[index].pitch = pitch;
    }

    public void SetVolume(float newVolume)
    {
        for(int i = 0; i < length; i++)
        {
            if(sources[i] != null)
                sources[i].volume = newVolume;
        }
    }

    public float GetVolume()
    {
        // Reads only the first source; after SetVolume every source holds the same value.
        return sources[0].volume;
    }

    public bool isPlaying
    {
        get { return sources[index].isPlaying; }
    }
}
#endregion
