/*
 * Press-and-hold control that unlocks a hidden decoration group. While it is held, Update fills a
 * timer toward TIME_TO_ACTIVATE, grows the icon and raises the pitch of a looping sound; after
 * release the timer drains at half speed. Reaching the limit activates the linked group, marks its
 * data as unlocked and destroys the button. While idle it fires an Alert animation at random
 * intervals of 1 to 10 seconds.
 */
using DRAVEDEX;
using DRAVEDEX.Audio;
using UnityEngine;
using UnityEngine.UI;

public class DecorationLocationButton : MonoBehaviour {
    public const float TIME_TO_ACTIVATE = 0.8f;
    public const float ICON_MIN_SCALE = 0.75f;

    public GameObject objLoading;
    public Image icon;
    public Image bar;

    private DecorationGroup linkedObject;
    private DecorationData.DecorationGroupData groupData;
    private float timer = 0;
    private bool isPressed = false;
    private Animator animator;

    private float alertTimer = 1f;
    private AudioSource incrementSoundLoop;

	private void Awake() {
        animator = GetComponent<Animator>();
        HideLoading();
        // A random first delay keeps several buttons from alerting at the same moment.
        alertTimer = Random.Range(1f, 10f);
	}

	private void HideLoading() {
        objLoading.SetActive(false);
        icon.transform.localScale = ICON_MIN_SCALE * Vector3.one;
    }

    public void Init(Sprite iconSprite, DecorationGroup linkedObject, DecorationData.DecorationGroupData groupData)
    {
        this.linkedObject = linkedObject;
        this.groupData = groupData;
        if (iconSprite != null) {
            icon.sprite = iconSprite;
		}

        animator.SetTrigger("Entry");
    }

    void Activate()
    {
        if (linkedObject != null)
        {
            linkedObject.gameObject.SetActive(true);
            SpawnCycleFeatureNotify(linkedObject.transform);
        }

        if (groupData != null) {
            groupData.IsUnlocked = true;

            SoundManager.SharedInstance.PlaySound(SoundKeys.discover);

            linkedObject.PlayAnim();
        }

        if (incrementSoundLoop != null) {
            SoundManager.SharedInstance.StopSound(SoundKeys.xp_loop);
            incrementSoundLoop = null;
        }

        Destroy(gameObject);
    }

    void SpawnCycleFeatureNotify(Transform parent)
    {
        // The cycle notice appears only when the group has more than one option to switch between;
        // it is placed beside the group, at the group's local position.
        if (parent.childCount > 1)
        {
            GameObject notice = Instantiate(ContentPackController.SharedInstance.prefabDecorCycleFeatureNotify, parent.parent);
            notice.transform.localPosition = parent.localPosition;
        }
    }

    void Update() {
        if (isPressed) {
            timer += Time.deltaTime;
            if(timer >= TIME_TO_ACTIVATE) {
                // Clamped so that the bar reads exactly full on the frame the button activates.
                timer = TIME_TO_ACTIVATE;
                Activate();
            }

            if (objLoading.activeSelf == false) {
                objLoading.SetActive(true);
            }
            
            UpdateUI();

        } else {
            if (timer > 0) {
                // Draining at half rate means a full 0.8 second charge takes 1.6 seconds to empty.
                timer -= Time.deltaTime / 2f;
                if(timer < 0) {
                    timer = 0;
                }
                UpdateUI();
                // Returning early delays hiding the bar, stopping the loop and counting down to
                // the next alert until the timer reaches 0.
                return;

            } else if(objLoading.activeSelf == true) {
                HideLoading();
            }

            if (incrementSoundLoop != null) {
                SoundManager.SharedInstance.StopSound(SoundKeys.xp_loop);
                incrementSoundLoop = null;
            }

            alertTimer -= Time.deltaTime;
            if(alertTimer <= 0) {
                alertTimer = Random.Range(1f, 10f);
                animator.SetTrigger("Alert");
            }
        }
    }

    private void UpdateUI() {
        bar.fillAmount = ExtensionMethods.Remap(timer, 0, TIME_TO_ACTIVATE, 0, 1);
        // Icon scale runs from 0.75 when empty to 1.0 when full, e.g. a half-full bar gives 0.875.
        icon.transform.localScale = (ICON_MIN_SCALE + (0.25f * bar.fillAmount)) * Vector3.one;

        if (incrementSoundLoop != null) {
            // Pitch rises from 0.9 to 1.3 as the timer fills.
            incrementSoundLoop.pitch = ExtensionMethods.Remap(timer, 0, TIME_TO_ACTIVATE, 0.9f, 1.3f);
        }
    }
        
    public void OnPointerDown()
    {
        if (!isPressed) {
            SoundManager.SharedInstance.PlaySound(SoundKeys.button); //start up sound for each new press
        }
		// Each press fetches the loop source and resets its pitch to 0.9; Update stops the loop
		// once the timer has drained back to 0.
		incrementSoundLoop = SoundManager.SharedInstance.GetAudio(SoundKeys.xp_loop);
        if(incrementSoundLoop != null) {
            incrementSoundLoop.pitch = 0.9f;
        }
		SoundManager.SharedInstance.PlaySound(SoundKeys.xp_loop);

        isPressed = true;
    }

    public void OnPointerUp()
    {
        isPressed = false;
    }

}
