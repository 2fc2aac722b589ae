/*
 * A base-derived behaviour with no members of its own beyond the lookups inherited for Start.
 */
using UnityEngine;

public class MicMonitor_AR : BaseObjectScript
{
}
