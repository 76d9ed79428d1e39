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
            // Mono's player loops for good on a machine with no sound device;
            // there the terminal bell stands in for the exclamation
            if (Type.GetType("Mono.Runtime") != null)
                Console.Beep();
            else
                System.Media.SystemSounds.Exclamation.Play();
        }
    }
}
