/*
 * One floating-text slot. Init sets a 1.5 s maximum lifetime and, given a prefab, a clone named by
 * index whose text mesh and tween it keeps, with the text emptied; a null prefab leaves both null.
 */
using UnityEngine;

public struct FloatingTextInfo
{
	public tk2dTextMesh textMesh;
	public TweenObjectScript_AR tween_textObj;
	public float lifetime;
	public float lifetimeMax;
	public bool gravityEnabled;
	public Vector2 moveSpeed;

	public void Init (GameObject prefab, int index)
	{
		lifetimeMax = 1.5f;
		if (prefab) {
			GameObject textObj = Object.Instantiate (prefab);
			textObj.name = "FloatingText" + index;
			textMesh = textObj.GetComponent<tk2dTextMesh> ();
			tween_textObj = textObj.GetComponent<TweenObjectScript_AR> ();
			textMesh.text = string.Empty;
		}
	}
}
