/*
 * Scales both heart objects uniformly each frame by evaluating curve_heartBounce at the HUD's
 * pulse percentage; nothing happens unless both hearts are assigned.
 */
using UnityEngine;

public class HeartEyes : BaseObjectScript
{
	public GameObject heartObjA;
	public GameObject heartObjB;
	public AnimationCurve curve_heartBounce;

	// Update is called once per frame
	void Update ()
	{
		if (heartObjA && heartObjB) {
			float scaleMod = curve_heartBounce.Evaluate (theHudScript.GetPulsePercent ());
			Vector3 targetScale = new Vector3 (scaleMod, scaleMod, scaleMod);
			heartObjA.transform.localScale = targetScale;
			heartObjB.transform.localScale = targetScale;
		}
	}
}
