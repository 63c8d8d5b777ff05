using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DRAVEDEX.Data;

namespace DRAVEDEX.UI.ReleaseNotesSystem
{
    /// <summary>
    /// Opens on the newest release and browses the history: left shows the previous release, right
    /// the next one, and right on the last release closes. Subclasses lay a release out in Display.
    /// </summary>
    public abstract class ReleaseNotesPopup : MonoBehaviour
    {
        private const string DATA_KEY_LAST_RELEASE_SHOWN = "ReleaseNotes_LastShown";

        public ReleaseHistory releaseHistory;
        public int selectedIndex;
        public ReleaseNotes_NoContentHandle noContentHandle;

        private bool opened;

        public abstract void Display();

        /// <summary>
        /// At start the popup opens on the newest release the first time that release is seen;
        /// otherwise it waits, hidden, until opened.
        /// </summary>
        void Start()
        {
            if (opened)
                return;

            int count = releaseHistory.releases.Count;
            if (count > 0 && DataController.GetString(DATA_KEY_LAST_RELEASE_SHOWN) != releaseHistory.releases[count - 1].releaseName)
                Open();
            else
                gameObject.SetActive(false);
        }

        /// <summary>
        /// Shows the newest release; an empty history shows the no-content popup instead.
        /// </summary>
        public void Open()
        {
            if (releaseHistory.releases.Count == 0)
            {
                noContentHandle.NoContentPopup();
                return;
            }

            opened = true;
            selectedIndex = releaseHistory.releases.Count - 1;
            gameObject.SetActive(true);
            Display();

            DataController.SetString(DATA_KEY_LAST_RELEASE_SHOWN, releaseHistory.releases[selectedIndex].releaseName);
            DataController.Save();
        }

        public void ButtonLeft()
        {
            selectedIndex -= 1;
            Display();
        }

        public void ButtonRight()
        {
            if (selectedIndex >= releaseHistory.releases.Count - 1)
            {
                gameObject.SetActive(false);
                return;
            }

            selectedIndex += 1;
            Display();
        }

        /// <summary>
        /// One feature prefab per line; the old ones go at the end of the frame.
        /// </summary>
        public void RezFeatureList(Transform content, GameObject featurePrefab, List<string> featureList)
        {
            foreach (Transform child in content)
            {
                Destroy(child.gameObject);
            }

            foreach (string feature in featureList)
            {
                GameObject newFeature = Instantiate(featurePrefab, content);
                Text text = newFeature.GetComponentInChildren<Text>();
                if (text != null)
                    text.text = feature;
                else
                    newFeature.GetComponentInChildren<TMP_Text>().text = feature;
            }
        }
    }
}
