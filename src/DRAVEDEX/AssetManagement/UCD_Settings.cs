/*
 * Groups project, bucket and environment identifiers as compile-time string constants, with
 * separate bucket ids for development and production.
 */
using UnityEngine;

#pragma warning disable CS1591
#pragma warning disable CS1573
#pragma warning disable CS0465
#pragma warning disable CS0169

namespace DRAVEDEX.AssetManagement {
	// -----------------------------------------------------------------------------------------------------------------
	public static  class UCD_Settings {
		public const string  PROJECT_ID            = "YOUR_UCD_PROJECT_ID";
		/// <summary>
		/// Const values are copied into calling assemblies at compile time, so changing one needs
		/// those callers rebuilt.
		/// </summary>
		public const string  BUCKET_ID_DEVELOPMENT = "YOUR_UCD_DEVELOPMENT_BUCKET_ID";
		public const string  BUCKET_ID_PRODUCTION  = "YOUR_UCD_PRODUCTION_BUCKET_ID";
		public const string  ENVIRONMENT_ID        = "YOUR_UCD_ENVIRONMENT_ID";
	}

}
