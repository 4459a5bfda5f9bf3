// Stand-in for ClockStone Audio Toolkit's AudioController: prints what would play and at what volume.
using UnityEngine;

public static class AudioController
{
    static float global = 1;

    static AudioController()
    {
        Engine.Resetting += () => global = 1;
    }

    public static void Play(string name, float volume = 1)
    {
        Debug.Log("[audio] play " + name + " " + volume * global);
    }

    public static void PlayMusic(string name, float volume = 1)
    {
        Debug.Log("[audio] music " + name + " " + volume * global);
    }

    public static void SetGlobalVolume(float volume)
    {
        global = volume;
        Debug.Log("[audio] volume " + volume);
    }
}
