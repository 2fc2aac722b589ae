/*
 * Reads one command a line from standard input, splits it into words and hands them to Run, which
 * acts on the HUD, presses a key, advances time or starts a coroutine on the tween object, and
 * then prints the line that Run returns. Game time passes only through the wait command: it runs
 * frames of 1/60 s and prints State, a report of the HUD, the live floating texts, the tween
 * object and the hearts. A bad number or a missing word ends only that command. The loop stops at
 * the end of input or once the game has asked to quit.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;

// Starts the game: builds the scene and runs its frames, driven by one command a line on standard input.
PlayerLoop.Reset ();
Scene scene = new Scene ();
// One frame runs before the first command, so every behaviour's Start has run and its lookups are
// in place.
PlayerLoop.Frame (1f / 60f);
HUDScript_AR hud = scene.hud;
TweenObjectScript_AR tween = scene.tween;
int ease = (int)easeTypeEnum.QUAD_EASE_IN_OUT;
string line;
while (!PlayerLoop.QuitCalled && (line = System.Console.ReadLine ()) != null) {
	// Words are split on single spaces, so two spaces in a row leave an empty word that fails to
	// parse. An empty line gives one empty word and so counts as an unknown command.
	string[] w = line.Trim ().Split (' ');
	try {
		System.Console.WriteLine (Run (w));
	} catch (System.Exception e) when (e is System.FormatException || e is System.IndexOutOfRangeException) {
		// A missing word raises IndexOutOfRangeException and an unparsable number raises
		// FormatException. Any other exception is not caught here.
		System.Console.WriteLine ("Wrong command: " + line);
	}
}
if (PlayerLoop.QuitCalled)
	System.Console.WriteLine ("The game quit.");

string Run (string[] w)
{
	// Parses word i with the invariant culture, so "0.5" reads the same whatever the machine's
	// locale.
	float F (int i) => float.Parse (w [i], CultureInfo.InvariantCulture);
	// Joins the words from index from onwards with single spaces, e.g. "message Hello there" gives
	// "Hello there".
	string Text (int from) => string.Join (" ", w.Skip (from));
	Vector3 At () => new Vector3 (F (1), F (2), 0f);
	Color Faded (Color c) => new Color (c.r, c.g, c.b, F (1));
	switch (w [0]) {
	case "wait":
		// For example, "wait 0.5" runs 30 frames of 1/60 s before the state is reported.
		scene.Wait (F (1));
		return State ();
	case "escape":
		// Only the next frame sees the press, so a wait must follow before the game reacts.
		PlayerLoop.PressKey (KeyCode.Escape);
		return "Escape pressed for the next frame";
	case "quit":
		hud.QuitApplication ();
		return "QuitApplication called";
	case "audio":
		hud.gameObject.SendMessage ("ToggleAudio");
		return "Audio button: audio enabled " + hud.IsAudioEnabled ();
	case "mic":
		hud.gameObject.SendMessage ("ToggleMicRecording");
		return "Mic button: micRecordingEnabled " + PlayerPrefs.GetInt ("micRecordingEnabled");
	case "terms":
		scene.termsDialog.gameObject.SendMessage ("Accept");
		return "Terms button: accepted " + TermsDialog.Accepted;
	case "query":
		hud.QueryIABProducts ();
		return "Asked the store for its products";
	case "buy":
		hud.PurchaseIAP ("unlock_full");
		return "Asked to buy unlock_full";
	case "effect":
		hud.StartNewGame (int.Parse (w [1]));
		return "New game with effect " + w [1];
	case "message":
		hud.AddNotificationWindowMessage (Text (1));
		return "Message added";
	case "float":
		// Form: float x y n text. The integer n is the third argument; the tests pass 90 and find
		// the text turned 90 degrees about z.
		hud.AddFloatingText (Text (4), At (), int.Parse (w [3]), 1f);
		return "Floating text added";
	case "gravity":
		// Form: gravity x y delay text. Word 3 is the delay in seconds before the text shows.
		hud.AddGravityText (Text (4), At (), new Color (1f, 1f, 0f), 0.7f, F (3));
		return "Gravity text added";
	case "pickup":
		hud.AddFloatyPickupText (Text (3), At (), new Color (0f, 1f, 0f));
		return "Pickup text added";
	case "move":
		// Form: move x y seconds. The tween heads for (x, y) with no arc.
		tween.StartCoroutine (tween.TweenPosition (At (), Vector3.zero, F (3), 0f, ease, string.Empty));
		break;
	case "arc":
		// Form: arc x y height seconds. The second vector lifts the path to that height on the
		// way.
		tween.StartCoroutine (tween.TweenPosition (At (), new Vector3 (0f, F (3), 0f), F (4), 0f, ease, string.Empty));
		break;
	case "local":
		tween.StartCoroutine (tween.TweenLocalPosition (At (), F (3), 0f, ease, string.Empty));
		break;
	case "turn":
		tween.StartCoroutine (tween.TweenRotation (F (1), F (2), 0f, ease, string.Empty));
		break;
	case "fade":
		// Form: fade alpha seconds. The sprite goes from its current colour to the same colour
		// with the new alpha.
		tween.StartCoroutine (tween.TweenColor (tween.myTweenSprite.color, Faded (tween.myTweenSprite.color), F (2), 0f, ease, string.Empty));
		break;
	case "grow":
		// Form: grow size seconds. The scale is uniform, e.g. "grow 2 0.5" reaches (2, 2, 2) over
		// half a second.
		tween.StartCoroutine (tween.TweenScale (Vector3.one * F (1), F (2), 0f, ease, string.Empty));
		break;
	case "textfade":
		tween.StartCoroutine (tween.TweenTextColor (tween.myTweenText.color, Faded (tween.myTweenText.color), F (2), 0f, ease, string.Empty));
		break;
	case "textgrow":
		tween.StartCoroutine (tween.TweenTextScale (tween.myTweenText.scale, Vector3.one * F (1), F (2), 0f, ease, string.Empty));
		break;
	case "pulse":
		Vector3 scale = tween.myTweenSprite.scale;
		// Pulses between the current scale and 1.2 times it, white to yellow, until the stop
		// command ends it.
		tween.StartCoroutine (tween.TweenPulseScaleUntilDeactivated (scale, scale * 1.2f, Color.white, new Color (1f, 1f, 0f)));
		break;
	case "spin":
		tween.StartCoroutine (tween.TweenRotationUntilDeactivated (F (1)));
		break;
	case "stop":
		tween.gameObject.SendMessage ("StopTweens");
		break;
	default:
		return "Unknown command: " + string.Join (" ", w);
	}
	// Each tween case starts its coroutine at once and echoes the command; the object only moves
	// as later frames run.
	return "Tween object: " + string.Join (" ", w);
}

string State ()
{
	string Alpha (Color c) => c.a.ToString ("0.00");
	// The pulse is shown as a percentage, so 0.25 prints as 25%.
	string state = $"t={Time.realtimeSinceStartup:0.00}s fps={hud.GetFPS ()} pulse={hud.GetPulsePercent () * 100f:0}% audio={hud.IsAudioEnabled ()} mic={hud.IsMicRecordingEnabled ()} fullVersion={hud.IAP_IsFullVersionUnlocked ()} cats={scene.cats.activeSelf} blocks={scene.blocks.activeSelf}";
	state += $"\n  notification \"{scene.notificationText.text}\" window alpha {Alpha (scene.notificationWindow.color)} text alpha {Alpha (scene.notificationText.color)}";
	// Only slots whose lifetime is still above zero are listed.
	foreach (FloatingTextInfo info in scene.FloatingTexts.Where (info => info.lifetime > 0f))
		state += $"\n  floating \"{info.textMesh.text}\" at {info.textMesh.transform.position} alpha {Alpha (info.textMesh.color)}";
	Quaternion r = tween.transform.rotation;
	tk2dSprite sprite = tween.myTweenSprite;
	// For a turn about z alone the rotation is (0, 0, sin a/2, cos a/2), so the angle is
	// 2·atan2(z, w) in degrees; z = w = 0.7071 gives atan2 = π/4 and so 90.0.
	state += $"\n  tween at {tween.transform.position} z angle {System.Math.Atan2 (r.z, r.w) * 360 / System.Math.PI:0.0} scale {sprite.scale} sprite alpha {Alpha (sprite.color)} renderer {(sprite.renderer.enabled ? "on" : "off")} text alpha {Alpha (tween.myTweenText.color)} text scale {tween.myTweenText.scale} running {tween.IsAnyTweenRunning ()}";
	return state + $"\n  hearts scale {scene.heartEyes.heartObjA.transform.localScale}";
}
