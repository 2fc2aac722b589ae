using UnityEngine;

public class MainSoundScript_AR : SoundScript_AR
{
	public MicMonitor_AR micMonitor;

	// Use this for initialization
	protected override void Start ()
	{
		base.Start ();
		// This runs after base.Start, so this value overrides any value base.Start assigns.
		showDebugData = true;
	}
}
