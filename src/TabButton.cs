/*
 * A toggle tab driven by the Animator's "Selected" bool. Pressing flips its state, and selecting
 * asks the owning controller to deselect sibling tabs. ButtonSound plays a click and asks the
 * controller to notify its listeners.
 */
using UnityEngine;
using DRAVEDEX.Audio;

public class TabButton : MonoBehaviour {
	/// <summary>
	/// When set, the next ButtonSound call plays no click and then clears the flag, so it silences
	/// one sound only.
	/// </summary>
	private bool muteSound;
	
	Animator animator;
	bool selected;
	
	[HideInInspector]
	public TabController tabController; //the tab group that this tab is part of
	
	void Awake() {
		animator = GetComponent<Animator>();
		selected = animator.GetBool("Selected");
	}

	private void OnEnable()
	{
		// Pushes the cached state back into the animator on re-enable; a tab enabled while
		// selected skips its next click.
		animator.SetBool("Selected", selected);
		if(selected) {
			muteSound = true;
		}
	}

	public void ButtonSound() {
		if(!muteSound) {
			DRAVEDEX.Audio.SoundManager.SharedInstance.PlaySound(SoundKeys.click, -1, -1);
		} else {
			muteSound = false;
		}
		
		//update the tab controller incase there are any tab listeners
		tabController.TriggerUpdate();
	}

	/// <summary>
	/// A selected tab deselects and runs ButtonSound at once. An unselected tab only selects, with
	/// no sound or notification here; suppressAudio then silences the next ButtonSound.
	/// </summary>
	public void ButtonPress(bool suppressAudio = false) {
		if (selected) {
			Deselect();

			if(suppressAudio) {
				muteSound = true;
			}
			ButtonSound();
		} else {
			Select();
			if(suppressAudio) {
				muteSound = true;
			}
		}
	}

	public void Select() {
		animator.SetBool("Selected", true);
		selected = true;

		if(tabController != null) {
			tabController.SelectTab(this);
		} else {
			Debug.LogWarning("TabButton: TabController is null");
		}
	}

	public void Deselect() {
		animator.SetBool("Selected", false);
		selected = false;
	}

	public bool isSelected
	{
		get {
			return selected;
		}
	}
}
