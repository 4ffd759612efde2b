using System.Collections.Generic;
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    //  音效管理
    public static SoundManager mInstance;
    /// <summary>
    /// Clip names must be unique, since Dictionary.Add throws on a repeated name.
    /// </summary>
    public List<AudioClip> sounds;  //音效

    private readonly Dictionary<string, AudioClip> nameToSound = new Dictionary<string, AudioClip>();   //音效集合

    void Start()
    {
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
        // Filled here rather than in Start, so effects played before the first Start are found.
        foreach (AudioClip sound in sounds)
        {
            nameToSound.Add(sound.name, sound);   //添加音效
        }
    }

    /// <summary>
    /// go is the object the effect belongs to; the clip plays on this object's AudioSource.
    /// </summary>
    public void Play(string name, GameObject go = null)
    {
        if (PlayerPrefs.GetInt("sound_enabled", 1) != 1)
            return;

        // An unknown name plays nothing.
        AudioClip sound;
        if (nameToSound.TryGetValue(name, out sound) && sound != null)
        {
            GetComponent<AudioSource>().PlayOneShot(sound);
        }
    }

    public void PlayClickButton()
    {
        Play("Click");
    }

    public void ToggleSound()
    {
        int value = PlayerPrefs.GetInt("sound_enabled", 1);

        PlayerPrefs.SetInt("sound_enabled", 1 - value);

        // The new value 0 stops any effect still playing.
        if (1 - value == 0)
        {
            GetComponent<AudioSource>().Stop();
        }
    }
}
