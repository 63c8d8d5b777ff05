/*
 * Shows one sprite from a list on mainImage and moves to the next entry on CycleImage, skipping
 * entries whose linked Upgrade is still locked. The index is saved under "imagecycle" plus
 * imageID, so each cycler remembers its choice.
 */
using System.Collections.Generic;
using DRAVEDEX;
using DRAVEDEX.Data;
using UnityEngine;
using UnityEngine.UI;

public class ImageCycle : MonoBehaviour {
    public string imageID = "cycleimage1";

    public Image mainImage;
    public List<ImageCycleObject> imageCycleObjects;
    private int index = 0;


    private bool IsImageAllowed {
        get {
            bool allow = true;
            // An entry with no upgrade is always allowed.
            if (imageCycleObjects[index].upgrade != null && imageCycleObjects[index].upgrade.isUnlocked == false) {
                allow = false;
            }
            return allow;
		}
	}

    // Start is called before the first frame update
    void Start() {
        index = DataController.GetInt("imagecycle" + imageID, 0, true);
        // A saved index past a shortened list starts again from the first image.
        if (index >= imageCycleObjects.Count) {
            index = 0;
        }
        UpdateImage();
    }

    void UpdateImage() {
        if (IsImageAllowed) {
            SetImage();
        } else {
            // A locked saved image moves on to the next allowed one, which also saves the new
            // index.
            CycleImage();
        }
    }

    void SetImage() {
        mainImage.sprite = imageCycleObjects[index].sprite;
        mainImage.SetNativeSize();
    }

    public void CycleImage() {
        // breaker caps the search at 501 steps, so a list whose entries are all locked cannot loop
        // forever; the sprite at the index where it stops is shown anyway.
        int breaker = 0;
        do {
            index++;
            if (index >= imageCycleObjects.Count) {
                index = 0;
            }
            if (IsImageAllowed) {
                break;
            }

            breaker++;
        } while (breaker <= 500);


        if(breaker > 500) {
            Debug.LogWarning("Breaking out of loop.");
        }

        DataController.SetInt("imagecycle" + imageID, index, true);
        SetImage();
    }
}

[System.Serializable]
public class ImageCycleObject {
    public Sprite sprite;
    public Upgrade upgrade;
}
