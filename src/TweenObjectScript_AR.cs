/*
 * Runs coroutine tweens that move, rotate, recolour and rescale this object, its sprite or its
 * text mesh, using the ease curve that GetAnimCurve picks from theHudScript. Each tween takes a
 * slot in the isTweenRunning ring from SetTweenIsRunning and waits out its delay. It then steps at
 * the end of every frame until its time runs out or its slot is cleared. Timed tweens then snap to
 * their end value, free the slot and Invoke the named completion method unless it is the empty
 * string. The two UntilDeactivated tweens loop until StopTweens clears their slot. Start launches
 * two coroutines that wait briefly for the sprite and text references and record their starting
 * scale, position and colour.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TweenObjectScript_AR : BaseObjectScript
{
	// Sprite Type Object - can have one or the other, but not both
	public tk2dSprite myTweenSprite;
	/// <summary>
	/// TweenScale reads the plain sprite's scale first and falls back to this one, so one of the
	/// two must be set before scaling.
	/// </summary>
	public tk2dAnimatedSprite myTweenAnimSprite;
	
	// Text Type Object
	public tk2dTextMesh myTweenText;
	
	//Original Scale Objects, used for objects with random starting sizes(seeds and weeds sprite size)
	internal Vector3 original_scale = Vector3.one;
	
	/// <summary>
	/// Set by whichever startup coroutine ends first, so it being true does not mean both the
	/// sprite and the text values have been recorded.
	/// </summary>
	internal bool	originalSizesSet;
	internal Vector3 original_textScale = Vector3.one;
	
	/// <summary>
	/// Incremented before use, so the first tween gets slot 1 and slot 0 is handed out only after
	/// wrapping.
	/// </summary>
	private int		tweenCounter	= 0;
	internal bool	isVisible		= false;
	
	/// <summary>
	/// Local position of the sprite's transform taken at startup; stays zero when neither sprite
	/// reference turns up in time.
	/// </summary>
	internal Vector3 sprite_homePosition = Vector3.zero;
	internal Color original_textColor = Color.white;
	/// <summary>
	/// One flag per slot, 20 in all; a tween keeps stepping only while its slot is true, so
	/// clearing a slot ends that tween.
	/// </summary>
	protected bool[] isTweenRunning = new bool[]{false,false,false,false,false,false,false,false,false,false,
												 false,false,false,false,false,false,false,false,false,false};
	
	/// <summary>
	/// Also true while an UntilDeactivated tween holds a slot, since those keep their flag set
	/// until StopTweens clears it.
	/// </summary>
	public bool IsAnyTweenRunning()
	{
		for (int i = 0; i < isTweenRunning.Length; i++) {
			if (isTweenRunning[i])
				return true;
		}
		return false;
	}
	
	protected override void Start ()
	{
		base.Start ();
		
		StartCoroutine("SetOriginalSpriteInfo");
		StartCoroutine("SetOriginalTextInfo");
	}
	
	
	private IEnumerator SetOriginalSpriteInfo()
	{
		float killTimer = 2.5f;
		// Polls at the end of each frame until either sprite is assigned or the 2.5 budget,
		// counted down with theHudScript.GetTimeDelta, runs out, then carries on with whatever is
		// set.
		while (myTweenSprite == null && myTweenAnimSprite == null) {
			yield return new WaitForEndOfFrame();
			
			killTimer -= theHudScript.GetTimeDelta();
			if (killTimer < 0f)
				break;
		}
		
		// The plain sprite wins when both are assigned; with neither, the defaults of one and zero
		// remain.
		if (myTweenSprite != null) {
			original_scale = myTweenSprite.scale;
			sprite_homePosition = myTweenSprite.transform.localPosition;
		} else if (myTweenAnimSprite != null) {
			original_scale = myTweenAnimSprite.scale;
			sprite_homePosition = myTweenAnimSprite.transform.localPosition;
		}
		
		
		originalSizesSet = true;
		
		yield break;
	}
	
	
	private IEnumerator SetOriginalTextInfo()
	{
		float killTimer = 2.5f;
		while (myTweenText == null) {
			yield return new WaitForEndOfFrame();
			
			killTimer -= theHudScript.GetTimeDelta();
			if (killTimer < 0f)
				break;
		}	
		
		// Text scale and colour keep their defaults of one and white if the text mesh never
		// appeared.
		if (myTweenText != null) {
			original_textScale = myTweenText.scale;
			original_textColor = myTweenText.color;
		}
		
		originalSizesSet = true;
		
		yield break;
	}
	
	/// <summary>
	/// Each tween sees its flag false on its next step and leaves its loops early; timed tweens
	/// still apply their end value and run their completion method.
	/// </summary>
	protected void StopTweens()
	{
		for (int i = 0; i < isTweenRunning.Length; i++)
			isTweenRunning[i] = false;
	}	
	
	protected int SetTweenIsRunning()
	{
		// Keep track of multiple Tweens running on the same GameObject
		//	--Setting a few variables to true to help determine if a Tween is running
		// 	--Eventually it will wrap around, but hopefully we won't run more than 20 concurrent tweens on the same script
		
		tweenCounter++;
		// Trace: calls 1 to 19 return slots 1 to 19, the 20th wraps to 0 and the 21st reuses slot
		// 1; if that slot is still busy, two tweens share one flag and the first to finish clears
		// it for both.
		if (tweenCounter > isTweenRunning.Length -1)
			tweenCounter = 0;
		
		// Warn if the variable is already true
		if (isTweenRunning[tweenCounter])
			Debug.LogWarning("isTweenRunning is already TRUE! #" + tweenCounter + " Obj: " + gameObject.name);
				
		isTweenRunning[tweenCounter] = true;
		
		return tweenCounter;
	}
	
	
	/// <summary>
	/// NONE, QUAD_EASE_IN_OUT and any unknown value all get the quad ease in-out curve.
	/// </summary>
	protected AnimationCurve GetAnimCurve(int easeType)
	{
		AnimationCurve chosenCurve = theHudScript.curve_quadEaseInOut;
		switch (easeType)
		{
		case (int)easeTypeEnum.LINEAR:
			chosenCurve = theHudScript.curve_linear;
			break;
		case (int)easeTypeEnum.QUAD_EASE_IN:
			chosenCurve = theHudScript.curve_quadEaseIn;
			break;
		case (int)easeTypeEnum.QUAD_EASE_OUT:
			chosenCurve = theHudScript.curve_quadEaseOut;
			break;
		case (int)easeTypeEnum.QUAD_EASE_IN_OUT:
		default:
			chosenCurve = theHudScript.curve_quadEaseInOut;
			break;
		}
		return chosenCurve;
	}
		
	
	public IEnumerator TweenPosition(Vector3 finalPos, Vector3 midPointOffset, float timerMax, float delay, int easeType, string completeFunction)
	{
		int thisTweenNum = SetTweenIsRunning();
		
		AnimationCurve animCurve = GetAnimCurve(easeType);
		
		float delayTimer = 0;
		// The delay counts Time.deltaTime; a delay of 0 skips the wait without yielding, and
		// StopTweens ends it early.
		while (isTweenRunning[thisTweenNum] && delayTimer < delay) {
			delayTimer += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
			
		float timer = 0f;
		float timerFraction = 0f;
		float curveFraction = 0f;
	
		// Read after the delay, so any move made while waiting becomes the starting point.
		var startPos = transform.position;
		var newPos = Vector3.zero;
		
		while (isTweenRunning[thisTweenNum] && timer <= timerMax)
		{	
			timer += Time.deltaTime;
		
			// Example: timerMax 0.5 and timer 0.25 give 0.5; the clamp holds the last overshooting
			// step at 1, and a timerMax of 0 gives one step straight to the end.
			timerFraction = timer / timerMax;
			timerFraction = Mathf.Clamp(timerFraction, 0f, 1f);
			curveFraction = animCurve.Evaluate(timerFraction);
			
			newPos = Vector3.Lerp(startPos, finalPos, curveFraction);
			
			// A non-zero offset is scaled by theHudScript's zero-one-zero curve at the same time
			// fraction and added to the straight-line position.
			if (midPointOffset.sqrMagnitude > 0f)
			{
				curveFraction = theHudScript.animationCurve_zero_one_zero.Evaluate(timerFraction);
				newPos += Vector3.Lerp(Vector3.zero, midPointOffset, curveFraction);
			}
			
			transform.position = newPos;
			
			yield return new WaitForEndOfFrame();
		}
		
		// Applied even after an early stop, so the object ends at finalPos either way.
		transform.position = finalPos;
		isTweenRunning[thisTweenNum] = false;
		
		// Invoke with zero delay schedules the named method on this component rather than calling
		// it inline.
		if (completeFunction != string.Empty)
			Invoke(completeFunction, 0f);
	}
	
	/// <summary>
	/// Works like TweenPosition but in parent space, with no arc offset.
	/// </summary>
	public IEnumerator TweenLocalPosition(Vector3 finalPos, float timerMax, float delay, int easeType, string completeFunction)
	{
		int thisTweenNum = SetTweenIsRunning();
	
		AnimationCurve animCurve = GetAnimCurve(easeType);
		
		float delayTimer = 0;
		while (isTweenRunning[thisTweenNum] && delayTimer < delay) {
			delayTimer += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
			
		float timer = 0f;
		float timerFraction = 0f;
		float curveFraction = 0f;
	
		var startPos = transform.localPosition;
		var newPos = Vector3.zero;
		
		while (isTweenRunning[thisTweenNum] && timer <= timerMax)
		{	
			timer += Time.deltaTime;
		
			timerFraction = timer / timerMax;
			timerFraction = Mathf.Clamp(timerFraction, 0f, 1f);
			curveFraction = animCurve.Evaluate(timerFraction);
			
			newPos = Vector3.Lerp(startPos, finalPos, curveFraction);
			
			transform.localPosition = newPos;
			
			yield return new WaitForEndOfFrame();
		}
		
		transform.localPosition = finalPos;
		isTweenRunning[thisTweenNum] = false;
		
		if (completeFunction != string.Empty)
			Invoke(completeFunction, 0f);
	}
		
	
	public IEnumerator TweenRotation(float rotAmount, float timerMax, float delay, int easeType, string completeFunction)
	{
		int thisTweenNum = SetTweenIsRunning();
		
		AnimationCurve animCurve = GetAnimCurve(easeType);
		
		float delayTimer = 0;
		while (isTweenRunning[thisTweenNum] && delayTimer < delay) {
			delayTimer += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
	
		float timer = 0f;
		float timerFraction = 0f;
		float curveFraction = 0f;
		
		// The end rotation is found by turning the transform about world Z and reading it back,
		// then the start is restored before the frame renders.
		var startRot = transform.rotation;
		transform.Rotate(Vector3.forward, rotAmount, Space.World);
		var endRot = transform.rotation;
		transform.rotation = startRot;
		
		
		while (isTweenRunning[thisTweenNum] && timer <= timerMax)
		{	
			timer += Time.deltaTime;
		
			timerFraction = timer / timerMax;
			timerFraction = Mathf.Clamp(timerFraction, 0f, 1f);
			curveFraction = animCurve.Evaluate(timerFraction);
			
			transform.rotation = Quaternion.Lerp(startRot, endRot, curveFraction);
			
			yield return new WaitForEndOfFrame();
		}
		
		transform.rotation = endRot;
		isTweenRunning[thisTweenNum] = false;
	
		if (completeFunction != string.Empty)
			Invoke(completeFunction, 0f);
	}	
		
	
	public IEnumerator TweenColor(Color startColor, Color finalColor, float timerMax, float delay, int easeType, string completeFunction)
	{
		int thisTweenNum = SetTweenIsRunning();
		
		AnimationCurve animCurve = GetAnimCurve(easeType);
		
		float delayTimer = 0;
		while (isTweenRunning[thisTweenNum] && delayTimer < delay) {
			delayTimer += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
			
		float timer = 0f;
		float timerFraction = 0f;
		float curveFraction = 0f;
		
		
		// The renderer is switched on first if either the current or the target alpha is above
		// zero, so a fade in from invisible shows.
		if (myTweenSprite.color.a > 0f || finalColor.a > 0f) {
			myTweenSprite.renderer.enabled = true;
		}

		while (isTweenRunning[thisTweenNum] && timer <= timerMax)
		{	
			timer += Time.deltaTime;
		
			timerFraction = timer / timerMax;
			timerFraction = Mathf.Clamp(timerFraction, 0f, 1f);
			curveFraction = animCurve.Evaluate(timerFraction);
			
			// Starts from the startColor argument rather than the sprite's current colour, so a
			// mismatch shows as a jump on the first step.
			myTweenSprite.color = Color.Lerp(startColor, finalColor, curveFraction);
			
			yield return new WaitForEndOfFrame();
		}
		
		myTweenSprite.color = finalColor;
		// A fade to zero alpha hides the renderer.
		myTweenSprite.renderer.enabled = myTweenSprite.color.a > 0f;
		
		isTweenRunning[thisTweenNum] = false;
	
		if (completeFunction != string.Empty)
			Invoke(completeFunction, 0f);
	}
	
	public IEnumerator TweenTextColor(Color startColor, Color finalColor, float timerMax, float delay, int easeType, string completeFunction)
	{
		int thisTweenNum = SetTweenIsRunning();

		AnimationCurve animCurve = GetAnimCurve(easeType);
		
		float delayTimer = 0;
		while (isTweenRunning[thisTweenNum] && delayTimer < delay) {
			delayTimer += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
			
		float timer = 0f;
		float timerFraction = 0f;
		float curveFraction = 0f;
		
		while (isTweenRunning[thisTweenNum] && timer <= timerMax)
		{	
			timer += Time.deltaTime;
		
			timerFraction = timer / timerMax;
			timerFraction = Mathf.Clamp(timerFraction, 0f, 1f);
			curveFraction = animCurve.Evaluate(timerFraction);
			
			myTweenText.color = Color.Lerp(startColor, finalColor, curveFraction);
			// Commit applies the changed colour to the text mesh.
			myTweenText.Commit();
			
			yield return new WaitForEndOfFrame();
		}
		
		myTweenText.color = finalColor;
		myTweenText.Commit();
		
		isTweenRunning[thisTweenNum] = false;
	
		if (completeFunction != string.Empty)
			Invoke(completeFunction, 0f);
	}		
	
	public IEnumerator TweenScale(Vector3 finalScale, float timerMax, float delay, int easeType, string completeFunction)
	{
		int thisTweenNum = SetTweenIsRunning();
		
		AnimationCurve animCurve = GetAnimCurve(easeType);
		
		float delayTimer = 0;
		while (isTweenRunning[thisTweenNum] && delayTimer < delay) {
			delayTimer += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
			
		float timer = 0f;
		float timerFraction = 0f;
		float curveFraction = 0f;
	
		// Read after the delay; both sprite kinds, when set, receive the same interpolated scale.
		var startScale = myTweenSprite != null ? myTweenSprite.scale : myTweenAnimSprite.scale;
		
		while (isTweenRunning[thisTweenNum] && timer <= timerMax)
		{	
			timer += Time.deltaTime;
		
			timerFraction = timer / timerMax;
			timerFraction = Mathf.Clamp(timerFraction, 0f, 1f);
			curveFraction = animCurve.Evaluate(timerFraction);
			
			if (myTweenSprite != null) myTweenSprite.scale = Vector3.Lerp(startScale, finalScale, curveFraction);
			if (myTweenAnimSprite != null) myTweenAnimSprite.scale = Vector3.Lerp(startScale, finalScale, curveFraction);
			
			yield return new WaitForEndOfFrame();
		}
		
		if (myTweenSprite != null) myTweenSprite.scale	 = finalScale;
		if (myTweenAnimSprite != null) myTweenAnimSprite.scale	= finalScale;
		isTweenRunning[thisTweenNum] = false;
	
		if (completeFunction != string.Empty)
			Invoke(completeFunction, 0f);
	}
	
	
	public IEnumerator TweenPulseScaleUntilDeactivated(Vector3 normalScale, Vector3 pulseScale, Color normalColor, Color pulseColor)
	{
		int thisTweenNum = SetTweenIsRunning();
		
		float pulseFraction = 0f;
		float curveFraction = 0f;
		
		float growTimer = 0f;
		float growTimerMax = 0.2f;
		
		// Fade-in from clear to normalColor over 0.2 of theHudScript time while already pulsing
		// scale; this phase ignores the slot flag, so StopTweens cannot cut it short.
		while (growTimer < growTimerMax)
		{
			growTimer += theHudScript.GetTimeDelta();
			
			pulseFraction = growTimer / growTimerMax;
			curveFraction = theHudScript.curve_quadEaseInOut.Evaluate(pulseFraction);
			
			myTweenSprite.color = Color.Lerp(Color.clear, normalColor, curveFraction);
			
			curveFraction = theHudScript.animationCurve_zero_one_zero.Evaluate(theHudScript.GetPulsePercent());
			
			myTweenSprite.scale = Vector3.Lerp(normalScale, pulseScale, curveFraction);
			
			yield return new WaitForEndOfFrame();
		}
		
		
		// Scale and colour use the same curve value each frame, driven by
		// theHudScript.GetPulsePercent rather than a local timer.
		while (isTweenRunning[thisTweenNum])
		{	
			curveFraction = theHudScript.animationCurve_zero_one_zero.Evaluate(theHudScript.GetPulsePercent());
			
			myTweenSprite.scale = Vector3.Lerp(normalScale, pulseScale, curveFraction);
			
			myTweenSprite.color = Color.Lerp(normalColor, pulseColor, curveFraction);
			
			yield return new WaitForEndOfFrame();
		}
		
		// No end value is applied, so the sprite keeps the scale and colour of its last pulse
		// frame.
		isTweenRunning[thisTweenNum] = false;
	}
	
	
	public IEnumerator TweenRotationUntilDeactivated(float rotationSpeed)
	{
		int thisTweenNum = SetTweenIsRunning();
		
		while (isTweenRunning[thisTweenNum])
		{	
			// Turns the sprite's own transform about its local Z by rotationSpeed times
			// theHudScript's delta; a negative speed turns the other way.
			myTweenSprite.transform.Rotate(Vector3.forward * rotationSpeed * theHudScript.GetTimeDelta());
			
			yield return new WaitForEndOfFrame();
		}
		
		isTweenRunning[thisTweenNum] = false;
	}
	
	/// <summary>
	/// Acts on the text mesh, which must be set, and takes its start scale as an argument instead
	/// of reading it.
	/// </summary>
	public IEnumerator TweenTextScale(Vector3 startScale, Vector3 finalScale, float timerMax, float delay, int easeType, string completeFunction)
	{
		int thisTweenNum = SetTweenIsRunning();
		
		AnimationCurve animCurve = GetAnimCurve(easeType);
		
		float delayTimer = 0;
		while (isTweenRunning[thisTweenNum] && delayTimer < delay) {
			delayTimer += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
			
		float timer = 0f;
		float timerFraction = 0f;
		float curveFraction = 0f;
	
		while (isTweenRunning[thisTweenNum] && timer <= timerMax)
		{	
			timer += Time.deltaTime;
		
			timerFraction = timer / timerMax;
			timerFraction = Mathf.Clamp(timerFraction, 0f, 1f);
			curveFraction = animCurve.Evaluate(timerFraction);
			
			myTweenText.scale = Vector3.Lerp(startScale, finalScale, curveFraction);
			myTweenText.Commit();
			
			yield return new WaitForEndOfFrame();
		}
		
		myTweenText.scale = finalScale;
		myTweenText.Commit();
		isTweenRunning[thisTweenNum] = false;
	
		if (completeFunction != string.Empty)
			Invoke(completeFunction, 0f);
	}
}
