/*
 * Forces listed NGUI widgets to rebuild by toggling each active one's GameObject off and on, from
 * the inspector's context menu.
 */
using UnityEngine;

public class ForceRefreshWidget : MonoBehaviour {

    public UIWidget[] Widgets;

    
    [ContextMenu("Refresh")]
    public void RefreshWidgets()
    {
    }
    [ContextMenu("RefreshForce")]
    public void RefreshWidgetsForce()
    {
        foreach(var widget in Widgets)
        {
            // Inactive widgets are skipped so they stay hidden.
            if (!NGUITools.GetActive(widget))
                continue;

            GameUtils.SetEnable(widget.gameObject, false);
            GameUtils.SetEnable(widget.gameObject, true);
        }
    }


}
