/*
 * Plays a sound by name through the shared SoundManager.
 */
using UnityEngine;

public class AudioPlay : MonoBehaviour
{
    public string AudioName;
    public void Play(string audio)
    {
        SoundManager.mInstance.Play(audio);
    }
}
