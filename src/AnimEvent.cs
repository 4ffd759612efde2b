using UnityEngine;

/// <summary>
/// Keeps a clip taken from the AudioSource on this object, or loaded from Resources.
/// </summary>
public class AnimEvent : MonoBehaviour
{
    public AudioClip audioClip;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    void Awake()
    {
        audioClip = GetComponent<AudioSource>().clip;
    }

    void Update()
    {
        
    }

    public void ChangeAudioClip(string path)
    {
        // Returns null when the path is not under a Resources folder.
        audioClip = Resources.Load<AudioClip>(path);
    }
}
