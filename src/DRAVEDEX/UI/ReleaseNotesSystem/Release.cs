using System;
using System.Collections.Generic;
using UnityEngine;

namespace DRAVEDEX.UI.ReleaseNotesSystem
{
    /// <summary>
    /// One version's notes: its name, promo picture and one line per new feature.
    /// </summary>
    [Serializable]
    public class Release
    {
        public string releaseName;
        public Sprite promoImage;
        public List<string> featureList;
    }
}
