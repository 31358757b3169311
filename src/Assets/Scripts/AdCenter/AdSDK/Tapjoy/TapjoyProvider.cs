/*
 * Drives a Tapjoy offer wall for AdManager through a lazily created singleton. Init loads the
 * Tapjoy prefab if needed, reads the placement name and SDK key from AdManager's TapjoyAdSDKInfo,
 * subscribes the SDK handlers and connects. After HandleConnectSuccess sets isTapjoyConnected,
 * LoadWall requests content, and the request and content-ready handlers set the static
 * isContentReadyForPlacement flag and raise OnWallLoadComplete. ShowWall shows the stored
 * placement; its dismissal fetches the currency balance, which is reported through OnWallFinished,
 * while SpendCurrency's outcome comes back through OnWallRewardDelivered.
 */
using UnityEngine;
using TapjoyUnity;
using TapjoyUnity.Internal;

namespace PELTARO
{
	public class TapjoyProvider : AdProvider, IAdProviderWall
	{
		#region Singleton implementation
		static TapjoyProvider mInst = null;
		public static TapjoyProvider Inst
		{
			get
			{
				if (mInst == null)
				{
					mInst = new TapjoyProvider();
				}
				return mInst;
			}
		}
		#endregion

		private bool mInited = false;

		/// <summary>
		/// Set by RequestForContent and used by ShowWall, so LoadWall must have run after a
		/// successful connection before a wall is shown.
		/// </summary>
		public TJPlacement placement;
		private string placementName;
		public bool isTapjoyConnected;
		/// <summary>
		/// Static while the rest of the state is per instance; IsWallReady returns it, and the
		/// request, content-ready and dismiss handlers all rewrite it.
		/// </summary>
		public static bool isContentReadyForPlacement;
		/// <summary>
		/// Last currency name from a successful balance response, so a later balance failure can
		/// still report a name; it stays empty until the first success.
		/// </summary>
		private string virtualCurrency = string.Empty;
		
		#region Tapjoy event call back
		/// <summary>
		/// Initialized with empty delegates so raising them with no subscribers doesn't throw a
		/// NullReferenceException.
		/// </summary>
		public event System.Action<bool, string, int> OnWallFinished = delegate {};
		public event System.Action<bool, M_WallProvider, string> OnWallLoadComplete = delegate {};
		public event System.Action<bool> OnWallRewardDelivered = delegate {};
		#endregion
		
		public override void Init ()
		{
			if (mInited)
				return;

			// Reuses a TapjoyComponent already in the scene; otherwise the TapjoyUnity prefab from
			// Resources is instantiated and kept across scene loads.
			TapjoyComponent tapjoycom = GameObject.FindObjectOfType<TapjoyComponent>();
			if (tapjoycom == null)
			{
				GameObject go = UnityEngine.Resources.Load<GameObject>("TapjoyUnity");
				GameObject clone = GameObject.Instantiate(go) as GameObject;
				clone.name = "TapjoyUnity";

				GameObject.DontDestroyOnLoad(clone);
			}
			
			// placementName has to be read here, before any request, because RequestForContent and
			// the name checks in the placement handlers compare against it.
			TapjoyAdSDKInfo tapjoySDKInfo = AdManager.instance.GetSDKInfo(AdSDKEnum.TapjoyAdSDKInfo) as TapjoyAdSDKInfo;

			placementName = tapjoySDKInfo.Placement_Name;
			//register handler
			//tapjoy_connect_success
			Tapjoy.OnConnectSuccess += HandleConnectSuccess;
			//tapjoy_connect_fail
			Tapjoy.OnConnectFailure += HandleConnectFailure;
			//tapjoy_placement_request_sucessfful
			TJPlacement.OnRequestSuccess += HandlePlacementRequestSuccess;
			//tap_placement_request_failed
			TJPlacement.OnRequestFailure += HandlePlacementRequestFailure;
			//tap_plascement_content_ready
			TJPlacement.OnContentReady += HandlePlacementContentReady;
			TJPlacement.OnContentShow += HandlePlacementContentShow;
			TJPlacement.OnContentDismiss += HandlePlacementContentDismiss;
			
			TJPlacement.OnPurchaseRequest  += HandleOnPurchaseRequest;
			TJPlacement.OnRewardRequest += HandleOnRewardRequest;

			Tapjoy.OnAwardCurrencyResponse += HandleAwardCurrencyResponse;
			Tapjoy.OnAwardCurrencyResponseFailure += HandleAwardCurrencyResponseFailure;
			
			Tapjoy.OnSpendCurrencyResponse += HandleSpendCurrencyResponse;
			Tapjoy.OnSpendCurrencyResponseFailure += HandleSpendCurrencyResponseFailure;
			
			Tapjoy.OnGetCurrencyBalanceResponse += HandleGetCurrencyBalanceResponse;
			Tapjoy.OnGetCurrencyBalanceResponseFailure += HandleGetCurrencyBalanceResponseFailure;
			
			Tapjoy.OnEarnedCurrency += HandleEarnedCurrency;
			
			Tapjoy.OnVideoStart += HandleVideoStart;
			Tapjoy.OnVideoError += HandleVideoError;
			Tapjoy.OnVideoComplete += HandleVideoComplete;

			Tapjoy.SetDebugEnabled (true);
			// All handlers are subscribed before Connect so the connect result and later callbacks
			// reach them; mInited then stops a second Init from subscribing them twice.
			Tapjoy.Connect(tapjoySDKInfo.SDK_Key);
			mInited = true;
		}

