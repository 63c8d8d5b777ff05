namespace DRAVEDEX.AssetManagement
{
    /// <summary>
    /// Holds the asset setup for the whole run; AssetManagerPrefabChecker spawns it when the scene has none.
    /// </summary>
    public class AssetManager : PersistentSingleton<AssetManager>
    {
    }
}
