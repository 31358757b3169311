/*
 * Serves as a base MonoBehaviour for UI containers: it switches its GameObject on or off, has
 * widget lookups that return null or default unless overridden, and invokes an optional stored
 * callback.
 */
using UnityEngine;
using System;

public class BaseContainer : MonoBehaviour
{
    public Action ON_CALLBACK { get; set; }

    public virtual void SetEnable(bool enable)
    {
        if (gameObject.activeSelf == enable)
            return;

        gameObject.SetActive(enable);
    }

    public virtual void SetUiEventEnable(bool enable)
    {
    }

    public virtual IAutoWidget GetWidget(string name)
    {
        return null;
    }
    public virtual T GetWidget<T>(string name)
    {
        return default(T);
    }
    /// <summary>
    /// Does nothing while ON_CALLBACK is unassigned.
    /// </summary>
    public void onCallback()
    {
        if (ON_CALLBACK != null)
            ON_CALLBACK();
    }
}