		public override string ProviderName {
			get {
				return "Tapjoy";
			}
		}
		
		/// <summary>
		/// The placement argument is not used; the answer is the shared flag set by the placement
		/// handlers.
		/// </summary>
		public bool IsWallReady(string placement)
		{
			return isContentReadyForPlacement;
		}

		/// <summary>
		/// Ignores p and shows the placement most recently created by RequestForContent.
		/// </summary>
		public AdSDKEnum ShowWall (string p)
		{
			placement.ShowContent();
			
			return AdSDKEnum.TapjoyAdSDKInfo;
		}

		public void LoadWall ()
		{
			Debug.Log("Tapjoy connected:" + isTapjoyConnected);
			// The flag is cleared before requesting so IsWallReady reports false until a handler
			// confirms new content; while not connected nothing is requested and it stays false.
			isContentReadyForPlacement = false;
			if(isTapjoyConnected==true)
			{
				M_Logger.Log("set isContentReadyForPlacement to false");
				RequestForContent();
			}	
		}

		/// <summary>
		/// The reward is found by asking Tapjoy for the currency balance; the answer arrives in
		/// HandleGetCurrencyBalanceResponse or its failure handler, which raise OnWallFinished. The
		/// null-target check only logs and subscribes nothing.
		/// </summary>
		public void GetWallReward ()
		{
			if (OnWallFinished.Target == null)
			{
				M_Logger.Log("OnWallFinished is null, add AdManager.instance.HandleOnWallFinished to it");
			}
			TapjoyGetCurrencyBalance();
		}
		
		public void SpendCurrency(int amount)
		{
			TapjoySpendCurrency(amount);
			M_Logger.Log ("TapjoyProivder.TapjoySpendCurrency called.");
		}
		
		/// <summary>
		/// Creates a new placement on each call, replacing the stored one, and requests its content
		/// only when creation returned a placement.
		/// </summary>
		public void RequestForContent()
		{
			Debug.Log("Tapjoy try to start RequestForContent using name:" + placementName);
			//create placement
			placement = TJPlacement.CreatePlacement(placementName);

			//request for placement content
			if (placement != null)
			{
				placement.RequestContent();

				Debug.Log("Requesting content for placement: " + placementName);
			}
		}
		
		public void TapjoyGetCurrencyBalance()
		{
			Tapjoy.GetCurrencyBalance();
			M_Logger.Log ("Tapjoy get currency balance....");
		}

		public void TapjoySpendCurrency(int amount) 
		{
			Tapjoy.SpendCurrency(amount);
			M_Logger.Log ("Tapjoy spend currency amount=" + amount);
		}

		#region tapjoy handler
		/// <handlers>
		/// Handlers for Tapjoy events
		/// </handlers>
		public void HandleConnectSuccess() 
		{
			Debug.Log("Tapjoy Handle Connect Success");
			
			isTapjoyConnected = true;
			
		}
		
		public void HandleConnectFailure() 
		{
			Debug.Log("Tapjoy Handle Connect Failure");
		}

		/// <summary>
		/// Available content for a placement with another name is ignored without raising
		/// OnWallLoadComplete; missing content, whatever the name, clears the flag and reports
		/// failure.
		/// </summary>
		public void HandlePlacementRequestSuccess(TJPlacement placement) 
		{
			if (placement.IsContentAvailable())
			{
				if (placement.GetName() == placementName)
				{
					M_Logger.Log("Tapjoy Content available for " + placement.GetName());
					isContentReadyForPlacement = true;
					M_Logger.Log("set isContentReadyForPlacement to true");
					OnWallLoadComplete ( true, M_WallProvider.Tapjoy, null );
				}
			} 
			else
			{
				M_Logger.Log("Tapjoy No content available for " + placement.GetName());
				isContentReadyForPlacement = false;
				M_Logger.Log("set isContentReadyForPlacement to false");
				OnWallLoadComplete ( false, M_WallProvider.Tapjoy, null );
			}
		}

		public void HandlePlacementRequestFailure(TJPlacement placement, string error) 
		{
			M_Logger.Log("Request for " + placement.GetName() + " has failed because: " + error);
			isContentReadyForPlacement = false;
			M_Logger.Log("set isContentReadyForPlacement to false");
			OnWallLoadComplete ( false, M_WallProvider.Tapjoy, null );
		}

