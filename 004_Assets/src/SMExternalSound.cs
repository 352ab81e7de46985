/*
 * Applies the sound manager's mute state and volume to an audio source whenever enabled, falling
 * back to this object's own AudioSource.
 */
using UnityEngine;

public class SMExternalSound : MonoBehaviour
{
    [SerializeField]
    private AudioSource audioSource;

    private void OnEnable()
    {
        if (audioSource == null)
        {
            audioSource = GetComponent<AudioSource>();
        }

        audioSource.mute = SoundManager.GetSoundMuted();
        audioSource.volume = SoundManager.GetSoundVolume();
    }
}
