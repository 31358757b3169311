using UnityEngine;

// A wall on a tile edge: one sprite on a child object (m_sprite, or the first SpriteRenderer below it), offset from the
// tile's corner; back edges (TileWallVO.m_type 0, 1) are drawn behind what stands on the tile, front edges before it.
public class Wall : MonoBehaviour
{
    public SpriteRenderer m_sprite;

    protected SpriteRenderer SPRITE
    {
        get
        {
            if (m_sprite == null)
            {
                m_sprite = GetComponentInChildren<SpriteRenderer>(true);
            }
            return m_sprite;
        }
    }

    public void SetImage(string image)
    {
        SPRITE.sprite = ImageList.Instance.GetImage(image, string.Empty);
    }

    public void SetOffset(float x, float y)
    {
        SPRITE.transform.localPosition = new Vector3(x, y, SPRITE.transform.localPosition.z);
    }

    public void SetScale(Vector3 scale)
    {
        transform.localScale = scale;
    }

    public void SetZOrder(int type, int minZ, int maxZ)
    {
        SPRITE.sortingOrder = type < 2 ? minZ : maxZ;
    }
}
