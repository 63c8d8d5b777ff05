/*
 * Treats each child object as an alternative option, showing one at a time and advancing when any
 * option is clicked. The chosen index lives in the group's DecorationGroupData when one is given,
 * otherwise in a local field. Init can run twice, once with data from DecorationAnchor and again
 * from Start without it; the stored groupData survives the second call.
 */
using System.Collections.Generic;
using DRAVEDEX;
using DRAVEDEX.Audio;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class DecorationGroup : MonoBehaviour {

	public string gid;
	public List<GameObject> options;
	private DecorationData.DecorationGroupData groupData;
	private Animator animator;

	private int _index;
	/// <summary>
	/// Reads and writes go through groupData.GroupOptionIndex when it is set, so the choice is kept
	/// in the shared data.
	/// </summary>
	public int Index {
		get {
			if(groupData == null) {
				return _index;
			}
			return groupData.GroupOptionIndex;
		}
		set {
			if (groupData == null) {
				print("groupData is null");
				_index = value;
				return;
			}
			groupData.GroupOptionIndex = value;
		}
	}

	void Start()
	{
		Init();
	}

	public void Init(DecorationData.DecorationGroupData groupData = null) {
		if(groupData != null) {
			this.groupData = groupData;
			
			if(string.IsNullOrEmpty(this.gid)) {
				//did not load gid from json, so try from DecorationGroupData
				if(string.IsNullOrEmpty(groupData.gid)) {
					Debug.LogError(gameObject.name + ": DecorationGroup does not have a GID");
				} else {
					this.gid = groupData.gid;
				}
			}

		}

		options = new List<GameObject>();
		foreach (Transform child in transform)
		{
			options.Add(child.gameObject);
			
			// Children that already have a Button are skipped, so a second Init does not add
			// another NextOption listener.
			if(child.gameObject.GetComponent<Button>() == null)
			{
				var shopButton = child.gameObject.AddComponent<Button>();
				shopButton.transition = Selectable.Transition.None;
				shopButton.onClick.AddListener(NextOption);
			}
		}
		SetOption();
	}

	public void PlayAnim() {
		if (animator == null) {
			animator = GetComponent<Animator>();
		}

		if (animator != null) {
			animator.SetTrigger("Trigger");
		}
	}

	void SetOption()
	{
		foreach (GameObject item in options)
		{
			item.SetActive(false);
		}

		// An index past the end wraps to 0, e.g. with 3 options NextOption moving Index to 3 shows
		// option 0.
		if (Index >= options.Count)
		{
			Index = 0;
		}

		options[Index].SetActive(true);
	}

	public void NextOption()
	{
		if (options.Count > 1)
		{
			SoundManager.SharedInstance.PlaySound(SoundKeys.button);
			Index++;
			SetOption();
			PlayAnim();
		}
	}
}
