/*
 * Grows lemons on a tree over play time and turns them into lemon juice when collected. Progress
 * lives in static fields shared by every TreeLemon. It is loaded from DataController under
 * DATA_KEY once that data is ready, then advanced by Update in one-minute ticks that are saved
 * each tick. When the stored seconds reach SECONDS_TO_LEMONS the tree shows its lemon sprite until
 * CollectLemons clears the progress, adds juice to the pantry and shows a popup.
 */
using DRAVEDEX.Data;
using DRAVEDEX.UI;
using DRAVEDEX.UI.PopupManagerSystem;
using UnityEngine;
using UnityEngine.UI;

public class TreeLemon : MonoBehaviour {
    public const string DATA_KEY = "TreeLemons";
    public const int SECONDS_TO_LEMONS = 1800; // 30 minutes

    public Sprite treeNormal;
    public Sprite treeLemons;

    private Image treeImage;

    /// <summary>
    /// Holds the seconds into the current minute. It is not saved, so partial progress toward the
    /// next tick starts over after a reload.
    /// </summary>
    private static float timer = 0f; // within tick
    private static int timeCount = 0; // seconds

    private static bool hasLemons = false;
    private static bool hasData = false;

    private void Awake() {
        treeImage = GetComponent<Image>();
    }

    private void OnEnable() {
        // Loading waits for DataController's OnLoaded event. Init removes itself from that event,
        // so it runs only once.
        if (!hasData) {
            if (!DataController.IsLoaded) {
                DataController.OnLoaded += Init;
                return;
            }

            Init();
        } else {
            // The shared state is already loaded, so this tree only shows it.
            treeImage.sprite = hasLemons ? treeLemons : treeNormal;
        }
    }

    private void Init() {
        DataController.OnLoaded -= Init;

        int store = DataController.GetInt(DATA_KEY);
        timeCount = store;
        if (store >= SECONDS_TO_LEMONS) {
            hasLemons = true;
            treeImage.sprite = treeLemons;
        } else {
            hasLemons = false;
            treeImage.sprite = treeNormal;
        }

        hasData = true;
    }

    private void Update() {
        if (gameObject.activeSelf && !hasLemons) {
            timer = timer + Time.deltaTime;
            // Resetting to zero drops any frame time past 60 s. Example: from 1740 stored seconds,
            // one more tick gives 1800 and the lemons appear.
            if (timer >= 60f) {
                timer = 0f;

                timeCount = timeCount + 60;

                DataController.SetInt(DATA_KEY, timeCount);

                if (timeCount >= SECONDS_TO_LEMONS) {
                    print("Your tree has produced lemons!");
                    hasLemons = true;
                    treeImage.sprite = treeLemons;
                }
            }
        }
    }

    public void CollectLemons() {
        if (hasLemons) {
            timeCount = 0;
            hasLemons = false;

            // Removing the key clears the saved progress, so the next Init starts from whatever
            // GetInt returns for a missing key.
            DataController.RemoveInt(DATA_KEY);

            treeImage.sprite = treeNormal;

            var item = Catalog.Get<IngredientItem>(CatalogKey.lemon_juice);
            Inventory.Pantry.Add(item, (item.regularOptionQuantity * item.divisor));

            PopupManager.SharedInstance.Display(
                PopupTemplateName.SimpleImage,
                new() {
                    new(ButtonThemes.None, "", null),
                    new(ButtonThemes.Normal, "OKAY", null)
                },
                new() {
                    "You made " + item.itemName + "!",
                    "You have collected lemons from your tree and made lemon juice,\nwell done!"
                },
                new() {
                    item.icon
                }
            );

            Achievements.Instance.numberOfTimesLemonTreeHarvested += 1;
            Achievements.Instance.SaveStats();
        }
    }
}
