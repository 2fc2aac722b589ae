/*
 * Each test drives the HUD or the tween object through the stub player loop and checks the values
 * it leaves behind. xUnit builds a new HUDTests for every test, so the constructor gives each test
 * a cleared player loop, cleared preferences and a fresh scene; a test that needs a second scene
 * calls NewScene again. Parallel runs are turned off because the player loop, the preferences,
 * Screen and TermsDialog.Accepted are static and shared. Most tests run one frame first so that
 * every Start has run.
 */
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

// One test a job of the HUD, each in a new scene on a cleared player
public class HUDTests
{
	const float frame = 1f / 60f;
	Scene scene;
	HUDScript_AR hud;
	TweenObjectScript_AR tween;

	public HUDTests ()
	{
		NewScene ();
	}

	void NewScene ()
	{
		PlayerLoop.Reset ();
		// Accepted is static and PlayerLoop.Reset leaves it alone, so each scene clears it here
		// and starts with the terms not accepted.
		TermsDialog.Accepted = false;
		scene = new Scene ();
		hud = scene.hud;
		tween = scene.tween;
	}

	[Fact]
	public void HudStartSetsThe3x4FlagFromTheScreenAndHidesTheNotificationWindow ()
	{
		scene.Wait (frame);
		Assert.True (hud.Is3x4Ratio ());
		Assert.Equal (0f, scene.notificationWindow.color.a);
		Assert.Equal (0f, scene.notificationText.color.a);
		// After Start, the HUD holds 16 floating-text slots, each with a text mesh.
		Assert.Equal (16, scene.FloatingTexts.Count (info => info.textMesh));

		NewScene ();
		// These are set after NewScene has set 1024×768 and before the first frame, so the HUD's
		// Start sees a 16:9 screen.
		Screen.width = 1280;
		Screen.height = 720;
		scene.Wait (frame);
		Assert.False (hud.Is3x4Ratio ());
	}

	[Fact]
	public void FrameUpdateRunsThePulseAndTheObjectsController ()
	{
		scene.Wait (0.25f);
		// 0.25 s is 15 frames; one second later, the pulse reads 0.25 again.
		Assert.Equal (0.25f, hud.GetPulsePercent (), 3);
		scene.Wait (1f);
		Assert.Equal (0.25f, hud.GetPulsePercent (), 3);
		Assert.InRange (hud.GetFPS (), 60, 61);

		// The next frame's update consumes the flag and switches cats (index 1) on and blocks
		// (index 2) off, so a fresh HUD's current effect type is 1.
		scene.objectsController.SetAREffectResetVal ();
		scene.Wait (frame);
		Assert.True (scene.cats.activeSelf);
		Assert.False (scene.blocks.activeSelf);
	}

	[Fact]
	public void EscapeAndQuitApplicationQuit ()
	{
		scene.Wait (frame);
		Assert.False (PlayerLoop.QuitCalled);
		// Only the frame that follows the press sees it.
		PlayerLoop.PressKey (KeyCode.Escape);
		scene.Wait (frame);
		Assert.True (PlayerLoop.QuitCalled);

		NewScene ();
		hud.QuitApplication ();
		Assert.True (PlayerLoop.QuitCalled);
	}

	[Fact]
	public void FloatingTextIsPlacedFadesAndIsEmptiedInItsSlotsInTurn ()
	{
		scene.Wait (frame);
		hud.AddFloatingText ("Hi", new Vector3 (1f, 2f, 0f), 90, 1f);
		// The first text goes into slot 1, not slot 0.
		tk2dTextMesh text = scene.FloatingTexts [1].textMesh;
		Assert.Equal ("Hi", text.text);
		// A 90° turn about z gives z = sin 45° and w = cos 45°, both about 0.7071.
		Assert.Equal (0.7071f, text.transform.rotation.z, 4);
		Assert.Equal (0.7071f, text.transform.rotation.w, 4);
		Assert.Equal ((1f, 2f, -2.6f), (text.transform.position.x, text.transform.position.y, text.transform.position.z));
		scene.Wait (frame);
		Assert.Equal (0.95f, text.color.a);
		scene.Wait (1f);
		Assert.InRange (text.color.a, 0.6f, 0.7f);
		scene.Wait (0.5f);
		// 91 frames, about 1.52 s after the text was added, takes it past the 1.5 s that Init
		// gives lifetimeMax; by then the text is emptied and its object is off.
		Assert.Equal (string.Empty, text.text);
		Assert.False (text.gameObject.activeSelf);

		// Slots are used in turn: texts 2 to 15 fill slots 2 to 15, text 16 goes to slot 0, and
		// text 17 wraps back to slot 1.
		for (int i = 2; i <= 17; i++)
			hud.AddFloatingText ("Text " + i, Vector3.zero, 0, 1f);
		Assert.Equal ("Text 17", text.text);
	}

