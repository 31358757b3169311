/*
 * Handles drag-and-drop for a puzzle UI: touch-event callbacks parse a slot index from each
 * object's name and report selections and drops to the PuzzleMediator. On drag start it clones the
 * dragged piece and Update keeps that clone under the pointer. On drag end it hit-tests the
 * pointer against the child colliders cached in OnEnable.
 */
using UnityEngine;

public class PuzzleController : MonoBehaviour
{
    /// <summary>
    /// Fetched once, on the first enable where GameFacade exists; while it is null, every callback
    /// except drag-over and drag-out does nothing.
    /// </summary>
    private PuzzleMediator pm;

    private Camera uiCamera;

    private BoxCollider2D[] mColliders;

    private int curSelectIndex = 0;
    private int curDragInIndex = 0;

    /// <summary>
    /// Non-null only between drag start and drag end; Update moves the piece only while it is set.
    /// </summary>
    private Transform mDragedTR = null; //拖动的东西

    void Update()
    {
        if (mDragedTR == null)
        {
            return;
        }

        Vector3 mousePos = uiCamera.ScreenToWorldPoint(Input.mousePosition);
        // Converts the pointer's world point into the parent's local space, so the clone follows
        // the pointer whatever the parent's transform.
        Vector3 tarPos = mDragedTR.parent.InverseTransformPoint(mousePos);
        mDragedTR.localPosition = tarPos;
    }

    void OnEnable()
    {
        if (GameFacade.Instance != null && pm == null)
        {
            pm = GameFacade.Instance.RetrieveMediator("PuzzleUI") as PuzzleMediator;
            uiCamera = GameFacade.Instance.m_uiCamera;
        }
        // Only active children are collected, so pieces inactive at enable time can never be drop
        // targets.
        mColliders = this.gameObject.GetComponentsInChildren<BoxCollider2D>(false);
    }

    void OnDisable()
    {
        mColliders = null;
    }

    public void onPuzzleSelected(GameObject go)
    {
        if (pm == null)
        {
            return;
        }

        // Object names are one prefix letter followed by an integer, e.g. "p12" yields 12; a name
        // without a numeric tail makes int.Parse throw.
        string sIndex = go.name.Substring(1);
        int index = int.Parse(sIndex);
        pm.onPuzzleClicked(index);
    }

    private int getIndex(string sName)
    {
        string sIndex = sName.Substring(1);
        return int.Parse(sIndex);
    }

    public void onPuzzleDragStart(GameObject go)
    {
        if (pm == null)
            return;
        if (!pm.isPuzzlling)
            return;
        curSelectIndex = getIndex(go.name);

        GameObject dragObj = GameObject.Instantiate(go);
        dragObj.transform.SetParent(go.transform.parent, false);
        dragObj.transform.localPosition = go.transform.localPosition;

        UISprite target = dragObj.GetComponent<UISprite>();
        // The clone is raised above the other widgets, and its trigger and collider are removed so
        // it does not fire events or catch the drop hit-test.
        target.depth = 2000;
        Destroy(target.GetComponent<UIEventTrigger>());
        Destroy(target.GetComponent<BoxCollider2D>());

        mDragedTR = dragObj.transform; ;
        pm.onPuzzleDragStart(curSelectIndex);
    }

    public void onPuzzleDragOver(GameObject go)
    {
        curDragInIndex = getIndex(go.name);
    }

    public void onPuzzleDragOut(GameObject go)
    {
        getIndex(go.name);
    }

    public void onPuzzleDragEnd(GameObject go)
    {
        if (pm == null)
            return;
        if (!pm.isPuzzlling)
            return;

        // Colliders are skipped unless their name starts with p, f, w or s and they are among the
        // cached children. When several match, the last one wins; when none do, 0 is reported.
        Collider2D[] arrCols = Physics2D.OverlapPointAll(uiCamera.ScreenToWorldPoint(Input.mousePosition));
        int goalInt = 0;
        foreach (Collider2D tempC in arrCols)
        {
			if (tempC.name.Substring(0, 1) != "p" && tempC.name.Substring(0, 1) != "f" && tempC.name.Substring(0, 1) != "w"
				&& tempC.name.Substring(0, 1) != "s")
                continue;
            foreach (BoxCollider2D bc2 in mColliders)
            {
                if (bc2 == tempC)
                {
                    goalInt = getIndex(bc2.name);
                }
            }
        }

        GameObject.Destroy(mDragedTR.gameObject);
        mDragedTR = null;
        pm.onPuzzleDragEnd(goalInt);
        curSelectIndex = 0;
        curDragInIndex = 0;
    }
}
