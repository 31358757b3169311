using System;
using System.Collections;
using System.Collections.Generic;

namespace PELTARO
{
    /// <summary>
    /// Payment manager over the IAP SDKs. Billing answers unpaid: no payment SDK can take money in this build, so a
    /// purchase ends as failed and no paid order ever waits to be handed out.
    /// </summary>
    public class IAPManager : BaseManager<IAPManager, IAPSDKInfo, IAPSDKEnum>
    {
        /// <summary>The products the game sells, by sku.</summary>
        public static Dictionary<string, IAPProductInfo> Products = new Dictionary<string, IAPProductInfo>();

        /// <summary>The order verification server (IAPManagerGlobalConfig).</summary>
        public string IAPVerify_URL;

        /// <summary>
        /// Null after UnInit; PurchaseItem and QueryUnprocessedPurchase pass it to their callbacks
        /// as it is.
        /// </summary>
        private string m_clientId;
        /// <summary>
        /// Only RemoveAll ever touches this list, so it stays empty and QueryUnprocessedPurchase
        /// always reports OK with no orders.
        /// </summary>
        private readonly List<IAPDeal> m_unprocessedDeals = new List<IAPDeal>();

        /// <summary>Starts the manager for this player with the products on sale; callback per payment SDK in use.</summary>
        public void Init(string clientId, List<IAPProductInfo> products, Action<IAPSDKInfo, ResultEnum, Hashtable> callback)
        {
            m_clientId = clientId;
            // Products is static and shared, so it is cleared first so that no product from an
            // earlier Init is left; on a duplicate sku the last product wins, without an
            // exception.
            Products.Clear();
            foreach (IAPProductInfo product in products)
            {
                Products[product.sku] = product;
            }
            base.Init();
            foreach (IAPSDKInfo sdkinfo in SDKs[Platform])
            {
                // Only SDKs that should be active get a callback, always with Failed; the others
                // are never reported.
                if (CheckSDKInfoShouldActive(sdkinfo))
                {
                    // the SDK's own library is not in this build
                    callback(sdkinfo, ResultEnum.Failed, null);
                }
            }
        }

        /// <summary>
        /// Leaves m_unprocessedDeals and IAPVerify_URL as they are.
        /// </summary>
        public void UnInit()
        {
            Products.Clear();
            m_clientId = null;
        }

        /// <summary>True if a payment SDK in use shows its own exit dialog: none in this build does.</summary>
        public bool IsUsingSDKExit()
        {
            return false;
        }

        /// <summary>Buys a product: callback(result, user id, paid orders). Unpaid here: the result is "Failed".</summary>
        public void PurchaseItem(string sku, string optional, Action<string, string, List<IAPDeal>> callback)
        {
            // The callback runs before PurchaseItem returns; sku and optional are not read.
            callback("Failed", m_clientId, new List<IAPDeal>());
        }

        /// <summary>The orders paid but not yet given to the player: callback("OK", user id, orders).</summary>
        public void QueryUnprocessedPurchase(Action<string, string, List<IAPDeal>> callback)
        {
            // The callback gets a copy, so MakePurchaseProcessed called inside it changes
            // m_unprocessedDeals, not the list being walked.
            callback("OK", m_clientId, new List<IAPDeal>(m_unprocessedDeals));
        }

        /// <summary>Marks orders as given to the player.</summary>
        public void MakePurchaseProcessed(List<string> transactionIDs)
        {
            // Ids with no matching deal are ignored; with no deals the predicate never runs.
            m_unprocessedDeals.RemoveAll(deal => transactionIDs.Contains(deal.TransactionID));
        }

        public override void SaveLoadCustomFunc(Dictionary<string, object> dic, bool isSerialize)
        {
            // Only IAPVerify_URL is kept; if the key is missing on load, the current value stays,
            // and a stored value that is not a string makes the cast throw.
            if (isSerialize)
            {
                dic["IAPVerify_URL"] = IAPVerify_URL;
            }
            else if (dic.ContainsKey("IAPVerify_URL"))
            {
                IAPVerify_URL = (string)dic["IAPVerify_URL"];
            }
        }
    }
}
