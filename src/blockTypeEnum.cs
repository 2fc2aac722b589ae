/*
 * Block types; NONE is -1, so REG_A is 0 and SPECIAL_B is 10.
 */
using UnityEngine;

public enum blockTypeEnum
{
	NONE = -1,
	REG_A,
	REG_B,
	REG_C,
	REG_D,
	REG_E,
	REG_F,
	REG_G,
	LONG_A,
	LONG_B,
	SPECIAL_A,
	SPECIAL_B
};
