// Stand-in for the sound engine: it plays no audio. A loaded bank's events are known by their id, the
// 32-bit FNV-1 hash of the lower-cased name; playing one prints it.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class AkSoundEngine
{
    static readonly Dictionary<uint, string> events = new Dictionary<uint, string>();
    static readonly Dictionary<uint, string> playing = new Dictionary<uint, string>();
    static uint lastPlayingId;

    static uint Hash(string name)
    {
        uint hash = 2166136261;
        foreach (byte b in Encoding.UTF8.GetBytes(name.ToLowerInvariant()))
            hash = hash * 16777619 ^ b;
        return hash;
    }

    internal static void LoadEvents(IEnumerable<string> names)
    {
        foreach (string name in names)
            events[Hash(name)] = name;
    }

    public static uint PostEvent(uint eventId, GameObject gameObject)
    {
        if (!events.TryGetValue(eventId, out string name))
            return 0;
        Console.WriteLine("sound " + name);
        playing[++lastPlayingId] = name;
        return lastPlayingId;
    }

    public static uint PostEvent(string eventName, GameObject gameObject) => PostEvent(Hash(eventName), gameObject);

    public static void StopPlayingID(uint playingId)
    {
        if (playing.TryGetValue(playingId, out string name))
        {
            playing.Remove(playingId);
            Console.WriteLine("sound stopped " + name);
        }
    }
}
