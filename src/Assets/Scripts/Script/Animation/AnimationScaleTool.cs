/*
 * Editor context-menu tool that moves each SpriteRenderer under this object onto a new child
 * scaled by ScaledSize in X and Y. The new renderer copies the sprite, sorting and colour, and the
 * tool then removes the original renderer and finally itself.
 */
using UnityEngine;


public class AnimationScaleTool : MonoBehaviour
{
    public float ScaledSize = 2f;
    void Start()
    {

    }

    void Update()
    {
        
    }

    [ContextMenu("Execute")]
    public void Execute()
    {
        SpriteRenderer[] renderCom = gameObject.GetComponentsInChildren<SpriteRenderer>();
        foreach (var item in renderCom)
        {
            GameObject target = item.gameObject;
            GameObject go = new GameObject(target.name + "_sprite");
            go.transform.parent = target.transform;
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = new Vector3(ScaledSize, ScaledSize, 1f);
            go.transform.localRotation = Quaternion.identity;
            go.layer = target.layer;
            var r = go.AddComponent<SpriteRenderer>();
            r.sprite = item.sprite;
            r.sortingOrder = item.sortingOrder;
            r.sortingLayerID = item.sortingLayerID;
            r.color = item.color;
            // The original is removed immediately so its object no longer draws the sprite
            // alongside the new scaled child.
            DestroyImmediate(item);
        }
        DestroyImmediate(this);
    }
}
