/*
 * Context-menu tool that turns sprite draw order into depth. Each SpriteRenderer below this object
 * moves to this object's world position, offset along Z by its sorting order, and has its sorting
 * order reset to zero. The tool then removes itself.
 */
using UnityEngine;


public class AnimationTransTool : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {
        
    }

    [ContextMenu("Execute")]
    public void Execute()
    {
        Vector3 cur = transform.position;
        SpriteRenderer[] renderCom = gameObject.GetComponentsInChildren<SpriteRenderer>();
        for (int i = 0; i < renderCom.Length; i++)
        {
            SpriteRenderer r = renderCom[i];
            // For example, sorting order 5 gives a world Z offset of -1.0, and X and Y match this
            // object's position.
            Vector3 target = new Vector3(0, 0, -0.2f * r.sortingOrder) + cur;
            Transform parent = r.gameObject.transform.parent;
            Vector3 localTarget = parent != null ? parent.InverseTransformPoint(target) : target;
            r.gameObject.transform.localPosition = localTarget;
            renderCom[i].sortingOrder = 0;
        }

        DestroyImmediate(this);
    }
}
