/*
 * Plays looping background music through this object's AudioSource, picking clips by name from an
 * inspector list. Start plays the main track; Play builds a per-world track name from GameData's
 * current world. A PlayerPrefs flag decides whether anything plays, and ToggleMusic flips that
 * flag and the mute state.
 */
using System.Collections.Generic;
using UnityEngine;

public class BackgroundManager : MonoBehaviour
{
    //  场景背景管理
    public static BackgroundManager mInstance;
    public List<AudioClip> sounds;  //背景音乐

    private readonly Dictionary<string, AudioClip> nameToSound = new Dictionary<string, AudioClip>();   //背景音乐集合

    void Start()
    {
        //初始化声音管理
        foreach (AudioClip sound in sounds)
        {
            // Keys are clip names, so two clips with the same name make Add throw.
            nameToSound.Add(sound.name, sound);   //添加背景音乐
        }

        PlayMain();
    }

    // Update is called once per frame
    void Update()
    {

    }


    void Awake()
    {
        if (mInstance == null)
        {
            mInstance = this;
        }
    }

    public void Play(int index = 0)
    {
        // Index 0 keeps the saved world, so world 2 gives "BGM2", while Play(3) gives "BGM3";
        // GameData.mInstance must already be set.
        int mWorld = GameData.mInstance.GetCurrWorld();
        if (index != 0)
            mWorld = index;

        string musicname = "BGM" + mWorld;

        if (PlayerPrefs.GetInt("music_enabled", 1) != 1)
            return;

        // A name with no clip makes the indexer throw KeyNotFoundException; the null check covers
        // only a null entry.
        AudioClip sound = nameToSound[musicname];
        if (sound != null)
        {
            GetComponent<AudioSource>().clip = sound;

            GetComponent<AudioSource>().Play();

            GetComponent<AudioSource>().loop = true;
        }
    }

    public void PlayMain()
    {
        string musicname = "BGMMain";

        if (PlayerPrefs.GetInt("music_enabled", 1) != 1)
            return;

        AudioClip sound = nameToSound[musicname];
        if (sound != null)
        {
            GetComponent<AudioSource>().clip = sound;

            GetComponent<AudioSource>().Play();

            GetComponent<AudioSource>().loop = true;
        }
    }

    public void ToggleMusic()
    {
        // Flips 1 to 0 or 0 to 1, and mute follows the new value. No clip is loaded while music is
        // disabled, so Play(0) loads one once music is back on.
        int value = PlayerPrefs.GetInt("music_enabled", 1);

        PlayerPrefs.SetInt("music_enabled", 1 - value);

        GetComponent<AudioSource>().mute = (1 - value == 0);

        if (GetComponent<AudioSource>().clip == null)
        {
            Play(0);
        }
    }
}
