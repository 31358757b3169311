/*
 * Context-menu tool that walks this transform and all its descendants depth-first. It gives m_mat
 * as the shared material to every SpriteRenderer still using the Sprites/Default shader, then
 * removes itself.
 */
using UnityEngine;



public class AnimationShaderTool : MonoBehaviour
{
    public Material m_mat = null;

    [ContextMenu("Execute")]
    public void Execute()
    {
        SetChildrenMaterial(transform, m_mat);
        DestroyImmediate(this);
    }

    void SetChildrenMaterial(Transform parent, Material mat)
    {
        SpriteRenderer render = parent.gameObject.GetComponent<SpriteRenderer>();
        if (render != null && render.sharedMaterial.shader.name == "Sprites/Default")
        {
            render.sharedMaterial = mat;
        }
        foreach (Transform tf in parent)
        {
            SetChildrenMaterial(tf, mat);
        }
    }
}
