// Stand-in of the special-offer campaigns: none runs, and each ask says so.
using Core.Utils;
using UnityEngine;

public class SpecialOfferManager : MonoSingleton<SpecialOfferManager>
{
	public void TryShowSpecialOfferAtLocation(string location, bool levelLost)
	{
		Debug.Log("special offer: none at " + location);
	}
}