		/// <summary>
		/// Applies the same availability and name checks as HandlePlacementRequestSuccess.
		/// </summary>
		public void HandlePlacementContentReady(TJPlacement placement) 
		{
			M_Logger.Log("Tapjoy HandlePlacementContentReady");
			if (placement.IsContentAvailable())
			{
				if (placement.GetName() == placementName)
				{
					isContentReadyForPlacement = true;
					M_Logger.Log("set isContentReadyForPlacement to true");
					OnWallLoadComplete ( true, M_WallProvider.Tapjoy, null );
				}
			}
			else
			{
				M_Logger.Log("Tapjoy no content");
				isContentReadyForPlacement = false;
				M_Logger.Log("set isContentReadyForPlacement to false");
				OnWallLoadComplete ( false, M_WallProvider.Tapjoy, null );
			}
		}

		public void HandlePlacementContentShow(TJPlacement placement) 
		{
			M_Logger.Log("Tapjoy HandlePlacementContentShow");
		}

		/// <summary>
		/// Closing the wall clears the ready flag, so another LoadWall is needed before the next
		/// show, and starts the balance request that reports the wall's outcome.
		/// </summary>
		public void HandlePlacementContentDismiss(TJPlacement placement) 
		{
			M_Logger.Log("TJPlacement " + placement.GetName() + " has been dismissed");
			isContentReadyForPlacement = false;
			GetWallReward();
			
		}

		/// <summary>
		/// Completes the request without any in-game purchase.
		/// </summary>
		void HandleOnPurchaseRequest(TJPlacement placement, TJActionRequest request, string productId)
		{
			M_Logger.Log("Tapjoy HandleOnPurchaseRequest");
			
			//If content is a non-Tapjoy offer wall
			//purchase it using IAP and call Completed.
			
			//For Tapjoy promoted apps
			//the request is internal and does not require purchase
			//Just call Completed.
			
			request.Completed ();
		}
		
		/// <summary>
		/// Only logs and completes the request; no reward is granted here, since the game learns
		/// the reward from the balance query made after dismissal.
		/// </summary>
		void HandleOnRewardRequest(TJPlacement placement, TJActionRequest request, string itemId, int quantity) 
		{
			M_Logger.Log("Tapjoy HandleOnRewardRequest");
			
			//If reward is a currency reward
			//Reward to the user using the Tapjoy Cloud Currency API
			//See sample https://github.com/Tapjoy/Unity-SDK/blob/master/Assets/Source/TapjoySampleScene.cs#L690
			
			//If reward is a non-currency reward such as in-app item
			//Reward to the user in the game
			
			//If reward is a Tapjoy offerwall
			//Reward is granted remotely in Tapjoy Dashboard Placement Mediation.
			
			//Inform placement that content reward has been completed.
			request.Completed ();
		}
		
		
		public void HandleAwardCurrencyResponse(string currencyName, int balance) 
		{
			M_Logger.Log("Tapjoy HandleAwardCurrencySucceeded: currencyName: " + currencyName + ", balance: " + balance);
		}
		
		public void HandleAwardCurrencyResponseFailure(string error) 
		{
			M_Logger.Log("Tapjoy HandleAwardCurrencyResponseFailure: " + error);
		}
		
		/// <summary>
		/// Reports success with the full current balance as the amount, e.g. currency coins with
		/// balance 40 raises OnWallFinished(true, "coins", 40).
		/// </summary>
		public void HandleGetCurrencyBalanceResponse(string currencyName, int balance) 
		{
			M_Logger.Log("Tapjoy HandleGetCurrencyBalanceResponse: currencyName: " + currencyName + ", balance: " + balance);
			virtualCurrency = currencyName;
			OnWallFinished(true, currencyName, balance);
		}
		
		/// <summary>
		/// Reports failure with amount 0 and the last known currency name.
		/// </summary>
		public void HandleGetCurrencyBalanceResponseFailure(string error) 
		{
			M_Logger.Log("Tapjoy HandleGetCurrencyBalanceResponseFailure: " + error);
			OnWallFinished(false, virtualCurrency, 0);
		}
		
		/// <summary>
		/// Only success or failure is passed on; the remaining balance is logged but not forwarded.
		/// </summary>
		public void HandleSpendCurrencyResponse(string currencyName, int balance) 
		{
			M_Logger.Log("Tapjoy HandleSpendCurrencyResponse: currencyName: " + currencyName + ", balance: " + balance);
			OnWallRewardDelivered(true);
		}
		
		public void HandleSpendCurrencyResponseFailure(string error) 
		{
			M_Logger.Log("Tapjoy HandleSpendCurrencyResponseFailure: " + error);
			OnWallRewardDelivered(false);
		}
		
		public void HandleEarnedCurrency(string currencyName, int amount)
		{
			M_Logger.Log ("Tapjoy HandleEarnedCurrency: currencyName: " + currencyName + ", amount: " + amount);
		}
		
		public void HandleVideoStart() 
		{
			M_Logger.Log("Tapjoy HandleVideoStarted");
		}
		
		public void HandleVideoError(string status) 
		{
			M_Logger.Log("Tapjoy HandleVideoError, status: " + status);
		}
		
		public void HandleVideoComplete() 
		{
			M_Logger.Log("Tapjoy HandleVideoComplete");
		}

		#endregion
	}
}
