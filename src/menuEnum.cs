/*
 * Menus; NONE is 0, MAIN_MENU is 1 and MAXOPTIONS is 2.
 */
using UnityEngine;

public enum menuEnum
{
	NONE,
	MAIN_MENU,
	MAXOPTIONS
};