	[Fact]
	public void GravityTextRisesFallsToTheLimitAndIsThrownAwayFromTheEdges ()
	{
		scene.Wait (frame);
		hud.AddGravityText ("Up", Vector3.zero, Color.white, 0.7f, new Vector2 (1f, 1f));
		FloatingTextInfo[] infos = scene.FloatingTexts;
		scene.Wait (0.3f);
		float top = infos [1].textMesh.transform.position.y;
		Assert.True (top > 0f);
		// Within 0.3 s the text has risen, and its sideways speed has dropped from 1 to below 0.9.
		Assert.True (infos [1].moveSpeed.x < 0.9f);
		scene.Wait (1f);
		Assert.True (infos [1].textMesh.transform.position.y < top);

		hud.AddGravityText ("Down", Vector3.zero, Color.white, 0.7f, new Vector2 (0f, -2.9f));
		scene.Wait (0.2f);
		// A start of -2.9 has passed -3 within 0.2 s and is held at that limit.
		Assert.Equal (-3f, infos [2].moveSpeed.y);

		for (int i = 0; i < 16; i++) {
			hud.AddGravityText ("Edge", new Vector3 (-2f, 3f, 0f), Color.white);
			// With slots 0 to 2 already used, the 16 texts land in slots 3 to 15 and then 0 to 2;
			// near the top-left edge, every speed stays in the asserted box.
			Vector2 speed = infos [(3 + i) % 16].moveSpeed;
			Assert.InRange (speed.x, -0.2f, 1.5f);
			Assert.InRange (speed.y, 0.2f, 1f);
		}
	}

	[Fact]
	public void DelayedGravityTextShowsOnlyAfterItsDelay ()
	{
		scene.Wait (frame);
		hud.AddGravityText ("Later", Vector3.zero, Color.white, 0.7f, 0.5f);
		scene.Wait (0.4f);
		// With a 0.5 s delay, the text is still absent after 0.4 s and present once 0.6 s have
		// passed.
		Assert.DoesNotContain (scene.FloatingTexts, info => info.textMesh.text == "Later");
		scene.Wait (0.2f);
		Assert.Contains (scene.FloatingTexts, info => info.textMesh.text == "Later");
	}

	[Fact]
	public void PickupTextRisesByItsDeltaOverTwoSeconds ()
	{
		scene.Wait (frame);
		hud.AddFloatyPickupText ("+1", new Vector3 (1f, 1f, 0f), Color.white);
		Transform text = scene.FloatingTexts [1].tween_textObj.transform;
		scene.Wait (1f);
		Assert.InRange (text.position.y, 1.1f, 2.25f);
		scene.Wait (1.1f);
		// Starting from y = 1, the text ends 1.25 higher at 2.25, and it is already past 1.1 after
		// the first second.
		Assert.Equal (2.25f, text.position.y, 4);
	}

