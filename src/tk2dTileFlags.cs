/// <summary>
/// Tile flags.
/// This is a bitmask type.
/// </summary>
[System.Flags]
public enum tk2dTileFlags {
	/// <summary>
	/// The flags occupy bits 24 to 26 and combine with OR. For example, FlipX | Rot90 is
	/// 0x05000000.
	/// </summary>
	None = 0,
	FlipX = (1<<24),
	FlipY = (1<<25),
	Rot90 = (1<<26),
}
