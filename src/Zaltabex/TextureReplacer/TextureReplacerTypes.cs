namespace Zaltabex.TextureReplacer
{
	/// <summary>
	/// Place ids of replaceable textures; the texture list names them (parsed ignoring case).
	/// </summary>
	public enum TextureReplacerID
	{
		MainMenuBanner,	// the main menu's banner (UITexture)
		LevelBillboard	// a billboard in a discipline's level (material texture)
	}

	/// <summary>
	/// Where a TextureReplacer puts the new texture.
	/// </summary>
	public enum TextureReplacerType
	{
		UITexture,
		MaterialTexture
	}
}
