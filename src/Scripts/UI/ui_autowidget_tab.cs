/*
 * Groups tab content containers behind buttons and forwards widget lookups to those containers.
 * SetShadow turns a TabPanel into a placeholder that survives scene loads. On first use of a
 * forwarding method, it instantiates a prefab named after its own GameObject beside itself, kept
 * inactive, and passes calls on to the instance's TabPanel. If a mediator name is set, the
 * instance goes to that mediator and the placeholder GameObject is destroyed. init builds the
 * name-to-panel map and wires each button to show its content and report the switch.
 */
#region

using System;
using System.Collections.Generic;

#endregion

using UnityEngine;

public class TabPanel : BaseContainer
{
	public List<UIButton> m_tabButtons;

	public List<BaseContainer> m_tabContents;

	/// <summary>
	/// Receives the new tab's index and GameObject name after a button switch; ShowTab does not
	/// call it.
	/// </summary>
	public Action<int, string> m_switchCallback;

	protected int m_curTab;

	protected Dictionary<string, BaseContainer> m_panelDic;

	protected bool m_switchEnable;

	private TabPanel m_realTabPanel;

	private bool m_isShadow;

	private string m_mediatorName;

	private bool m_inited;

	public void SetMediatorName(string name)
	{
		m_mediatorName = name;
	}

	public void SetShadow()
	{
		m_isShadow = true;
		DontDestroyOnLoad(gameObject);
	}

	private void LoadPrefab()
	{
		if (m_realTabPanel != null)
		{
			return;
		}
		string name = gameObject.name;
		// The prefab path comes from this GameObject's name, so the placeholder must be named
		// exactly like the prefab.
		GameObject prefab = ResourceCache.Load<GameObject>("Prefabs/UI/UI/" + name, true);
		if (prefab == null)
		{
			UnityEngine.Debug.LogError("ui prefab error");
		}
		// A missing prefab is only logged, and Instantiate then receives null and throws.
		GameObject panelObject = UnityEngine.Object.Instantiate(prefab);
		panelObject.name = name;
		panelObject.SetActive(false);
		panelObject.transform.SetParent(transform.parent);
		panelObject.transform.localPosition = Vector3.zero;
		panelObject.transform.localScale = Vector3.one;
		m_realTabPanel = panelObject.GetComponent<TabPanel>();
		// Because m_inited starts false on the instance, this init clears the instance's own
		// shadow state, so it never forwards further.
		m_realTabPanel.init();
		if (!string.IsNullOrEmpty(m_mediatorName))
		{
			(GameFacade.Instance.RetrieveMediator(m_mediatorName) as BaseMediator).AssignUI(m_realTabPanel);
			// m_realTabPanel is already set, so calls still forward to the instance until this
			// GameObject is actually destroyed.
			UnityEngine.Object.Destroy(gameObject);
		}
	}

	/// <summary>
	/// Declared with new, so forwarding happens only when called through a TabPanel reference;
	/// calls through a base type reach Unity's GetComponent.
	/// </summary>
	public new T GetComponent<T>()
	{
		if (m_isShadow)
		{
			LoadPrefab();
			return m_realTabPanel.GetComponent<T>();
		}
		return base.GetComponent<T>();
	}

	public override void SetEnable(bool enable)
	{
		if (m_isShadow)
		{
			LoadPrefab();
			m_realTabPanel.SetEnable(enable);
		}
		else
		{
			base.SetEnable(enable);
		}
	}

	public void ShowTab(string name)
	{
		if (m_isShadow)
		{
			LoadPrefab();
			m_realTabPanel.ShowTab(name);
		}
		else
		{
			// A name matching no content leaves every tab disabled and m_curTab at 0.
			m_curTab = 0;
			for (int i = 0; i < m_tabContents.Count; i++)
			{
				if (m_tabContents[i].gameObject.name == name)
				{
					m_tabContents[i].SetEnable(true);
					m_curTab = i;
				}
				else
				{
					m_tabContents[i].SetEnable(false);
				}
			}
		}
	}

