using System.Collections.Generic;
using UnityEngine;

namespace DRAVEDEX.UI.ReleaseNotesSystem
{
    /// <summary>
    /// Every release, oldest first, so the last one is the newest.
    /// </summary>
    public class ReleaseHistory : ScriptableObject
    {
        public List<Release> releases;
    }
}
