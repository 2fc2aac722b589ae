/*
 * Runs the AR app's HUD on top of the floating-text base. Start sizes screen metrics, hides the
 * notification window at once and begins loading in-app purchase support. Every frame it advances
 * the base timers, quits on Escape, steps four looping pulse timers and a faster fluxuate timer
 * that other scripts can read, then calls the objects controller's MyUpdate. Purchase state is
 * kept in PlayerPrefs under full_version. Purchase results and store status are shown in a
 * notification window that fades in and hides itself after a delay.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class HUDScript_AR : HUDParentScript
{
	public GUIStyle myStyle;
	public GUIStyle blankStyle;
	public Texture texture_audioOn;
	public Texture texture_audioOff;

	private bool isLargeScreen;
	internal float versionNum = 0.83f;
	internal int currentMenu;
	private int currentEffectType = (int)effectTypeEnum.ANIMALS_CATS;

	private bool loadStarted;
	private bool doneLoading;

	bool canMakePayments;

	public tk2dSlicedSprite sliced_notificationWindowBackground;
	public tk2dTextMesh text_notificationText;

	public AnimationCurve smoothCurve;
	public AnimationCurve curve_bounce;
	public AnimationCurve curve_linear;
	public AnimationCurve curve_quadEaseIn;
	public AnimationCurve curve_quadEaseOut;
	public AnimationCurve curve_quadEaseInOut;
	public AnimationCurve curve_spectrumBooster;
	public AnimationCurve curve_fluxuateAroundOne;
	public AnimationCurve animationCurve_zero_one_zero;

	internal float pulseTimer;
	internal float pulseTimerMax = 1f;
	internal float pulsePercent;
	internal float quickPulseTimer;
	internal float quickPulseTimerMax = 0.5f;
	internal float quickPulsePercent;
	internal float slowPulseTimer;
	internal float slowPulseTimerMax = 2f;
	internal float slowPulsePercent;
	internal float reallySlowPulseTimer;
	internal float reallySlowPulseTimerMax = 4f;
	internal float reallySlowPulsePercent;
	public float fluxuateTimer;
	private bool is3x4Ratio;
	private float debugCooldown;
	private bool iapLoaded;

	[HideInInspector]
	public bool menusLoaded;
	private int chartboostNum;
	internal string sIAP_UNLOCK_FULL = "unlock_full";

	public float GetPulsePercent ()
	{
		return pulsePercent;
	}

	public float GetQuickPulsePercent ()
	{
		return quickPulsePercent;
	}

	public float GetSlowPulsePercent ()
	{
		return slowPulsePercent;
	}

	public float GetReallySlowPulsePercent ()
	{
		return reallySlowPulsePercent;
	}

	public bool IsFreeBuild ()
	{
		return true;
	}

	public bool IsDebugMode ()
	{
		return false;
	}

	public bool Is3x4Ratio ()
	{
		return is3x4Ratio;
	}

	public int GetCurrentEffectType ()
	{
		return currentEffectType;
	}

	// Use this for initialization
	protected override void Awake ()
	{
		base.Awake ();
	}

	protected override void Start ()
	{
		base.Start ();
		Application.targetFrameRate = 60; //This seems to be the max smooth rate for low-end devices

		if (Screen.width > 600) {
			isLargeScreen = true;
		}

		// Caps the usable width at 1.5 times the height: 1920x1080 gives 1620 by 1080, while
		// 1024x768 keeps 1024 and gets a height of about 683.
		if (Screen.width > Screen.height * 1.5f) {
			screenWidthMod = Screen.height * 1.5f;
			screenHeightMod = Screen.height;
		} else {
			screenWidthMod = Screen.width;
			screenHeightMod = Screen.width * 0.667f;
		}

		// Height over width; 768/1024 is 0.75, which falls inside the 0.74–0.76 band.
		float fac = (float)Screen.height / Screen.width;

		//If device has a 3:4 screen, true
		if (fac >= 0.74f && fac <= 0.76f) {
			is3x4Ratio = true;
		}

		// Hides the window without a fade, so nothing shows before the first message.
		SetNotificationWindowAlpha(0f, true);

		if (!loadStarted) {
			StartCoroutine (LoadStarterObjects ());
		}

	}

	public bool IsAndroidActive()
	{
		return true;
	}

	public bool IsAudioEnabled ()
	{
		// PlayerPrefs.GetInt returns 0 for a missing key, so audio counts as off until
		// audioEnabled is written.
		return (PlayerPrefs.GetInt ("audioEnabled") >= 1);
	}

	void ToggleAudio ()
	{
		if (PlayerPrefs.GetInt ("audioEnabled") == 0) {
			PlayerPrefs.SetInt ("audioEnabled", 1);
		} else {
			PlayerPrefs.SetInt ("audioEnabled", 0);
		}
	}

	public bool IsMicRecordingEnabled ()
	{
		return false;
	}

	void ToggleMicRecording ()
	{
		if (PlayerPrefs.GetInt ("micRecordingEnabled") == 0) {
			PlayerPrefs.SetInt ("micRecordingEnabled", 1);
		} else {
			PlayerPrefs.SetInt ("micRecordingEnabled", 0);
		}
	}

	public bool IsIphoneActive()
	{
		return false;
	}

	// Update is called once per frame
	protected override void Update ()
	{
		base.Update ();

		if (Input.GetKeyDown (KeyCode.Escape)) {
			Application.Quit ();
		}

		// Each pulse timer wraps by subtracting its period and keeps the overshoot: with period 1,
		// 0.99 plus 0.02 becomes 0.01, so the percent restarts near 0 rather than exactly at 0.
		pulseTimer += GetTimeDelta ();
		if (pulseTimer > pulseTimerMax)
			pulseTimer -= pulseTimerMax;
		pulsePercent = pulseTimer / pulseTimerMax;

		quickPulseTimer += GetTimeDelta ();
		if (quickPulseTimer > quickPulseTimerMax)
			quickPulseTimer -= quickPulseTimerMax;
		quickPulsePercent = quickPulseTimer / quickPulseTimerMax;

		slowPulseTimer += GetTimeDelta ();
		if (slowPulseTimer > slowPulseTimerMax)
			slowPulseTimer -= slowPulseTimerMax;
		slowPulsePercent = slowPulseTimer / slowPulseTimerMax;

		reallySlowPulseTimer += GetTimeDelta ();
		if (reallySlowPulseTimer > reallySlowPulseTimerMax)
			reallySlowPulseTimer -= reallySlowPulseTimerMax;
		reallySlowPulsePercent = reallySlowPulseTimer / reallySlowPulseTimerMax;

		// Advances at twice the time step, so it completes a 0-to-1 cycle every half second.
		fluxuateTimer += GetTimeDelta () * 2f;
		if (fluxuateTimer > 1)
			fluxuateTimer -= 1f;

		theObjectsControllerScript.MyUpdate ();

	}

	public void QuitApplication ()
	{
		Application.Quit ();
	}

	IEnumerator LoadStarterObjects ()
	{
		loadStarted = true;
		// Started by name and left to run on its own, so doneLoading is set a frame later without
		// waiting for the purchase scene to finish loading.
		StartCoroutine ("LoadIAP");
		yield return new WaitForSeconds (0f);

		doneLoading = true;
	}

	IEnumerator LoadIAP ()
	{
		// Skipped once loaded or when the full version is already owned. The purchase scene is
		// added asynchronously, and billing is initialised only after that load has finished.
		if (!iapLoaded && !IAP_IsFullVersionUnlocked()) {
			AsyncOperation async = Application.LoadLevelAdditiveAsync ("Scene_GooglePlay_IAP_AR");
			yield return async;
			GoogleIAB.init ("YOUR_GOOGLE_PLAY_PUBLIC_KEY");
			iapLoaded = true;
		}

		yield return null;
	}

	public void QueryIABProducts ()
	{
		// Asks the store about the single unlock product only.
		string[] skus = new string[] { sIAP_UNLOCK_FULL };
		GoogleIAB.queryInventory (skus);
	}

	public void SetAndroidBillingSupported (bool isSupported)
	{
		canMakePayments = isSupported;
	}

	public bool IAP_IsFullVersionUnlocked ()
	{
		// A missing full_version key reads as 0, so a fresh install starts locked.
		return (PlayerPrefs.GetInt ("full_version") >= 1);
	}

	public void PurchaseIAP (string iap_name)
	{
		// A purchase is requested only when billing is supported and the product isn't owned, but
		// a store message is shown in either case.
		if (canMakePayments && !IAP_IsFullVersionUnlocked()) {

			GoogleIAB.purchaseProduct(iap_name);
		}

		if (canMakePayments)
			AddNotificationWindowMessage ("Opening Store\nPlease Wait...");
		else
			AddNotificationWindowMessage ("Store NOT Initialized");
	}

	public void IAP_PurchaseSuccessful (string productIdentifier)
	{
		// Matches by substring and needs a non-null identifier. The message is chosen before
		// full_version is written, so "Full Version Is Unlocked!" appears only if it was already
		// set. Messages show only when TermsDialog.Accepted is true, but the unlock is saved
		// either way.
		if (productIdentifier.Contains(sIAP_UNLOCK_FULL)) {

			if (TermsDialog.Accepted) {
				if (IAP_IsFullVersionUnlocked ()) {
					AddNotificationWindowMessage ("Full Version Is Unlocked!");
				} else {
					AddNotificationWindowMessage ("Purchase Successful!");
				}
			}

			// Saved right away so the unlock persists even if the app closes abruptly; then the AR
			// effect reset value is updated.
			PlayerPrefs.SetInt ("full_version", 1);
			PlayerPrefs.Save ();
			theObjectsControllerScript.SetAREffectResetVal ();
		}
	}

	void LoadMenu_Delayed (int menuType, float delay)
	{
		StartCoroutine (WaitThenLoadMenu (menuType, delay));
	}

	IEnumerator WaitThenLoadMenu (int menuType, float delay)
	{
		yield return new WaitForSeconds (delay);
		LoadMenu (menuType);
	}

	private void LoadMenu (int menuType)
	{
		// Does nothing until menusLoaded is set. HideAllMenus resets currentMenu to 0, so the new
		// menuType has to be stored after it.
		if (!menusLoaded) {
			return;
		}

		bool loadMenu = true;

		switch (menuType) {

		case 1: //Nothing Specific
			break;

		default:
			break;

		}

		if (loadMenu) {
			HideAllMenus (false);
		}

		currentMenu = menuType;

	}

	public void HideMenu (int menuType, bool fadeScreenIn = true)
	{
		if (!menusLoaded) {
			return;
		}
	}

	IEnumerator InitMenus ()
	{
		yield return new WaitForEndOfFrame ();
	}

	void HideAllMenus (bool instantly = false)
	{
		currentMenu = 0;
	}

	void ResetCurrentMenu ()
	{

	}

	public void AddNotificationWindowMessage (string theText, float timeShown = 3.5f, float textSize = 0.65f)
	{
		if (string.IsNullOrEmpty (theText))
			return;

		// Activates the background, then sets the text and scale and commits them before fading
		// in.
		sliced_notificationWindowBackground.gameObject.SetActive (true);
		text_notificationText.text = theText;
		text_notificationText.scale = new Vector3 (textSize, textSize, 1f);
		text_notificationText.Commit ();
		SetNotificationWindowAlpha (1f);

		// Restarts the hide timer, so the latest message sets the timing: with the default 3.5 s,
		// messages at 0 s and 2 s hide at 5.5 s.
		CancelInvoke ("HideNotificationWindow");
		Invoke ("HideNotificationWindow", timeShown);
	}

	public void HideNotificationWindow ()
	{
		SetNotificationWindowAlpha (0f);
	}

	public void SetNotificationWindowAlpha (float targetAlpha, bool instantly = false)
	{
		// The background reaches at most 63% of the requested alpha while the text gets all of it,
		// so full visibility means 0.63 and 1.
		float tempWindowPct = targetAlpha * 0.63f;
		float tempTextPct = targetAlpha;

		if (instantly) {
			Color tempColor = sliced_notificationWindowBackground.color;
			tempColor.a = tempWindowPct;
			sliced_notificationWindowBackground.color = tempColor;

			tempColor = text_notificationText.color;
			tempColor.a = tempTextPct;
			text_notificationText.color = tempColor;
			text_notificationText.Commit ();
		} else {
			// Started by name so a fade already running can be stopped by name first, which leaves
			// only one fade active.
			StopCoroutine ("FadeNotificationWindow");
			StartCoroutine ("FadeNotificationWindow", targetAlpha);
		}
	}

	IEnumerator FadeNotificationWindow (float targetAlpha)
	{
		float timer = 0;
		float totalTime = 0.35f;
		float pct = 0;
		// Starts from the current alphas, so an interrupted fade continues from where it stopped
		// instead of jumping.
		float startAlpha = sliced_notificationWindowBackground.color.a;
		float startTextAlpha = text_notificationText.color.a;
		Color tempColor = Color.clear;
		float targetWindowAlpha = targetAlpha * 0.63f;
		float targetTextAlpha = targetAlpha;

		while (timer < totalTime) {

			// Uses the HUD's clamped step, which is at least 0.01666, so the 0.35 s fade runs at
			// most about 21 iterations.
			timer += theHudScript.GetTimeDelta ();

			pct = theHudScript.curve_quadEaseInOut.Evaluate (timer / totalTime);

			tempColor = sliced_notificationWindowBackground.color;
			tempColor.a = Mathf.Lerp (startAlpha, targetWindowAlpha, pct);
			sliced_notificationWindowBackground.color = tempColor;

			tempColor = text_notificationText.color;
			tempColor.a = Mathf.Lerp (startTextAlpha, targetTextAlpha, pct);
			text_notificationText.color = tempColor;
			text_notificationText.Commit ();

			yield return new WaitForEndOfFrame ();
		}

		//Finalize Alpha Color To Account For Rounding Errors
		tempColor = sliced_notificationWindowBackground.color;
		tempColor.a = targetWindowAlpha;
		sliced_notificationWindowBackground.color = tempColor;

		tempColor = text_notificationText.color;
		tempColor.a = targetTextAlpha;
		text_notificationText.color = tempColor;
		text_notificationText.Commit ();
	}


	public void StartNewGame (int effectStyleNum)
	{
		currentEffectType = effectStyleNum;
		theObjectsControllerScript.ResetAREffect ();
		HideAllMenus (false);
		PlayerPrefs.Save ();
	}

	IEnumerator ShowChartboost ()
	{
		// Runs only when the full version is unlocked. After a 1 s wait chartboostNum steps to 1,
		// 2 and 3, then wraps to 0, repeating every four calls.
		if (IAP_IsFullVersionUnlocked ()) {
			yield return new WaitForSeconds (1f);

			if (chartboostNum == 0) {
			}

			chartboostNum++;
			if (chartboostNum > 3) {
				chartboostNum = 0;
			}
		}
	}

	protected override void DrawDebug ()
	{
	}
}