	[Fact]
	public void NotificationWindowFadesInAndHidesAfterItsTime ()
	{
		scene.Wait (frame);
		hud.AddNotificationWindowMessage ("Hello");
		scene.Wait (0.5f);
		Assert.Equal ("Hello", scene.notificationText.text);
		Assert.Equal (1f, scene.notificationText.color.a);
		// Within 0.5 s the text is fully shown and the window is at alpha 0.63; after 4 s in all,
		// both are hidden.
		Assert.Equal (0.63f, scene.notificationWindow.color.a);
		scene.Wait (3.5f);
		Assert.Equal (0f, scene.notificationText.color.a);
		Assert.Equal (0f, scene.notificationWindow.color.a);

		hud.AddNotificationWindowMessage (string.Empty);
		scene.Wait (0.5f);
		// An empty message keeps the old text and leaves the window hidden.
		Assert.Equal ("Hello", scene.notificationText.text);
		Assert.Equal (0f, scene.notificationWindow.color.a);
	}

	[Fact]
	public void AudioAndMicButtonsFlipTheirSettings ()
	{
		// No frame is run: the button works before Start, and audio starts switched off.
		hud.gameObject.SendMessage ("ToggleAudio");
		Assert.True (hud.IsAudioEnabled ());
		hud.gameObject.SendMessage ("ToggleAudio");
		Assert.False (hud.IsAudioEnabled ());

		hud.gameObject.SendMessage ("ToggleMicRecording");
		Assert.Equal (1, PlayerPrefs.GetInt ("micRecordingEnabled"));
		// The stored preference becomes 1 while IsMicRecordingEnabled still reports false.
		Assert.False (hud.IsMicRecordingEnabled ());
	}

	[Fact]
	public void PurchaseUnlocksOnlyOnASuccessfulFullVersionPurchase ()
	{
		scene.Wait (frame);
		hud.PurchaseIAP ("unlock_full");
		// Until billing is marked as supported, a purchase only shows the not-initialized message.
		Assert.Equal ("Store NOT Initialized", scene.notificationText.text);
		hud.SetAndroidBillingSupported (true);
		hud.PurchaseIAP ("unlock_full");
		Assert.Equal ("Opening Store\nPlease Wait...", scene.notificationText.text);
		hud.IAP_PurchaseSuccessful ("another_product");
		Assert.False (hud.IAP_IsFullVersionUnlocked ());

		hud.IAP_PurchaseSuccessful ("unlock_full");
		Assert.True (hud.IAP_IsFullVersionUnlocked ());
		Assert.Equal ("Opening Store\nPlease Wait...", scene.notificationText.text);
		// The unlock switches blocks on at once, and the next frame switches them off again.
		Assert.True (scene.blocks.activeSelf);
		scene.Wait (frame);
		Assert.False (scene.blocks.activeSelf);

		NewScene ();
		scene.Wait (frame);
		scene.termsDialog.gameObject.SendMessage ("Accept");
		// With the terms accepted, the first unlock shows success and a repeat reports that the
		// full version is already unlocked.
		hud.IAP_PurchaseSuccessful ("unlock_full");
		Assert.Equal ("Purchase Successful!", scene.notificationText.text);
		hud.IAP_PurchaseSuccessful ("unlock_full");
		Assert.Equal ("Full Version Is Unlocked!", scene.notificationText.text);
	}

	[Fact]
	public void TermsAcceptRecordsAndCloses ()
	{
		scene.termsDialog.gameObject.SendMessage ("Accept");
		Assert.True (TermsDialog.Accepted);
		Assert.False (scene.termsDialog.gameObject.activeSelf);
	}

	[Fact]
	public void NewGameActivatesOnlyItsEffect ()
	{
		scene.Wait (frame);
		hud.StartNewGame ((int)effectTypeEnum.BLOCKS);
		Assert.True (scene.blocks.activeSelf);
		Assert.False (scene.cats.activeSelf);
	}

