/*
 * A ScriptableObject asset that holds one string field, hashName.
 */
using UnityEngine;

namespace DRAVEDEX.Data
{
    public class CatalogObject : ScriptableObject
    {
        [Header("Catalog")]
        public string hashName;
    }

}
