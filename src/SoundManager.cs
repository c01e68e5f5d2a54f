/*
 * Plays music and the level-pick sound; Start applies the saved mute flags from SavingScript,
 * where 1 means muted, and then starts the music.
 */
using UnityEngine;

/// <summary>
/// Music and sound effects, muted as the player set them.
/// </summary>
public class SoundManager : MonoBehaviour
{
    public AudioSource music, sfx_pick;

    public static SoundManager Instance { get { return instance; } }
    private static SoundManager instance = null;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        MuteMusic(SavingScript.instance.musicMuted == 1);
        MuteSFX(SavingScript.instance.sfxMuted == 1);
        music.Play();
    }

    public void PickLevel()
    {
        sfx_pick.Play();
    }

    public void MuteMusic(bool _mute)
    {
        music.mute = _mute;
    }

    public void MuteSFX(bool _mute)
    {
        // Only the pick sound follows the SFX flag.
        sfx_pick.mute = _mute;
    }
}
