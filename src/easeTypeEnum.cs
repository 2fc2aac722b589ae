/// <summary>
/// Ease type enum.
/// </summary>
public enum easeTypeEnum
{
	/// <summary>
	/// GetAnimCurve compares these as ints. NONE gives quad ease-in-out.
	/// </summary>
	NONE,
	LINEAR,
	QUAD_EASE_IN,
	QUAD_EASE_OUT,
	QUAD_EASE_IN_OUT
};
