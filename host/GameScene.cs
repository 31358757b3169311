using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Host
{
	/// <summary>Unity's part at start: the [RuntimeInitializeOnLoadMethod] methods, then the game scene's root objects.</summary>
	public static class GameScene
	{
		/// <summary>Starts the game on a device whose data folder is dataPath; returns the GameFacade.</summary>
		public static GameFacade Start(string dataPath) {
			Player.Reset(dataPath);
			Servers.InstallAll(dataPath);
			RunInitializers(RuntimeInitializeLoadType.BeforeSceneLoad);
			GameFacade facade = Build();
			RunInitializers(RuntimeInitializeLoadType.AfterSceneLoad);
			Player.Step();
			return facade;
		}

		static void RunInitializers(RuntimeInitializeLoadType when) {
			foreach (MethodInfo m in typeof(GameFacade).Assembly.GetTypes()
				.SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))) {
				RuntimeInitializeOnLoadMethod a = m.GetCustomAttribute<RuntimeInitializeOnLoadMethod>();
				if (a != null && a.loadType == when) m.Invoke(null, null);
			}
		}

		/// <summary>The scene as Unity loads it: every object's fields are set before any Awake runs.</summary>
		static GameFacade Build() {
			GameObject uiRoot = new GameObject("UI Root");
			GameObject uiCamera = Inactive("Camera");
			uiCamera.transform.SetParent(uiRoot.transform, false);
			GameObject hospitalCamera = Inactive("HospitalCamera");
			GameObject eastworldCamera = Inactive("EastWorldCamera");
			GameObject hospital = Inactive("HospitalScene");
			GameObject map = Inactive("Map");
			map.transform.SetParent(hospital.transform, false);
			map.SetActive(true);
			GameObject root = Inactive("GameFacade");
			new GameObject("KTPlay").AddComponent<KTPlay>();
			new GameObject("OfferWallMgr").AddComponent<OfferWallMgr>();

			uiCamera.AddComponent<Camera>(); uiCamera.AddComponent<UICamera>();
			Camera hc = hospitalCamera.AddComponent<Camera>(); hospitalCamera.AddComponent<UICamera>();
			eastworldCamera.AddComponent<Camera>(); eastworldCamera.AddComponent<UICamera>();
			map.AddComponent<TileMap>();

			GameFacade facade = root.AddComponent<GameFacade>();
			facade.m_uiCamera = uiCamera.GetComponent<Camera>();
			facade.m_hospitalCamera = hc;
			facade.m_eastworldCamera = eastworldCamera.GetComponent<Camera>();
			facade.m_hospitalScene = hospital;
			facade.m_uiObjects = new GameObject[0];

			foreach (GameObject go in new[] { uiCamera, hospitalCamera, eastworldCamera, hospital, root }) go.SetActive(true);
			return facade;
		}

		static GameObject Inactive(string name) {
			GameObject go = new GameObject(name);
			go.SetActive(false);
			return go;
		}
	}
}
