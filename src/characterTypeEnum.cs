/*
 * Character kinds; NONE is 0, so CAT through ORC are 1 to 4.
 */
using UnityEngine;

public enum characterTypeEnum
{
	NONE,
	CAT,
	DOG,
	DRAGON,
	ORC
};
