/*
 * Fills a release-notes popup with legacy UI Text for the release at selectedIndex: a title, the
 * promo image, and a feature list built under the scroll content. The right button reads CLOSE on
 * the last release and >>> otherwise. On the first release the left button is hidden and
 * unclickable.
 */
using DRAVEDEX.UI.ReleaseNotesSystem;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
#pragma warning disable 108,414

public class ReleaseNotesPopup_BB3 : ReleaseNotesPopup {
	public const string TITLE_PREFIX = "WHAT'S NEW IN VERSION ";

	[Header("UI")]
	public Text titleText;
	public Image promoImage;
	public ScrollRect scrollRect;
	public Image buttonL;
	public Image buttonR;
	public Text buttonL_Text;
	public Text buttonR_Text;

	public GameObject objFeaturePrefab;

	public override void Display() {
		titleText.text = TITLE_PREFIX + releaseHistory.releases[selectedIndex].releaseName;
		promoImage.sprite = releaseHistory.releases[selectedIndex].promoImage;
		RezFeatureList(scrollRect.content, objFeaturePrefab, releaseHistory.releases[selectedIndex].featureList);
		if (selectedIndex >= releaseHistory.releases.Count - 1) {
			buttonR_Text.text = "CLOSE";
		} else {
			buttonR_Text.text = ">>>";
		}
		if (selectedIndex <= 0) {
			buttonL_Text.text = "";
			buttonL.raycastTarget = false;
			buttonL.gameObject.SetActive(false);
		} else {
			buttonL_Text.text = "<<<";
			buttonL.raycastTarget = true;
			buttonL.gameObject.SetActive(true);
		}
		StartCoroutine(DelayResetScroll());

	}

	/// <summary>
	/// Waits 0.01 seconds, which moves the scroll reset to a later frame than the list rebuild.
	/// </summary>
	IEnumerator DelayResetScroll() {
		yield return new WaitForSeconds(0.01f);
		scrollRect.content.anchoredPosition = Vector2.zero;
	}
}
