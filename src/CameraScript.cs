/*
 * A camera behaviour that holds one object reference, camHudObj, set when the scene is built.
 */
using UnityEngine;

public class CameraScript : MonoBehaviour
{
	public GameObject camHudObj;
}
