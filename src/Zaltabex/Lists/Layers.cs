/*
 * Named layer indices and bit masks built from them, so code can use layer numbers and combined
 * masks without raw values.
 */
namespace Zaltabex.Lists
{
	public static class Layers
	{
		public const byte
			Default = 0,
			TransparentFX = 1,
			IgnoreRaycast = 2,
			Water = 4,
			GUI = 8,
			Actor = 9,
			GUI_LoadScreen = 12,
			LevelGeometry = 16,
			SportEquipment = 17;

		/// <summary>
		/// Each mask sets bit 1 &lt;&lt; layer for every layer it includes, for example
		/// Mask_CameraBlockGoThrough = 1 + 16 + 65536 = 65553.
		/// </summary>
		public const int
			Mask_GUI = 1 << GUI,
			Mask_SceneCamera = (1 << Default) | (1 << TransparentFX) | (1 << IgnoreRaycast) | (1 << Water) | (1 << Actor) | (1 << LevelGeometry) | (1 << SportEquipment),
			Mask_CameraBlockGoThrough = (1 << Default) | (1 << Water) | (1 << LevelGeometry);
	}
}
