// Stand-in for the Tapjoy SDK (offer wall): the device is offline, so Connect fails, no placement has content and
// the currency calls answer with a failure.
using System;
using UnityEngine;

namespace TapjoyUnity
{
	public static class Tapjoy
	{
		public static event Action OnConnectSuccess = delegate { };
		public static event Action OnConnectFailure = delegate { };
		public static event Action<string, int> OnAwardCurrencyResponse = delegate { };
		public static event Action<string> OnAwardCurrencyResponseFailure = delegate { };
		public static event Action<string, int> OnSpendCurrencyResponse = delegate { };
		public static event Action<string> OnSpendCurrencyResponseFailure = delegate { };
		public static event Action<string, int> OnGetCurrencyBalanceResponse = delegate { };
		public static event Action<string> OnGetCurrencyBalanceResponseFailure = delegate { };
		public static event Action<string, int> OnEarnedCurrency = delegate { };
		public static event Action OnVideoStart = delegate { };
		public static event Action<string> OnVideoError = delegate { };
		public static event Action OnVideoComplete = delegate { };

		/// <summary>
		/// Debug logging is ignored in this stub; Tapjoy turns its own log output on or off with
		/// this call.
		/// </summary>
		public static void SetDebugEnabled(bool enable) { }

		public static void Connect(string sdkKey) { OnConnectFailure(); }

		public static void GetCurrencyBalance() { OnGetCurrencyBalanceResponseFailure("offline"); }

		public static void SpendCurrency(int amount) { OnSpendCurrencyResponseFailure("offline"); }
	}

	public class TJActionRequest
	{
		public void Completed() { }
	}

	public class TJPlacement
	{
		public static event Action<TJPlacement> OnRequestSuccess = delegate { };
		public static event Action<TJPlacement, string> OnRequestFailure = delegate { };
		public static event Action<TJPlacement> OnContentReady = delegate { };
		public static event Action<TJPlacement> OnContentShow = delegate { };
		public static event Action<TJPlacement> OnContentDismiss = delegate { };
		public static event Action<TJPlacement, TJActionRequest, string> OnPurchaseRequest = delegate { };
		public static event Action<TJPlacement, TJActionRequest, string, int> OnRewardRequest = delegate { };

		readonly string m_name;

		TJPlacement(string name) { m_name = name; }

		public static TJPlacement CreatePlacement(string placementName) { return new TJPlacement(placementName); }

		public string GetName() { return m_name; }

		public void RequestContent() { OnRequestFailure(this, "offline"); }

		public bool IsContentAvailable() { return false; }

		/// <summary>
		/// Does nothing in this stub and never raises OnContentShow or OnContentDismiss, unlike
		/// Tapjoy, which presents a ready placement's content.
		/// </summary>
		public void ShowContent() { }
	}
}

namespace TapjoyUnity.Internal
{
	/// <summary>The SDK's scene component (the TapjoyUnity prefab): it does nothing here.</summary>
	public class TapjoyComponent : MonoBehaviour { }
}
