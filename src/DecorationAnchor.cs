/*
 * Builds decoration objects under this transform from the active content pack's DecorationData,
 * using the anchor entry whose decorationAnchorID matches anchorID. ContentPackController events
 * drive the work: activation rebuilds the anchor and deactivation clears it. packLoaded records
 * which pack's decorations are present, so the same pack is not built twice. Each group becomes a
 * child carrying a DecorationGroup and an Animator, and each decoration becomes a grandchild;
 * locked groups are hidden behind a spawned location button. While the bakery is serving a
 * customer, every collected ImageClickThroughSwitch has raycasts turned off so decorations cannot
 * be tapped.
 */
using System;
using System.Collections.Generic;
using DRAVEDEX;
using DRAVEDEX.Data;
using UnityEngine;
using UnityEngine.UI;

public class DecorationAnchor : MonoBehaviour {

	public string anchorID;
	/// <summary>
	/// Name of the pack whose decorations are currently built; empty means none are built.
	/// </summary>
	private string packLoaded = "";

	/// <summary>
	/// Filled during LoadData so AllowDecorationTouch can reach every decoration; ClearAnchor
	/// empties it along with the children it points into.
	/// </summary>
	private List<ImageClickThroughSwitch> imageClickThroughSwitches = new List<ImageClickThroughSwitch>();

	private void Awake() {

		// Starts from an anchor with no children and an empty packLoaded.
		ClearAnchor();
	}

	private void OnEnable() {

		ContentPackController.SharedInstance.OnPackActivated += HandleOnPackActivated;
		ContentPackController.SharedInstance.OnPackDeactivated += ClearAnchor;
		BakeryController.SharedInstance.OnServingCustomerStatusChange += HandleOnServingCustomerStatusChange;

		// Called directly so that a pack which was already active before this object subscribed
		// still gets loaded.
		HandleOnPackActivated();
	}

	private void OnDisable() {
		if(ContentPackController.SharedInstance != null) {
			ContentPackController.SharedInstance.OnPackActivated -= HandleOnPackActivated;
			ContentPackController.SharedInstance.OnPackDeactivated -= ClearAnchor;
		}

		if(BakeryController.SharedInstance != null) {
			BakeryController.SharedInstance.OnServingCustomerStatusChange -= HandleOnServingCustomerStatusChange;
		}

		// Removes the deferred subscription HandleOnPackActivated adds when data had not finished
		// loading before this object was disabled.
		DataController.OnLoaded -= HandleOnPackActivated;
	}

	private void HandleOnPackActivated() {
		
		// Until saved data is loaded, the call is deferred to DataController.OnLoaded; that call
		// re-enters here, finds IsLoaded true and unsubscribes itself.
		if (!DataController.IsLoaded) {
			DataController.OnLoaded += HandleOnPackActivated;
			return;
		} else {
			DataController.OnLoaded -= HandleOnPackActivated;
		}
		

		// While the pack's manager is still loading, nothing changes and packLoaded stays as it
		// was, so a later call can still build this pack.
		if (ContentPackController.SharedInstance.ActivePack != null && ContentPackController.SharedInstance.ActivePack.IsContentPackManagerLoading) {
			return;
		}


		if (ContentPackController.SharedInstance.CurrentPackManager != null) {
			// Only a pack name that differs from packLoaded causes a rebuild, so a repeated
			// activation of the same pack keeps the existing objects.
			if (string.Equals(ContentPackController.SharedInstance.CurrentPackManager.PackName, packLoaded) == false) {
				//remove current decorations because we have a different DLC active
				if(string.IsNullOrEmpty(packLoaded) == false) {
					ClearAnchor();
				}

				DecorationData decorationData = ContentPackController.SharedInstance.CurrentPackManager.decorationData;
				if (decorationData != null) {
					// packLoaded is set only when the pack has decoration data; a pack without it
					// leaves the anchor empty and packLoaded empty.
					packLoaded = ContentPackController.SharedInstance.CurrentPackManager.PackName;
					LoadData(decorationData);
				}
				
			}

		} else {
			ClearAnchor();
		}
	}

	private void HandleOnServingCustomerStatusChange(bool isServing) {
		AllowDecorationTouch(!isServing);
	}

	private void AllowDecorationTouch(bool allow) {
        foreach (ImageClickThroughSwitch imageClick in imageClickThroughSwitches) {
            imageClick.RaycastTarget(allow);
        }
    }

	public void ClearAnchor() {
		// Children are collected first because DestroyImmediate in edit mode would change the
		// hierarchy while it is being enumerated.
		List<Transform> transformsToDestroy = new List<Transform>();
		foreach (Transform child in transform) {
			transformsToDestroy.Add(child);
		}
		
		foreach(Transform child in transformsToDestroy) {
			// Destroy works only in play mode, so edit mode needs DestroyImmediate.
			if (Application.isPlaying) {
				Destroy(child.gameObject);
			} else {
				DestroyImmediate(child.gameObject);
			}
		}

		packLoaded = "";
		imageClickThroughSwitches.Clear();
	}

