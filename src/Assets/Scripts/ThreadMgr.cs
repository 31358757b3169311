/*
 * Runs work on background threads and hands results back to Unity's main thread through a locked
 * queue that Update drains every frame; any thread may call CallAction or SendNotification.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

/// <summary>
/// 线程管理：在后台线程运行耗时工作；工作线程或回调里要做的事（通知、回调）排队到主线程的 Update 中执行
/// </summary>
public class ThreadMgr : MonoBehaviour
{
	protected static ThreadMgr m_instance;

	protected readonly Queue<Action> m_mainThreadActions = new Queue<Action>();

	public static ThreadMgr SharedInstance
	{
		get
		{
			if (m_instance == null)
			{
				GameObject go = new GameObject("ThreadMgr");
				DontDestroyOnLoad(go);
				m_instance = go.AddComponent<ThreadMgr>();
			}
			return m_instance;
		}
	}

	/// <summary>
	/// 在后台线程运行
	/// </summary>
	public void RunAsThread(Action action)
	{
		// Background threads do not keep the process alive on exit.
		new Thread(() => action()) { IsBackground = true }.Start();
	}

	/// <summary>
	/// 在主线程调用
	/// </summary>
	public void CallAction(Action action)
	{
		lock (m_mainThreadActions)
		{
			m_mainThreadActions.Enqueue(action);
		}
	}

	/// <summary>
	/// 在主线程发送通知
	/// </summary>
	public void SendNotification(string name, object body = null, string type = null)
	{
		CallAction(() => GameFacade.Instance.SendNotification(name, body, type));
	}

	void Update()
	{
		while (true)
		{
			Action action;
			lock (m_mainThreadActions)
			{
				if (m_mainThreadActions.Count == 0)
				{
					return;
				}
				action = m_mainThreadActions.Dequeue();
			}
			// The action runs outside the lock so other threads can keep enqueueing; anything it
			// enqueues runs in this same frame.
			action();
		}
	}
}
