/*
 * A base-derived behaviour with a single public flag and no logic of its own.
 */
using UnityEngine;

public class SoundScript_AR : BaseObjectScript
{
	public bool showDebugData;
}
