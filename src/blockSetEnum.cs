/*
 * Block sets; NONE is -1, so CARTOONY is 0 and MAX_OPTIONS equals the count of real sets.
 */
using UnityEngine;

public enum blockSetEnum
{
	NONE	= -1,
	CARTOONY,
	METAL,
	MAX_OPTIONS
};
