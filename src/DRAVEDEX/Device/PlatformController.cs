/*
 * Gives a fixed platform name and a constant flag. The getter always returns the same string, and
 * the flag is false.
 */
using UnityEngine;
using DRAVEDEX.Data;

namespace DRAVEDEX.Device
{
    public static class PlatformController
    {
        public static string CurrentPlatformName
        {
            get
            {
                return "Windows";
            }
        }
        public const bool IS_AMAZON_DEVICE = false;

    }
}
