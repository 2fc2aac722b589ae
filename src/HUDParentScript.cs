/*
 * Keeps a clamped per-frame time step, a once-per-second frame count and a fixed pool of reusable
 * text meshes that float, fade and can fall under gravity. Awake fills the pool, and each Update
 * measures time, counts frames and then animates every live slot. AddFloatingText claims the next
 * slot in round-robin order. The SetLastFloatingText methods adjust only that most recent slot, so
 * they must be called straight after it. The gravity and pickup helpers are built from exactly
 * that sequence.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HUDParentScript : BaseObjectScript
{
	public GameObject textMeshPrefab;

	/// <summary>
	/// Seconds between frames, measured in real time and clamped to 0.01666–0.1; all floating-text
	/// motion and fading uses this value instead of Time.deltaTime.
	/// </summary>
	protected float timeDelta = 1f;
	protected float lastRealTime;
	private int fps;
	private int fpsCounter;
	private float fpsTimer;
	private bool updateFpsNeeded;
	/// <summary>
	/// Fixed pool of maxFloatingTexts slots; a slot is live while its lifetime is above zero.
	/// </summary>
	private FloatingTextInfo[] floatingTextInfos;
	/// <summary>
	/// Index of the slot most recently handed out; AddFloatingText advances it before use, so the
	/// first text goes to slot 1.
	/// </summary>
	private int lastFloatingTextPos;

	protected float screenWidthMod = Screen.width;
	protected float screenHeightMod = Screen.height;

	private tk2dTextMesh fpsObj;

	private int maxFloatingTexts = 16;
	private float textGravity = -1.5f;
	private float textSpeedDampening = 0.98f;
	private float maxTextFallSpeed = -3.0f;

	public float GetTimeDelta ()
	{
		return timeDelta;
	}

// Use this for initialization
	protected virtual void Awake ()
	{
		useGUILayout = false;

		// Seeds the step before the first Update, which replaces it with the measured real-time
		// gap.
		timeDelta = Mathf.Clamp (Time.deltaTime, 0.01666f, 0.1f);
		lastRealTime = Time.realtimeSinceStartup;

		floatingTextInfos = new FloatingTextInfo[maxFloatingTexts];
		for (int i = 0; i < maxFloatingTexts; i++) {
			floatingTextInfos [i].Init (textMeshPrefab, i);
			// Each slot's mesh is rewritten repeatedly as its text and colours change, so it is
			// flagged as dynamic.
			if (floatingTextInfos [i].textMesh && floatingTextInfos [i].textMesh.mesh) {
				floatingTextInfos [i].textMesh.mesh.MarkDynamic ();
			}
		}
	}

	// Update is called once per frame
	protected virtual void Update ()
	{
		// Real time is used instead of scaled time, then clamped: a 0.005 s gap becomes 0.01666
		// and a 0.25 s hitch becomes 0.1, so motion never jumps more than 0.1 s in one frame.
		timeDelta = Time.realtimeSinceStartup - lastRealTime;
		timeDelta = Mathf.Clamp (timeDelta, 0.01666f, 0.1f);
		lastRealTime = Time.realtimeSinceStartup;

		// This counter uses Time.deltaTime, not the clamped step. Once more than a second has
		// built up, the frames counted become fps and only one second is subtracted, so with 1.02
		// s accumulated the extra 0.02 s carries into the next second.
		fpsTimer += Time.deltaTime;
		fpsCounter++;
		if (fpsTimer > 1f) {
			updateFpsNeeded = true;
			fps = fpsCounter;
			fpsTimer--;
			fpsCounter = 0;
		}

		UpdateFloatingText ();
	}

	private void UpdateFloatingText ()
	{
		float floatPercent = 0f;
		Color tempColor = Color.white;
		Vector3 tempPos = Vector3.zero;
		for (int i = 0; i < maxFloatingTexts; i++) {
			// Slots at zero or below are idle and skipped; an expired slot is left negative, so
			// its cleanup runs only once.
			if (floatingTextInfos [i].lifetime > 0f) {
				floatingTextInfos [i].lifetime -= timeDelta;
				if (floatingTextInfos [i].lifetime >= 0f) {
					// Alpha is twice the remaining fraction, capped at 0.95: with lifetimeMax 2
					// and 1.5 s left it is 0.95, and with 0.5 s left it is 0.5, so text stays
					// nearly opaque for the first half and fades linearly over the second.
					floatPercent = floatingTextInfos [i].lifetime / floatingTextInfos [i].lifetimeMax * 2f;
					floatPercent = Mathf.Clamp (floatPercent, 0f, 0.95f);
					tempColor = floatingTextInfos [i].textMesh.color;
					tempColor.a = floatPercent;
					floatingTextInfos [i].textMesh.color = tempColor;
					tempColor = floatingTextInfos [i].textMesh.color2;
					tempColor.a = floatPercent;
					floatingTextInfos [i].textMesh.color2 = tempColor;
					floatingTextInfos [i].textMesh.textureGradient = 0;

					//Applying gravity to text?
					if (floatingTextInfos [i].gravityEnabled) {
						// Horizontal speed shrinks by 2% per frame rather than per second, so
						// about 30% remains after 60 frames. Vertical speed drops by 1.5 per
						// second and is held at -3, so a launch speed of 1.2 reaches the cap after
						// about 2.8 s.
						floatingTextInfos [i].moveSpeed.x *= textSpeedDampening;
						floatingTextInfos [i].moveSpeed.y += textGravity * GetTimeDelta ();
						if (floatingTextInfos [i].moveSpeed.y < maxTextFallSpeed)
							floatingTextInfos [i].moveSpeed.y = maxTextFallSpeed;
					}

					//Moving the text around
					if (floatingTextInfos [i].moveSpeed.sqrMagnitude > 0) {
						tempPos = floatingTextInfos [i].textMesh.transform.position;
						tempPos.x += timeDelta * floatingTextInfos [i].moveSpeed.x;
						tempPos.y += timeDelta * floatingTextInfos [i].moveSpeed.y;
						floatingTextInfos [i].textMesh.transform.position = tempPos;
					}

					// Commits only once fading has begun; while alpha sits at the 0.95 cap the
					// mesh isn't rebuilt here, and movement needs no commit because it only
					// changes the transform.
					if (floatPercent < 0.95f) {
						floatingTextInfos [i].textMesh.Commit ();
					}
				} else {
					// On expiry the slot is emptied, parked far off screen and deactivated until
					// AddFloatingText reuses it.
					floatingTextInfos [i].textMesh.text = string.Empty;
					floatingTextInfos [i].textMesh.transform.position = new Vector3 (-200f, -2000f, theCameraScript.transform.position.z + 5f);
					floatingTextInfos [i].textMesh.gameObject.SetActive (false);
				}
			}
		}
	}

	public void AddFloatingText (string theText, Vector3 pos, int rot, float scale, bool gravityEnabled = false)
	{
		// Round-robin over 16 slots: the index runs 1 to 15, then 0. A slot is overwritten even if
		// its text is still showing.
		lastFloatingTextPos++;
		if (lastFloatingTextPos >= maxFloatingTexts) {
			lastFloatingTextPos = 0;
		}

		floatingTextInfos [lastFloatingTextPos].textMesh.gameObject.SetActive (true);
		floatingTextInfos [lastFloatingTextPos].textMesh.text = theText;
		floatingTextInfos [lastFloatingTextPos].lifetime = floatingTextInfos [lastFloatingTextPos].lifetimeMax;
		// Rotation is reset before turning by rot degrees about the forward axis, so angles from
		// earlier uses of the slot don't add up.
		floatingTextInfos [lastFloatingTextPos].textMesh.transform.localRotation = Quaternion.identity;
		floatingTextInfos [lastFloatingTextPos].textMesh.transform.Rotate (Vector3.forward, rot);
		floatingTextInfos [lastFloatingTextPos].textMesh.scale = new Vector3 (scale, scale, scale);
		floatingTextInfos [lastFloatingTextPos].gravityEnabled = gravityEnabled;
		floatingTextInfos [lastFloatingTextPos].textMesh.color = Color.white;
		floatingTextInfos [lastFloatingTextPos].textMesh.color2 = Color.white;
		floatingTextInfos [lastFloatingTextPos].moveSpeed = Vector2.zero;
		floatingTextInfos [lastFloatingTextPos].textMesh.Commit ();

		Vector3 offset = theCameraScript.camHudObj.transform.position + pos;
		// Depth depends on the slot: slot 0 gets the HUD camera object's z plus 2.5 and slot 15
		// gets z plus 1.0, so overlapping texts keep a fixed order.
		offset.z = theCameraScript.camHudObj.transform.position.z + 2.5f - lastFloatingTextPos * 0.1f;

		floatingTextInfos [lastFloatingTextPos].textMesh.transform.position = offset;
	}

	public void AddGravityText (string theText, Vector3 pos, Color theColor, float scale, float delay)
	{
		StartCoroutine (AddGravityText_Delayed (theText, pos, theColor, scale, delay));
	}

	/// <summary>
	/// Waits delay seconds, then calls the four-argument overload, which picks a random direction,
	/// using the given scale.
	/// </summary>
	IEnumerator AddGravityText_Delayed (string theText, Vector3 pos, Color theColor, float scale, float delay)
	{
		yield return new WaitForSeconds (delay);
		AddGravityText (theText, pos, theColor, scale);
	}

	public void AddGravityText (string theText, Vector3 pos, Color theColor, float scale = 0.7f)
	{
		float xMin = -1.5f;
		float xMax = 1.5f;
		float yMin = 1f;
		float yMax = 1.5f;

		//If off to the left, sling to the right
		if (pos.x < -1.5f) {
			xMin = -0.2f;
		}

		//If off to the right, sling to the left
		else if (pos.x > 4f) {
			xMax = 0.2f;
		}

		//If near the top, don't send it upwards
		if (pos.y > 2.5f) {
			yMin = 0.2f;
			yMax = 1f;
		}

		Vector2 dir = new Vector2 (Random.Range (xMin, xMax), Random.Range (yMin, yMax));
		AddGravityText (theText, pos, theColor, scale, dir);
	}

	public void AddGravityText (string theText, Vector3 pos, Color theColor, float scale, Vector2 dir)
	{
		// Order matters: both setters act on the slot that AddFloatingText has just claimed.
		AddFloatingText (theText, pos, 0, scale, true);
		SetLastFloatingTextGradients (theColor, theColor);
		SetLastFloatingTextMoveSpeed (dir);
	}

	/* Present */
	public void AddFloatyPickupText (string theText, Vector3 pos, Color theColor, float scale = 0.6f)
	{
		Vector3 deltaPos = new Vector3 (0f, 1.25f, 0f);
		AddFloatyPickupText (theText, pos, deltaPos, theColor, scale);
	}

	/// <summary>
	/// No gravity here; the lifetime is set to 2 s and the text is tweened by deltaPos, which the
	/// shorter overload sets to 1.25 upward.
	/// </summary>
	public void AddFloatyPickupText (string theText, Vector3 pos, Vector3 deltaPos, Color theColor, float scale = 0.6f)
	{
		AddFloatingText (theText, pos, 0, scale, false);
		SetLastFloatingTextGradients (theColor, theColor);
		SetLastFloatingTextLifetime (2f);
		SetLastFloatingTextTweenPos (deltaPos);
	}

	/* Set Last Floating Text */
	public void SetLastFloatingTextLifetime (float time)
	{
		// Each setter touches only the most recent slot and does nothing once that slot's lifetime
		// has run out.
		if (floatingTextInfos [lastFloatingTextPos].lifetime > 0f) {
			floatingTextInfos [lastFloatingTextPos].lifetime = time;
		}
	}

	public void SetLastFloatingTextGradients (Color gradientA, Color gradientB)
	{
		if (floatingTextInfos [lastFloatingTextPos].lifetime > 0f) {
			floatingTextInfos [lastFloatingTextPos].textMesh.color = gradientA;
			floatingTextInfos [lastFloatingTextPos].textMesh.color2 = gradientB;
			floatingTextInfos [lastFloatingTextPos].textMesh.Commit ();
		}
	}

	public void SetLastFloatingTextMoveSpeed (Vector2 moveSpeed)
	{
		if (floatingTextInfos [lastFloatingTextPos].lifetime > 0f) {
			floatingTextInfos [lastFloatingTextPos].moveSpeed = moveSpeed;
		}
	}

	public void SetLastFloatingTextTweenPos (Vector3 posDelta)
	{
		if (floatingTextInfos [lastFloatingTextPos].lifetime > 0f) {
			// The target is the slot's current position plus the delta, and the slot's current
			// lifetime is passed as the tween time.
			Vector3 endPos = floatingTextInfos [lastFloatingTextPos].tween_textObj.transform.position + posDelta;
			StartCoroutine (floatingTextInfos [lastFloatingTextPos].tween_textObj.TweenPosition (endPos, Vector3.zero, floatingTextInfos [lastFloatingTextPos].lifetime, 0f, (int)easeTypeEnum.QUAD_EASE_IN, string.Empty));
		}
	}

	public void SetLastFloatingTextGravity (bool enabled)
	{
		if (floatingTextInfos [lastFloatingTextPos].lifetime > 0f) {
			floatingTextInfos [lastFloatingTextPos].gravityEnabled = enabled;
		}
	}


	public int GetFPS ()
	{
		return fps;
	}

	protected virtual void DrawDebug ()
	{
		if (fpsObj == null && textMeshPrefab && theCameraScript && theCameraScript.camHudObj) {
		}

		// The label is rewritten only when a new per-second count is ready, so the mesh isn't
		// rebuilt every frame.
		if (fpsObj && updateFpsNeeded) {
			updateFpsNeeded = false;
			fpsObj.text = string.Empty + fps;
			fpsObj.Commit ();
		}
	}
}
