namespace DRAVEDEX.AssetManagement
{
    public static class VariantController
    {
        /// <summary>
        /// Graphics variant of the addressable atlases, part of each theme sprite's address.
        /// </summary>
        public static string GraphicQuality = "HD";
    }
}
