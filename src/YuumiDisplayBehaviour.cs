/*
 * Plays the respawn sound through Wwise while enabled and keeps its playing ID, so disabling stops
 * that instance.
 */
using UnityEngine;

namespace Yuumi
{
    class YuumiDisplayBehaviour : MonoBehaviour
    {
        uint ID;
        private void OnEnable()
        {
            ID = AkSoundEngine.PostEvent(Sounds.Play_Yuumi_Respawn, gameObject);
        }

        private void OnDisable()
        {
            AkSoundEngine.StopPlayingID(ID);
        }
    }
}
