// Stand-in for the Google Play billing plug-in: there is no store here, so each call logs one line,
// nothing is ever bought and no purchase result comes back.
using UnityEngine;

public static class GoogleIAB
{
	public static void init (string publicKey) => Debug.Log ("GoogleIAB: no store here");

	public static void queryInventory (string[] skus) => Debug.Log ("GoogleIAB: no products to query for " + string.Join (", ", skus));

	public static void purchaseProduct (string sku) => Debug.Log ("GoogleIAB: " + sku + " can't be bought here");
}
