/*
 * Fills a release-notes popup with TextMeshPro labels for the release at selectedIndex: a title,
 * the promo image, and a feature list rebuilt under the scroll content. The right button becomes
 * CLOSE on the last release. On the first release the left button is hidden and ignores raycasts.
 */
using DRAVEDEX.UI.ReleaseNotesSystem;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
#pragma warning disable 108,414

public class ReleaseNotesPopup_CUSTOM : ReleaseNotesPopup {
	public const string TITLE_PREFIX = "NEW STUFF IN V";

	[Header("UI")]
	public TextMeshProUGUI titleText;
	public Image promoImage;
	public ScrollRect scrollRect;
	public Image buttonL;
	public Image buttonR;
	public TextMeshProUGUI buttonL_Text;
	public TextMeshProUGUI buttonR_Text;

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
	/// After a 0.01 second wait, the content is moved back to the origin, so the reset lands on a
	/// frame after Display.
	/// </summary>
	IEnumerator DelayResetScroll() {
		yield return new WaitForSeconds(0.01f);
		scrollRect.content.anchoredPosition = Vector2.zero;
	}
}
