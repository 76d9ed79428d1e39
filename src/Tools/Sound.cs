using System;

namespace Agilent.BRARENIA.SPT.Tools
{
    /// <summary>
    /// Sounds the value editors give to reject a key.
    /// </summary>
    public static class Sound
    {
        /// <summary>
        /// plays the system's exclamation sound
        /// </summary>
        public static void PlayExclamation()
        {
            System.Media.SystemSounds.Exclamation.Play();
        }
    }
}
