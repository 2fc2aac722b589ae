using UnityEngine;

/// <summary>
/// Effect type enum.
/// </summary>
public enum effectTypeEnum
{
	/// <summary>
	/// MAXOPTIONS is 3, the count of the entries before it, including NONE.
	/// </summary>
	NONE,
	ANIMALS_CATS,
	BLOCKS,
	MAXOPTIONS
};
