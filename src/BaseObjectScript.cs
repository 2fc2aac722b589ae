/*
 * Base for game behaviours: on Start, each one looks up the first active HUD, camera and objects
 * controller and keeps them for its subclasses.
 */
using UnityEngine;

public class BaseObjectScript : MonoBehaviour
{
	internal HUDScript_AR theHudScript;
	internal CameraScript theCameraScript;
	internal ObjectsControllerScript theObjectsControllerScript;

	protected virtual void Start ()
	{
		theHudScript = (HUDScript_AR)FindObjectOfType (typeof (HUDScript_AR));
		theCameraScript = (CameraScript)FindObjectOfType (typeof (CameraScript));
		theObjectsControllerScript = (ObjectsControllerScript)FindObjectOfType (typeof (ObjectsControllerScript));
	}
}
