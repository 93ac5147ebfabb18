/*
 * Loads the embedded asset bundle from the assembly once and keeps it in MainAssetBundle. Every
 * call reads the embedded sound bank into a byte array and registers it with R2API's SoundAPI.
 */
using BepInEx;
using R2API;
using R2API.ScriptableObjects;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.Networking;

namespace Yuumi
{
    class Assets
    {
        public static AssetBundle MainAssetBundle;

        public static void PopulateAssets()
        {
            // A Unity object tests false when it is null or destroyed, so the bundle is loaded
            // again only in those cases.
            if (!MainAssetBundle)
                using (Stream manifestResourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Yuumi.yuumiassets"))
                    MainAssetBundle = AssetBundle.LoadFromStream(manifestResourceStream);
            using (Stream manifestResourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Yuumi.Yuumi.bnk"))
            {
                byte[] soundBank = new byte[manifestResourceStream.Length];
                manifestResourceStream.Read(soundBank, 0, soundBank.Length);
                R2API.SoundAPI.SoundBanks.Add(soundBank);
            }
        }
    }
}
