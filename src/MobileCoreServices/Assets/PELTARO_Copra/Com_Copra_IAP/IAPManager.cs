/*
 * Holds the IAP settings. A ScriptableObject asset carries the verify URL, which ApplyGlobalConfig
 * pushes onto the IAPManager singleton. A plain serializable record describes one purchasable
 * product.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Prime31;

namespace PELTARO
{
    /// <summary>
    /// Asset Entry
    /// </summary>
    [System.Serializable]
    public class IAPManagerGlobalConfig : UnityEngine.ScriptableObject
    {
        public IAPManagerGlobalConfig()
        {
            
        }
        
        public void ApplyGlobalConfig()
		{
			// The URL is assigned before SaveConfigData so that the saved data includes it.
			SingletonMonoBehaviourClass<IAPManager>.instance.IAPVerify_URL = IAPVerify_URL;
			SingletonMonoBehaviourClass<IAPManager>.instance.SaveConfigData();
		}
        public string IAPVerify_URL;
    }

    /// <summary>
    /// iap product info.
    /// </summary>
    [System.Serializable]
    public class IAPProductInfo
    {
        public IAPProductInfo()
        {

        }
        public string sku;
        public string name;
        public string description;
        public double price;
        /// <summary>
        /// currencyCode defaults to CNY and moreinfos starts as an empty dictionary, so a new
        /// product has neither field null.
        /// </summary>
        public string currencyCode = "CNY";
        public IAPProductType type;
        public Dictionary<string,object> moreinfos = new Dictionary<string, object>();
       
    }
}
