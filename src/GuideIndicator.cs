/*
 * Shows a guide hint only when its prerequisites are met, and stores completion as a bool in
 * DataController under "Guide" plus the hash. Init waits for data to load, then hides the content.
 * It shows it again only if the indicator is active, the required hash is blank or complete, the
 * player level is high enough, and its own hash is not complete. Completing a hash re-runs Init on
 * every active object tagged "Guide". Once shown, Update fires delayEvent once after delayTime.
 */
using DRAVEDEX.Data;
using UnityEngine;
using UnityEngine.Events;

public class GuideIndicator : MonoBehaviour {
	public float delayTime;
	public UnityEvent delayEvent;

	[Header("Requires Complete (blank to ignore)")]
	public string requiredHash = "";
	public int requiredLevel = 1;
	public bool active = true;

	[Header("Settings")]
	public string hashName = "";

	[Header("References")]
	public GameObject content;
	public GameObject arrow;

	private float timer;
	private bool activeTimer;

	public static bool isComplete(string hash) {
		return DataController.GetBool("Guide" + hash);
	}
	public static void SetComplete(string hash, bool unlock = true) {
		DataController.SetBool("Guide" + hash, unlock);
	}
	public void TriggerComplete() {
		TriggerComplete(hashName);
	}
	public void TriggerCompleteIf(string ifhash) {
		if (isComplete(ifhash))
			TriggerComplete();
	}
	public void TriggerComplete(string hash) {
		if (!isComplete(hash)) {
			SetComplete(hash);
			// Re-evaluates every indicator so that hints depending on this hash can appear and
			// this one hides.
			UpdateAllIndicators();
		}
	}

	private void Awake() {
		// Awake sets the tag so that UpdateAllIndicators can find this object.
		tag = "Guide";

		if (hashName == "")
			Debug.LogWarning(gameObject.name + " doesn't have a hash name set!");
	}
	private void OnEnable() {
		if (!DataController.IsLoaded) {
			DataController.OnLoaded += Init;
			return;
		}
		Init();
	}
	public void Init() {
		if (!DataController.IsLoaded) {
			DataController.OnLoaded += Init;
			return;
		}
		// Unsubscribes so later loads don't run Init again.
		DataController.OnLoaded -= Init;

		timer = 0;
		activeTimer = false;
		content.SetActive(false);

		// Check things are loaded, level is big enough, and hash isn't already complete
		if (active) {
			if (requiredHash == "" || isComplete(requiredHash))
				if (PlayerDataController.SharedInstance.playerLevel.level >= requiredLevel
					&& !isComplete(hashName)) {
						content.SetActive(true);
						// The timer starts only if there is a persistent listener or a positive
						// delay. With delayTime 0 and a listener, the event fires on the next
						// Update.
						if (delayEvent.GetPersistentEventCount() > 0 || delayTime > 0)
							activeTimer = true;
					}
		}
	}
	private void Update() {
		// Call delay event
		if (activeTimer) {
			timer += Time.deltaTime;
			if (timer >= delayTime) {
				timer = 0;
				activeTimer = false;
				delayEvent.Invoke();
			}
		}
	}

	public void UpdateIndicators() {
		UpdateAllIndicators();
	}
	public static void UpdateAllIndicators() {
		foreach (GameObject container in GameObject.FindGameObjectsWithTag("Guide")) {
			GuideIndicator indicator = container.GetComponent<GuideIndicator>();
			indicator.Init();
		}
	}
}
