/*
 * Contract for receiving a named message with float parameters from a sender object.
 */
using UnityEngine;

public interface IReceiver
{
	void OnReceiveMessage(GameObject sender, string message, float[] param);
}
