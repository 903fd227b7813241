// Stand-in of the app store: every purchase answers unpaid. Only a test's own call marks a product owned.
using System;
using System.Collections.Generic;
using Core.Utils;
using UnityEngine;

namespace Evrario.Market
{
	public class Product
	{
		public string id;
	}

	public class ProductManager : MonoSingleton<ProductManager>
	{
		public enum PurchaseResult
		{
			SUCCESS,
			FAILED
		}

		private const string PRODUCT_NO_ADS = "no_ads";

		private readonly HashSet<string> m_owned = new HashSet<string>();

		public bool HasPurchased(string productID)
		{
			return m_owned.Contains(productID);
		}

		public bool HasPurchasedNoAds()
		{
			return HasPurchased(PRODUCT_NO_ADS);
		}

		public void Buy(string productID, Action<Product, PurchaseResult> callback)
		{
			Debug.Log("app store: " + productID + " not paid");
			callback(new Product { id = productID }, PurchaseResult.FAILED);
		}

		public void BuyNoAds(Action<Product, PurchaseResult> callback)
		{
			Buy(PRODUCT_NO_ADS, callback);
		}

		public void SetOwnedForTest(string productID)
		{
			m_owned.Add(productID);
		}
	}
}
