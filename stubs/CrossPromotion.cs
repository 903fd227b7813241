// Stand-in of the cross-promotion campaigns: they come from Resources/Data/CrossPromotions.
using System;
using System.Collections.Generic;
using Core.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Evrario
{
	public static class CrossPromotionLocations
	{
		public const string AMBIENT = "ambient";
		public const string FEATURE = "feature";
		public const string INTERSTITIAL = "interstitial";
	}

	public class CrossPromotion
	{
		public string location;
		public string title;

		/// <summary>
		/// An object that the promotion shows or hides while it is up.
		/// </summary>
		public class VisualDependency
		{
			public readonly bool visible;
			public readonly GameObject target;

			public VisualDependency(bool visible, GameObject target)
			{
				this.visible = visible;
				this.target = target;
			}
		}
	}

	public class CrossPromotionManager : MonoSingleton<CrossPromotionManager>
	{
		private CrossPromotion[] m_campaigns;

		private class CampaignData
		{
			public CrossPromotion[] campaigns;
		}

		protected override void Init()
		{
			m_campaigns = JsonUtility.FromJson<CampaignData>(Resources.Load<TextAsset>("Data/CrossPromotions").text).campaigns;
		}

		public CrossPromotion GetCampaign(string location)
		{
			return Array.Find(m_campaigns, c => c.location == location);
		}

		public bool CanShowCrossPromotionAtLocation(string location)
		{
			return GetCampaign(location) != null;
		}
	}

	public class CrossPromotionAmbient : MonoBehaviour
	{
		[SerializeField] private Text m_title;

		public void Init(string location, string analyticsLocation, List<CrossPromotion.VisualDependency> dependencies = null)
		{
			m_title.text = CrossPromotionManager.Instance.GetCampaign(location).title;
			dependencies?.ForEach(d => d.target.SetActive(d.visible));
		}
	}
}

namespace UI.Popups
{
	public class CrossPromotionInterstitialPopup : PopupBase
	{
		private static bool s_shown;

		public static void TryShowBootPromotionInterstitial()
		{
			if (!s_shown && Evrario.CrossPromotionManager.Instance.CanShowCrossPromotionAtLocation(Evrario.CrossPromotionLocations.INTERSTITIAL))
			{
				s_shown = true;
				ShowPopup<CrossPromotionInterstitialPopup>("Prefabs/Popups/CrossPromotionInterstitial");
			}
		}
	}
}