	public BaseContainer GetPanel(string name)
	{
		if (m_isShadow)
		{
			LoadPrefab();
			return m_realTabPanel.GetPanel(name);
		}
		if (m_panelDic == null)
		{
			init();
		}
		// The indexer throws KeyNotFoundException for an unknown panel name.
		return m_panelDic[name];
	}

	public override IAutoWidget GetWidget(string name)
	{
		if (m_isShadow)
		{
			LoadPrefab();
			return m_realTabPanel.GetWidget(name);
		}
		// Returns the first real widget. If none match, it returns the last container's fake, or
		// null when there are no tab contents.
		IAutoWidget autoWidget = null;
		for (int i = 0; i < m_tabContents.Count; i++)
		{
			autoWidget = m_tabContents[i].GetWidget(name);
			if (!autoWidget.IsFakeWidget())
			{
				break;
			}
		}
		return autoWidget;
	}

	public override T GetWidget<T>(string name)
	{
		if (m_isShadow)
		{
			LoadPrefab();
			return m_realTabPanel.GetWidget<T>(name);
		}
		T result = default(T);
		for (int i = 0; i < m_tabContents.Count; i++)
		{
			result = m_tabContents[i].GetWidget<T>(name);
			if (result != null)
			{
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Reads the instance's index when one exists, and otherwise this panel's own.
	/// </summary>
	public int CURRENT_TAB_INDEX
	{
		get
		{
			if (m_realTabPanel != null)
			{
				return m_realTabPanel.CURRENT_TAB_INDEX;
			}
			return m_curTab;
		}
	}

	public void SetTabSwitchEnable(bool enable)
	{
		if (m_isShadow)
		{
			LoadPrefab();
			m_realTabPanel.SetTabSwitchEnable(enable);
		}
		else
		{
			m_switchEnable = enable;
		}
	}

	public override void SetUiEventEnable(bool enable)
	{
		if (m_isShadow)
		{
			LoadPrefab();
			m_realTabPanel.SetUiEventEnable(enable);
		}
		else
		{
			foreach (BaseContainer tabContent in m_tabContents)
			{
				tabContent.SetUiEventEnable(enable);
			}
		}
	}

	public void init()
	{
		// Runs once; later calls return at once, so the map and handlers are never rebuilt.
		if (m_inited)
		{
			return;
		}
		m_inited = true;
		m_panelDic = new Dictionary<string, BaseContainer>();
		if (m_tabContents != null)
		{
			for (int i = 0; i < m_tabContents.Count; i++)
			{
				BaseContainer baseContainer = m_tabContents[i];
				if (!(baseContainer == null))
				{
					// Null entries are skipped, but two contents with the same name make Add
					// throw.
					m_panelDic.Add(baseContainer.gameObject.name, baseContainer);
				}
			}
		}
		if (m_tabButtons != null)
		{
			for (int j = 0; j < m_tabButtons.Count; j++)
			{
				UIButton btn = m_tabButtons[j];
				if (!(btn == null))
				{
					btn.onClick.Clear();
					// btn is declared inside the loop, so each handler captures its own button and
					// looks up its index at click time.
					btn.onClick.Add(new EventDelegate(delegate
					{
						if (!m_switchEnable)
						{
							return;
						}
						AudioMgr.SharedInstance.PlayButtonClickSE();
						int tabIndex = m_tabButtons.IndexOf(btn);
						for (int k = 0; k < m_tabContents.Count; k++)
						{
							if (tabIndex == k)
							{
								m_tabContents[k].SetEnable(true);
							}
							else
							{
								m_tabContents[k].SetEnable(false);
							}
						}
						m_curTab = tabIndex;
						if (m_switchCallback != null)
						{
							m_switchCallback(m_curTab, m_tabContents[m_curTab].gameObject.name);
						}
					}));
				}
			}
		}
		// Switching is enabled by default, and the shadow link is dropped, so a panel that runs
		// init acts on its own contents.
		m_switchEnable = true;
		m_realTabPanel = null;
		m_isShadow = false;
	}
}