	[Fact]
	public void TweenPositionArcsEndsOnItsTargetAndCallsItsCompleteFunction ()
	{
		scene.Wait (frame);
		tween.StartCoroutine (tween.TweenRotationUntilDeactivated (90f));
		tween.StartCoroutine (tween.TweenPosition (new Vector3 (2f, 0f, 0f), new Vector3 (0f, 1f, 0f), 1f, 0f, (int)easeTypeEnum.LINEAR, "StopTweens"));
		// The start frame plus 29 more reaches half of the one-second linear tween: x is halfway
		// to 2 and y is at the arc's height of 1.
		scene.Wait (29 * frame);
		Assert.Equal (1f, tween.transform.position.x, 3);
		Assert.Equal (1f, tween.transform.position.y, 3);
		Assert.True (tween.IsAnyTweenRunning ());
		scene.Wait (0.6f);
		// At the end, the object sits on (2, 0), and its complete function, StopTweens, has also
		// ended the endless spin.
		Assert.Equal ((2f, 0f), (tween.transform.position.x, tween.transform.position.y));
		Assert.False (tween.IsAnyTweenRunning ());
	}

	[Fact]
	public void TweensStoppedInTheirDelaySnapToTheEnd ()
	{
		scene.Wait (frame);
		tween.StartCoroutine (tween.TweenPosition (new Vector3 (3f, 0f, 0f), Vector3.zero, 1f, 1f, 0, string.Empty));
		scene.Wait (0.1f);
		tween.gameObject.SendMessage ("StopTweens");
		scene.Wait (frame);
		// Stopped 0.1 s into its 1 s delay, the move still jumps to its target x = 3.
		Assert.Equal (3f, tween.transform.position.x);
	}

	[Fact]
	public void ColourAndScaleTweensEndOnTheirValues ()
	{
		scene.Wait (frame);
		tween.StartCoroutine (tween.TweenColor (Color.white, Color.clear, 0.2f, 0f, 0, string.Empty));
		tween.StartCoroutine (tween.TweenScale (new Vector3 (2f, 2f, 2f), 0.2f, 0f, 0, string.Empty));
		tween.StartCoroutine (tween.TweenTextScale (Vector3.one, new Vector3 (3f, 3f, 3f), 0.2f, 0f, 0, string.Empty));
		scene.Wait (0.3f);
		// The fade to clear ends with the sprite's renderer switched off, and both scales end on
		// their targets.
		Assert.False (tween.myTweenSprite.renderer.enabled);
		Assert.Equal (2f, tween.myTweenSprite.scale.x);
		Assert.Equal (3f, tween.myTweenText.scale.x);
	}

	[Fact]
	public void PulseTweenRunsUntilStopped ()
	{
		scene.Wait (frame);
		tween.StartCoroutine (tween.TweenPulseScaleUntilDeactivated (Vector3.one, new Vector3 (1.2f, 1.2f, 1.2f), Color.white, new Color (1f, 1f, 0f)));
		scene.Wait (2f);
		// The pulse has no end of its own, so it is still running after 2 s and stops only on
		// StopTweens.
		Assert.True (tween.IsAnyTweenRunning ());
		tween.gameObject.SendMessage ("StopTweens");
		scene.Wait (frame);
		Assert.False (tween.IsAnyTweenRunning ());
	}

	[Fact]
	public void UnknownEaseTypeEasesInAndOut ()
	{
		scene.Wait (frame);
		tween.StartCoroutine (tween.TweenLocalPosition (new Vector3 (1f, 0f, 0f), 1f, 0f, 99, string.Empty));
		scene.Wait (14 * frame);
		// Ease type 99 matches no known type and behaves as quad ease in-out: 14 frames later the
		// tween reads 0.25 of its second, so x = 2·0.25² = 0.125.
		Assert.Equal (hud.curve_quadEaseInOut.Evaluate (0.25f), tween.transform.localPosition.x, 3);
	}

	[Fact]
	public void HeartEyesBounceWithThePulse ()
	{
		scene.Wait (0.3f);
		float scale = scene.heartEyes.curve_heartBounce.Evaluate (hud.GetPulsePercent ());
		Assert.Equal (scale, scene.heartEyes.heartObjA.transform.localScale.x);
		Assert.Equal (scale, scene.heartEyes.heartObjB.transform.localScale.y);
		// Both hearts follow the bounce curve at the current pulse value. That curve equals 1 only
		// at its ends, so at 0.3 s the pulse lies between them.
		Assert.NotEqual (1f, scale);
	}
}
