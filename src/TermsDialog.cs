using UnityEngine;

public class TermsDialog : MonoBehaviour
{
	public static bool Accepted;

	// Sent by the dialog's accept button
	private void Accept ()
	{
		Accepted = true;
		gameObject.SetActive (false);
	}
}
