/*
 * Runs the outside view: it keeps a scroll view centred, shows the bakery's open or closed sign,
 * and starts the walk into the bakery. ToggleSign flips the local flag at once. After one second,
 * a coroutine flips BakeryController's shared state and redraws the sign. EnterBakery fades to
 * black and switches the main state to the bakery in the fade's callback.
 */
using DRAVEDEX.Audio;
using DRAVEDEX.Data;
using DRAVEDEX.Game;
using DRAVEDEX.UI;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class OutsideController : MonoBehaviour {
	public const float ENTRY_BELL_VOLUME = 0.04f;
	public const float ENTRY_BELL_PITCH = 0.99f;

	public ScrollRect scrollRect;
	public float centerPosX;

	public Image imageOpenClosedSign;
	public Sprite signOpen, signClosed;

	bool isBakeryOpen = true;
	ButtonEnableDelay openClosedButtonDelayer;

	private void Awake() {
		openClosedButtonDelayer = imageOpenClosedSign.GetComponent<ButtonEnableDelay>();
	}
	private void OnEnable() {
		// On enable, the view snaps to the centre and the local flag is copied from the shared
		// state.
		scrollRect.content.anchoredPosition = centerPosX * Vector2.right;

		isBakeryOpen = BakeryController.SharedInstance.BakeryOpen;
		UpdateSign();
	}
	public void UpdateSign() {
		if (isBakeryOpen)
			imageOpenClosedSign.sprite = signOpen;
		else
			imageOpenClosedSign.sprite = signClosed;
	}
	public void ToggleSign() {
		// Prevent double click
		openClosedButtonDelayer.Trigger();

		isBakeryOpen = !isBakeryOpen;
		StopCoroutine(SaveBakeryOpenClosedStatus());
		StartCoroutine(SaveBakeryOpenClosedStatus());
	}
	IEnumerator SaveBakeryOpenClosedStatus() {
		yield return new WaitForSeconds(1f);
		// Toggles the shared state rather than copying the local flag.
		BakeryController.SharedInstance.BakeryOpen = !BakeryController.SharedInstance.BakeryOpen;

		Debug.Log("Bakery is " + (BakeryController.SharedInstance.BakeryOpen ? "OPEN" : "CLOSED"));
		UpdateSign();
	}
	void Update() {
		if (!Input.GetMouseButton(0)) {
			// Measures the distance to the centre. Above 1 unit it moves deltaTime*2 of the gap
			// each frame, so about 3% at 60 fps. Within 1 unit it snaps exactly.
			float speed = Vector3.Distance(scrollRect.content.anchoredPosition, centerPosX * Vector2.right);
			if (speed > 1f) {
				scrollRect.content.anchoredPosition = Vector2.Lerp(scrollRect.content.anchoredPosition, centerPosX * Vector2.right, Time.deltaTime*2f);
			} else if (speed != 0) {
				scrollRect.content.anchoredPosition = centerPosX * Vector2.right;
			}
		}
	}

	public void EnterBakery() {
		FXController.SharedInstance.RezFadeToBlack(OnBakeryEntered);
		SoundManager.SharedInstance.PlaySound(SoundKeys.customer, ENTRY_BELL_VOLUME, ENTRY_BELL_PITCH);
		FXController.SharedInstance.EnterBakery();
	}
	void OnBakeryEntered() {
		MainStateController.SharedInstance.SetState(MainStateKeys.bakery);
	}
}
