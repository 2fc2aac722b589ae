using UnityEngine;

public class ObjectsControllerScript : BaseObjectScript
{
	// One per effectTypeEnum value, indexed by the effect type (NONE has none)
	public GameObject[] effectObjs;

	private bool resetAREffect;

	public void ResetAREffect ()
	{
		for (int i = 0; i < effectObjs.Length; i++) {
			if (effectObjs [i])
				effectObjs [i].SetActive (i == theHudScript.GetCurrentEffectType ());
		}
	}

	public void SetAREffectResetVal ()
	{
		resetAREffect = true;
	}

	// Called by the HUD once a frame
	public void MyUpdate ()
	{
		if (resetAREffect) {
			resetAREffect = false;
			ResetAREffect ();
		}
	}
}
