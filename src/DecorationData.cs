/*
 * Holds decoration data as an asset: anchors, each with a list of groups, and each group with
 * positioned decoration pieces. A group's unlocked flag and chosen option index are not stored on
 * the asset. They are read and written through DataController under keys built from the group's
 * gid, so they persist apart from the asset. ResetDecorationLockedStatuses walks every anchor and
 * group to lock each one and clear its option index.
 */
using System;
using System.Collections.Generic;

using DRAVEDEX.Data;
using UnityEngine;

[CreateAssetMenu(fileName = "DecorationData_", menuName = "New Decoration/Data File")]
public class DecorationData : ScriptableObject
{
    public List<DecorationAnchorData> decorationData;

    [Serializable]
    public class Decoration

    //DECORATION PIECE
    {
        public string name;

        [Header("Object")]
        public Sprite sprite;

        public GameObject objPrefab;

        [Header("Transform")]
        public Vector3 position;

        public Vector3 rotation;
        public Vector3 scale;
    }

    [Serializable]
    public class DecorationGroupData

    //Decorating Paket 
    {
        public string name;

        public string gid;

        [Header("Decoration Objects")]
        public List<Decoration> decorations;

        [Header("Group Transform")]
        public Vector3 position;

        public Vector3 rotation;
        public Vector3 scale;

        /// <summary>
        /// Reads and writes the key Decor + gid + Unlocked, so gid A1 uses DecorA1Unlocked. A group
        /// with a null or empty gid logs a warning and counts as unlocked, and setting the flag on
        /// it does nothing.
        /// </summary>
        public bool IsUnlocked
        {
            get
            {
                if (string.IsNullOrEmpty(gid))
                {
                    Debug.LogWarning(name + " does not have a GID");
                    return true;
                }
                return DataController.GetBool("Decor" + gid + "Unlocked", true);
            }
            set
            {
                if (string.IsNullOrEmpty(gid))
                {
                    Debug.LogWarning(name + " does not have a GID");
                    return;
                }
                DataController.SetBool("Decor" + gid + "Unlocked", value, true);
            }
        }

        /// <summary>
        /// Uses the key Decor + gid + Index, for example DecorA1Index. With no gid, the getter
        /// returns 0 and the setter ignores the value.
        /// </summary>
        public int GroupOptionIndex
        {
            get
            {
                if (string.IsNullOrEmpty(gid))
                {
                    Debug.LogWarning(name + " does not have a GID");
                    return 0;
                }
                return DataController.GetInt("Decor" + gid + "Index", 0, true);
            }
            set
            {
                if (string.IsNullOrEmpty(gid))
                {
                    Debug.LogWarning(name + " does not have a GID");
                    return;
                }
                // An index of 0 is stored by removing the key rather than by writing the value.
                if (value == 0)
                {
                    DataController.RemoveInt("Decor" + gid + "Index", true);
                    return;
                }
                DataController.SetInt("Decor" + gid + "Index", value, true);
            }
        }
    }//end DecorationGroupData

    [Serializable]
    public class DecorationAnchorData
    {
        public string decorationAnchorID;
        public List<DecorationGroupData> decorationGroupData;
    }

    /// <summary>
    /// Locks every group and removes its stored option index. Groups without a gid only log
    /// warnings and are left unchanged.
    /// </summary>
    public void ResetDecorationLockedStatuses()
    {
        foreach (DecorationAnchorData dad in decorationData)
        {
            foreach (DecorationGroupData dgd in dad.decorationGroupData)
            {
                dgd.IsUnlocked = false;
                dgd.GroupOptionIndex = 0;
            }
        }
        Debug.Log("Decorations have been reset.");
    }
}
