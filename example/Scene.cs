/*
 * Builds every object that the HUD, its helpers and the tween commands use, and fills their public
 * fields before the first frame. Each GameObject joins the player loop's list as it is made. The
 * HUD is created inactive and is woken only once its prefab, notification widgets and easing
 * curves are set. Curves come from formulas sampled at eleven points. Wait advances time in frames
 * of 1/60 s, and FloatingTexts exposes the HUD's private slot array for reports and tests.
 */
using System.Reflection;
using UnityEngine;

/// <summary>
/// Stands in for the Unity scene (scenes are not part of this project): builds the HUD's objects with the
/// game's own classes and sets their fields as the editor would.
/// </summary>
public class Scene
{
	public HUDScript_AR hud;
	public CameraScript cameraScript;
	public tk2dSlicedSprite notificationWindow;
	public tk2dTextMesh notificationText;
	public ObjectsControllerScript objectsController;
	public GameObject cats;
	public GameObject blocks;
	public HeartEyes heartEyes;
	public TermsDialog termsDialog;
	public TweenObjectScript_AR tween;

	public Scene ()
	{
		// This is a 4:3 screen, which the tests expect Is3x4Ratio to report as true.
		Screen.width = 1024;
		Screen.height = 768;

		cameraScript = new GameObject ("Camera").AddComponent<CameraScript> ();
		cameraScript.transform.position = new Vector3 (0f, 0f, -10f);
		cameraScript.camHudObj = new GameObject ("CamHud");
		cameraScript.camHudObj.transform.position = new Vector3 (0f, 0f, -5f);

		GameObject textMeshPrefab = new GameObject ("FloatingTextPrefab");
		textMeshPrefab.AddComponent<tk2dTextMesh> ();
		// The prefab's tween points at the prefab's own text mesh. Instantiate remaps that
		// reference, so each clone's tween drives the clone's text.
		textMeshPrefab.AddComponent<TweenObjectScript_AR> ().myTweenText = textMeshPrefab.GetComponent<tk2dTextMesh> ();

		notificationWindow = new GameObject ("NotificationWindow").AddComponent<tk2dSlicedSprite> ();
		notificationText = new GameObject ("NotificationText").AddComponent<tk2dTextMesh> ();

		GameObject hudObj = new GameObject ("HUD");
		// AddComponent wakes a behaviour at once on an active object. The HUD therefore stays
		// inactive until the fields below are set, and SetActive(true) then runs its Awake with
		// them in place.
		hudObj.SetActive (false);
		hud = hudObj.AddComponent<HUDScript_AR> ();
		hud.textMeshPrefab = textMeshPrefab;
		hud.sliced_notificationWindowBackground = notificationWindow;
		hud.text_notificationText = notificationText;
		hud.curve_linear = Curve (t => t);
		hud.curve_quadEaseIn = Curve (t => t * t);
		hud.curve_quadEaseOut = Curve (t => t * (2f - t));
		// Quadratic ease in and out: t = 0.25 gives 2·0.0625 = 0.125, and t = 0.75 gives 0.875.
		hud.curve_quadEaseInOut = Curve (t => t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t));
		hud.animationCurve_zero_one_zero = Curve (t => 4f * t * (1f - t));
		hudObj.SetActive (true);

		objectsController = new GameObject ("ObjectsController").AddComponent<ObjectsControllerScript> ();
		cats = new GameObject ("Cats");
		blocks = new GameObject ("Blocks");
		// The array is indexed by effect type: slot 0 is empty, cats is 1 and blocks is 2.
		// ResetAREffect skips the empty slot.
		objectsController.effectObjs = new GameObject[] { null, cats, blocks };

		new GameObject ("MainSound").AddComponent<MainSoundScript_AR> ();

		heartEyes = new GameObject ("HeartEyes").AddComponent<HeartEyes> ();
		heartEyes.heartObjA = new GameObject ("HeartA");
		heartEyes.heartObjB = new GameObject ("HeartB");
		heartEyes.curve_heartBounce = Curve (t => 1f + t * (1f - t));

		termsDialog = new GameObject ("TermsDialog").AddComponent<TermsDialog> ();

		GameObject tweenObj = new GameObject ("TweenObject");
		tween = tweenObj.AddComponent<TweenObjectScript_AR> ();
		tween.myTweenSprite = tweenObj.AddComponent<tk2dSprite> ();
		tween.myTweenText = tweenObj.AddComponent<tk2dTextMesh> ();
	}

	// The formula sampled into eleven keys
	static AnimationCurve Curve (System.Func<float, float> formula)
	{
		Keyframe[] keys = new Keyframe[11];
		for (int i = 0; i < keys.Length; i++)
			keys [i] = new Keyframe (i / 10f, formula (i / 10f));
		return new AnimationCurve (keys);
	}

	// Runs frames of 1/60 s on the player loop until the time has passed or the game quits
	public void Wait (float seconds)
	{
		// The frame count is seconds times 60, rounded: 0.25 s runs 15 frames, 1/60 s runs one,
		// and zero or less runs none.
		for (int i = 0; i < System.Math.Round (seconds * 60f) && !PlayerLoop.QuitCalled; i++)
			PlayerLoop.Frame (1f / 60f);
	}

	/// <summary>
	/// GetValue hands back the HUD's array itself, so a kept reference sees later changes to its
	/// slots for as long as the HUD keeps that array.
	/// </summary>
	public FloatingTextInfo[] FloatingTexts => (FloatingTextInfo[])typeof (HUDParentScript).GetField ("floatingTextInfos", BindingFlags.Instance | BindingFlags.NonPublic).GetValue (hud);
}