	/// <summary>
	/// Only the first entry matching anchorID is used; with ignoreLockedStatus true every group is
	/// built visible and no location buttons are made.
	/// </summary>
	public void LoadData(DecorationData data, bool ignoreLockedStatus = false) {
		DecorationData.DecorationAnchorData AnchorData = null;
		foreach (DecorationData.DecorationAnchorData e in data.decorationData) {
			if (string.Equals(e.decorationAnchorID, anchorID)) {
				AnchorData = e;
				
				Debug.Log("Found existing AnchorData for ID: " + anchorID);
				break;
			}
		}

		if (AnchorData != null) {
					
			foreach (DecorationData.DecorationGroupData groupData in AnchorData.decorationGroupData) {
				// An empty group is skipped entirely and gets no GameObject.
				if (groupData.decorations.Count <= 0) {
					Debug.LogWarning("No decorations found in group " + groupData.name + "!");
					continue;
				}

				GameObject go = new GameObject(groupData.name);
				DecorationGroup decorationGroup = go.AddComponent<DecorationGroup>();
				decorationGroup.gid = groupData.gid;
				go.transform.SetParent(transform);

				go.transform.localPosition = groupData.position;
				go.transform.localEulerAngles = groupData.rotation;
				go.transform.localScale = groupData.scale;
				go.AddComponent<Animator>().runtimeAnimatorController = ContentPackController.SharedInstance.decorationAnimatorController;

				foreach (DecorationData.Decoration decoration in groupData.decorations) {

					GameObject newDecor = null;
					if (decoration.objPrefab != null) {
						//create prefab

						if (Application.isPlaying) {
							// Prefabs are instantiated only in play mode; in edit mode newDecor
							// stays null, a warning is logged, and the null check below skips the
							// decoration.
							newDecor = Instantiate(decoration.objPrefab);
						}


						ImageClickThroughSwitch imageClickThrough = null;
						if (newDecor != null) {
							imageClickThrough = newDecor.GetComponent<ImageClickThroughSwitch>();
						} else {
							Debug.LogWarning("DecorObj is null.");
						}
						if (imageClickThrough != null) {
							imageClickThroughSwitches.Add(imageClickThrough);
						} else {
							Debug.LogWarning("ImageClickThroughSwitch not found on decoration prefab object.");
						}

					} else {

						// A sprite-only decoration gets an Image at the sprite's native size and a
						// new switch that lists that Image.
						newDecor = new GameObject(decoration.name);
						Image image = newDecor.AddComponent<Image>();
						if (image != null) {
							image.sprite = decoration.sprite;
							image.useSpriteMesh = true;
							image.preserveAspect = true;
							image.SetNativeSize();

							ImageClickThroughSwitch imageClickThrough = newDecor.AddComponent<ImageClickThroughSwitch>();
							if (imageClickThrough != null) {
								imageClickThrough.images.Add(image);
								imageClickThroughSwitches.Add(imageClickThrough);
							} else {
								Debug.LogWarning("ImageClickThroughSwitch not found on decoration object.");
							}
						}
					}

					if (newDecor == null) {
						continue;
					}

					newDecor.transform.SetParent(go.transform);
					newDecor.transform.localPosition = decoration.position;
					newDecor.transform.localEulerAngles = decoration.rotation;
					newDecor.transform.localScale = decoration.scale;


				}

				// Runs after every decoration is parented, so the group collects them all as its
				// options and shows the saved choice.
				decorationGroup.Init(groupData);
				if (ignoreLockedStatus == false && groupData.IsUnlocked == false) {

					go.SetActive(false);

					if (ContentPackController.SharedInstance.objPrefabDecorationLocationButton == null) {
						Debug.LogError("ContentPackController: objPrefabDecorationLocationButton is null");
					}

					// The button is a sibling of the hidden group under this anchor and is placed
					// at the group's local position.
					GameObject newButton = Instantiate(ContentPackController.SharedInstance.objPrefabDecorationLocationButton, transform);
					newButton.transform.localPosition = groupData.position;

					DecorationLocationButton dlb = newButton.GetComponent<DecorationLocationButton>();

					Sprite iconLocationSprite = null;
					// With no pack manager the sprite stays null and the button keeps its existing
					// icon.
					if(ContentPackController.SharedInstance.CurrentPackManager != null) {
						iconLocationSprite = ContentPackController.SharedInstance.CurrentPackManager.decorationLocationIconSprite;
					}

					dlb.Init(iconLocationSprite, decorationGroup, groupData);
                }
                

			}

		} else {
			Debug.LogError("Unable to find AnchorData for ID: " + anchorID);
		}


	}
}
