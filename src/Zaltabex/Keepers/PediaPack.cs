/*
 * Serializable data holder for one app build's settings: names, a bundle identifier, version
 * values, a URL string, a default icon and icon textures for iPhone and Android.
 */
using System;
using UnityEngine;

namespace Zaltabex.Keepers
{
	/// <summary>
	/// Serializable lets Unity save these public fields when a PediaPack is held by a serialized
	/// object, so they can be edited in the inspector.
	/// </summary>
	[Serializable]
	public class PediaPack
	{
		public string codeName;

		public string productName; // 'pedia name'
		public string bundleIdentifier;
		public string bundleVersion;
		/// <summary>
		/// This is an int, separate from the string bundleVersion.
		/// </summary>
		public int androidBundleVersionCode;

		public string texturesReplacerURL;

		// icons
		public Texture2D iconDefault;
		public Texture2D iphoneIcon152x152;
		public Texture2D iphoneIcon144x144;
		public Texture2D iphoneIcon120x120;
		public Texture2D iphoneIcon114x114;
		public Texture2D iphoneIcon76x76;
		public Texture2D iphoneIcon72x72;
		public Texture2D iphoneIcon57x57;

		public Texture2D androidIcon144x144;
		public Texture2D androidIcon96x96;
		public Texture2D androidIcon72x72;
		public Texture2D androidIcon48x48;
		public Texture2D androidIcon36x36;
	}
}
