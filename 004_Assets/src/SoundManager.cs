/*
 * Two audio sources are made on first use and survive scene loads: one plays one-shot sounds that
 * may overlap, the other plays one music clip at a time. Every play goes through Source, which
 * also reapplies the muted flag from PlayerPrefs. SetSoundMuted stores that flag and updates
 * sources that already exist.
 */
using UnityEngine;

/// <summary>
/// Plays the clips under Resources/Sounds: sounds once over each other, music on its own,
/// unless the player muted the sound.
/// </summary>
public static class SoundManager
{
    private const string MutedKey = "soundMuted";

    private static AudioSource _sounds;
    private static AudioSource _music;

    /// <summary>
    /// Takes the static field by ref, so the source made here is stored in it and reused on later
    /// calls.
    /// </summary>
    private static AudioSource Source(ref AudioSource source, string name)
    {
        if (source == null)
        {
            source = new GameObject(name).AddComponent<AudioSource>();
            Object.DontDestroyOnLoad(source.gameObject);
        }
        source.mute = GetSoundMuted();
        return source;
    }

    public static bool GetSoundMuted()
    {
        // A missing key counts as not muted; only a stored 1 mutes.
        return PlayerPrefs.HasKey(MutedKey) && PlayerPrefs.GetInt(MutedKey) == 1;
    }

    public static void SetSoundMuted(bool muted)
    {
        PlayerPrefs.SetInt(MutedKey, muted ? 1 : 0);
        PlayerPrefs.Save();
        // The sources that already play follow at once.
        if (_sounds != null)
            _sounds.mute = muted;
        if (_music != null)
            _music.mute = muted;
    }

    /// <summary>
    /// Only 0 or 1, never a level in between.
    /// </summary>
    public static float GetSoundVolume()
    {
        return GetSoundMuted() ? 0 : 1;
    }

    public static void PlaySound(string id)
    {
        Source(ref _sounds, "Sounds").PlayOneShot(Resources.Load<AudioClip>("Sounds/" + id));
    }

    public static void PlaySoundUI(string id)
    {
        PlaySound(id);
    }

    public static void PlayMusic(string id)
    {
        var music = Source(ref _music, "Music");
        music.clip = Resources.Load<AudioClip>("Sounds/" + id);
        music.Play();
    }

    public static void StopMusic()
    {
        Source(ref _music, "Music").Stop();
    }
}
