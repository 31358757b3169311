using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace PELTARO
{
    /// <summary>
    /// Base of the SDK managers (login, IAP, hot update): a scene singleton holding one info object per SDK.
    /// Each value of the SDK enum names its info class (PELTARO.&lt;value&gt;); which SDKs the game uses and their keys
    /// come from the config Resources/PELTARO/&lt;manager&gt;.json that SaveConfigData writes.
    /// </summary>
    public abstract class BaseManager<TManager, TSDKInfo, TSDKEnum> : SingletonMonoBehaviourClass<TManager>
        where TManager : BaseManager<TManager, TSDKInfo, TSDKEnum>
        where TSDKInfo : BaseSDKInfo<TSDKEnum>
        where TSDKEnum : struct
    {
        private const string CONFIG_PATH = "PELTARO/";

        private List<TSDKInfo> m_allSDKs;
        private Dictionary<PlatformEnum, List<TSDKInfo>> m_sdks;

        public bool IsInited { get; private set; }

        public PlatformEnum Platform
        {
            get { return Application.platform == RuntimePlatform.IPhonePlayer ? PlatformEnum.iOS : PlatformEnum.Android; }
        }

        /// <summary>The SDK infos available on each platform.</summary>
        public Dictionary<PlatformEnum, List<TSDKInfo>> SDKs
        {
            get
            {
                if (m_sdks == null)
                {
                    LoadSDKs();
                }
                return m_sdks;
            }
        }

        /// <summary>
        /// Starts the manager. The SDKs themselves are started by the manager that knows them (LoginManager.InitSDKs),
        /// so arg, sdks and callback are not used here.
        /// </summary>
        public void Init(Hashtable arg = null, HashSet<TSDKEnum> sdks = null, Action<TSDKInfo, ResultEnum, Hashtable> callback = null)
        {
            IsInited = true;
            InitManager();
        }

        public virtual void InitManager()
        {
            if (m_sdks == null)
            {
                LoadSDKs();
            }
        }

        public TSDKInfo GetSDKInfo(TSDKEnum sdk)
        {
            if (m_sdks == null)
            {
                LoadSDKs();
            }
            string name = sdk.ToString();
            return m_allSDKs.Find(info => info.Name == name);
        }

        public List<TSDKInfo> PreFetchSDKInfos(PlatformEnum platform)
        {
            return new List<TSDKInfo>(SDKs[platform]);
        }

        /// <summary>True if the game uses this SDK and it is available on this platform.</summary>
        public bool CheckSDKInfoShouldActive(TSDKInfo sdkinfo)
        {
            return sdkinfo.IsActive && (sdkinfo.AvailablePlatform & (int)Platform) != 0;
        }

        /// <summary>Reads (isSerialize false) or writes the manager's own config values.</summary>
        public virtual void SaveLoadCustomFunc(Dictionary<string, object> dic, bool isSerialize)
        {
        }

        public void SaveConfigData()
        {
            if (m_sdks == null)
            {
                LoadSDKs();
            }
            Dictionary<string, object> dic = new Dictionary<string, object>();
            foreach (TSDKInfo info in m_allSDKs)
            {
                dic[info.Name] = info;
            }
            SaveLoadCustomFunc(dic, true);

            string path = Path.Combine(Application.dataPath, "Resources", CONFIG_PATH + typeof(TManager).Name + ".json");
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, JsonConvert.SerializeObject(dic, Formatting.Indented));
        }

        private void LoadSDKs()
        {
            TextAsset config = Resources.Load<TextAsset>(CONFIG_PATH + typeof(TManager).Name);
            Dictionary<string, object> dic = config == null ? new Dictionary<string, object>()
                : JsonConvert.DeserializeObject<Dictionary<string, object>>(config.text);

            m_allSDKs = new List<TSDKInfo>();
            m_sdks = new Dictionary<PlatformEnum, List<TSDKInfo>>();
            foreach (PlatformEnum platform in Enum.GetValues(typeof(PlatformEnum)))
            {
                m_sdks[platform] = new List<TSDKInfo>();
            }

            foreach (TSDKEnum sdk in Enum.GetValues(typeof(TSDKEnum)))
            {
                Type type = typeof(TSDKInfo).Assembly.GetType(typeof(TSDKInfo).Namespace + "." + sdk);
                if (type == null || !typeof(TSDKInfo).IsAssignableFrom(type))
                {
                    continue;
                }
                TSDKInfo info = (TSDKInfo)Activator.CreateInstance(type);
                if (dic.ContainsKey(info.Name))
                {
                    JsonConvert.PopulateObject(dic[info.Name].ToString(), info);
                }
                m_allSDKs.Add(info);
                foreach (KeyValuePair<PlatformEnum, List<TSDKInfo>> kv in m_sdks)
                {
                    if ((info.AvailablePlatform & (int)kv.Key) != 0)
                    {
                        kv.Value.Add(info);
                    }
                }
            }

            SaveLoadCustomFunc(dic, false);
        }
    }
}
