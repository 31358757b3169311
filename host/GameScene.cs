using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Host
{
	/// <summary>Unity's part at start: the [RuntimeInitializeOnLoadMethod] methods, then the sign-in scene (LoadingScene)
	/// and, when its scripts load it, the game scene.</summary>
	public static class GameScene
	{
		/// <summary>A device starts the game (its data folder is dataPath): the sign-in scene shows.</summary>
		public static void Launch(string dataPath) {
			if (GameFacade.Instance != null) GameFacade.Instance.DestroyGame();     // a new process: nothing stays registered
			Player.Reset(dataPath);
			BaseMediator.m_openUiCount = 0;
			Loading.m_autoLoad = 0;
			Servers.InstallAll(dataPath);
			RunInitializers(RuntimeInitializeLoadType.BeforeSceneLoad);
			Player.SceneBuilders["LoadingScene"] = BuildLoading;
			Player.SceneBuilders["GameScene"] = () => Build();
			BuildLoading();
			RunInitializers(RuntimeInitializeLoadType.AfterSceneLoad);
			Player.Step();
		}

		/// <summary>Starts the game and taps through sign-in as a guest (the guest button, OK on its warning box) until
		/// the cutscene has loaded the game scene; returns the GameFacade.</summary>
		public static GameFacade Start(string dataPath) {
			Launch(dataPath);
			UICamera.Tap(GameObject.Find("UI Root/Camera/Login/Buttons/btnGuest"));
			Player.Step();
			UICamera.Tap(GameObject.Find("UI Root/Camera/Login/MsgBox/btnOK"));
			for (int i = 0; i < 600 && GameFacade.Instance == null; i++) Player.Step();
			Player.Step();
			return GameFacade.Instance;
		}

		/// <summary>The sign-in scene: its UI (the Login view, holding Loading and the Cutscene), LoginMgr and the SDK
		/// manager, which stay across scenes once made.</summary>
		static void BuildLoading() {
			if (UnityEngine.Object.FindObjectOfType<LoginMgr>() == null) new GameObject("LoginMgr").AddComponent<LoginMgr>();
			if (UnityEngine.Object.FindObjectOfType<ThirdPartSdkMgr>() == null) new GameObject("ThirdPartSdkMgr").AddComponent<ThirdPartSdkMgr>();
			GameObject uiRoot = new GameObject("UI Root");
			uiRoot.transform.localScale = Vector3.one * (2f / 720f);
			GameObject uiCamera = Inactive("Camera");
			uiCamera.transform.SetParent(uiRoot.transform, false);
			uiCamera.AddComponent<Camera>(); uiCamera.AddComponent<UICamera>();
			UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/UI/UI/Login"), uiCamera.transform).name = "Login";
			uiCamera.SetActive(true);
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
			const float pixel = 2f / 720f;     // the UI and the map are laid out in pixels of a 720-high screen
			GameObject uiRoot = new GameObject("UI Root");
			uiRoot.transform.localScale = Vector3.one * pixel;
			GameObject uiCamera = Inactive("Camera");
			uiCamera.transform.SetParent(uiRoot.transform, false);
			GameObject hospital = Inactive("HospitalScene");
			hospital.transform.localScale = Vector3.one * pixel;
			GameObject hospitalCamera = Child(hospital, "HospitalCamera");
			hospitalCamera.tag = "MainCamera";
			GameObject leftTop = Child(hospitalCamera, "LeftTop"), rightBottom = Child(hospitalCamera, "RightBottom");
			leftTop.transform.localPosition = new Vector3(-Screen.width / 2f, Screen.height / 2f);
			rightBottom.transform.localPosition = new Vector3(Screen.width / 2f, -Screen.height / 2f);
			GameObject map = Child(hospital, "Map");
			GameObject eastworldCamera = Inactive("EastWorldCamera");
			// the East World camera's left-top and right-bottom corners (EastWorldMainMediator keeps the map inside them)
			Child(eastworldCamera, "ELT").AddComponent<UIWidget>().transform.localPosition = new Vector3(-Screen.width / 2f, Screen.height / 2f);
			Child(eastworldCamera, "ERB").AddComponent<UIWidget>().transform.localPosition = new Vector3(Screen.width / 2f, -Screen.height / 2f);
			GameObject gestures = Inactive("GestureMgr");
			GameObject root = Inactive("GameFacade");
			new GameObject("KTPlay").AddComponent<KTPlay>();
			new GameObject("OfferWallMgr").AddComponent<OfferWallMgr>();
			new GameObject("UICamera").AddComponent<Camera>().orthographicSize = 1f;     // the screen shots' camera, found by name: 720 pixels span 2 units
			GameObject cheat = new GameObject("CheatDetectors");             // the inspector's detection events
			CheatDetectors detectors = cheat.AddComponent<CheatDetectors>();
			cheat.AddComponent<CodeStage.AntiCheat.Detectors.SpeedHackDetector>().detectionEvent.AddListener(detectors.DetectSpeedHack);
			cheat.AddComponent<CodeStage.AntiCheat.Detectors.ObscuredCheatingDetector>().detectionEvent.AddListener(detectors.DetectObscuredCheating);

			Camera ui = uiCamera.AddComponent<Camera>(); uiCamera.AddComponent<UICamera>();
			ui.orthographicSize = 1f; ui.depth = 1f;     // NGUI's camera: 720 pixels span 2 units; drawn above the maps, its colliders take a touch first
			Camera hc = hospitalCamera.AddComponent<Camera>(); hospitalCamera.AddComponent<UICamera>();
			ObjectActiveController oac = hospitalCamera.AddComponent<ObjectActiveController>();
			oac.m_leftTop = leftTop.transform;
			oac.m_rightBottom = rightBottom.transform;
			eastworldCamera.AddComponent<Camera>().enabled = false; eastworldCamera.AddComponent<UICamera>().enabled = false;     // on in East World
			HospitalScene scene = hospital.AddComponent<HospitalScene>();
			scene.m_camera = hc;
			scene.m_map = map.AddComponent<TileMap>();
			scene.m_minScale = 0.6f;
			scene.m_maxScale = 3f;
			scene.m_liteScale = 2f;
			GestureMgr gm = gestures.AddComponent<GestureMgr>();
			gm.m_dragReco = gestures.AddComponent<DragRecognizer>();
			gm.m_tapReco = gestures.AddComponent<TapRecognizer>();
			gm.m_pinchReco = gestures.AddComponent<PinchRecognizer>();
			gm.m_swipeReco = gestures.AddComponent<SwipeRecognizer>();

			GameFacade facade = root.AddComponent<GameFacade>();
			facade.m_uiCamera = ui;
			facade.m_hospitalCamera = hc;
			facade.m_eastworldCamera = eastworldCamera.GetComponent<Camera>();
			facade.m_hospitalScene = hospital;
			GameObject mask = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/UI/UI/MaskUI"), uiCamera.transform);
			mask.name = "MaskUI";                 // the scene's own UI: always there, its masks on and off
			// the East World's map, seen through its camera, and its screen, whose panel holds the map (as the scene wires it)
			GameObject eastMap = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/EastWorld/EastWorldMap"), eastworldCamera.transform);
			eastMap.name = "EastWorldObjMgr";
			GameObject eastUi = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/UI/UI/EastWorldMainUI"), uiCamera.transform);
			eastUi.name = "EastWorldMainUI";
			BaseAutoPanel eastPanel = eastUi.transform.Find("Panel").GetComponent<BaseAutoPanel>();
			eastPanel.m_widgetNames.Add(eastMap.name);
			eastPanel.m_widgets.Add(eastMap.GetComponent<BaseAutoWidget>());
			facade.m_uiObjects = new[] { mask, eastUi };

			foreach (GameObject go in new[] { uiCamera, eastworldCamera, gestures, root }) go.SetActive(true);
			return facade;
		}

		static GameObject Child(GameObject parent, string name) {
			GameObject go = new GameObject(name);
			go.transform.SetParent(parent.transform, false);
			return go;
		}

		static GameObject Inactive(string name) {
			GameObject go = new GameObject(name);
			go.SetActive(false);
			return go;
		}
	}
}
