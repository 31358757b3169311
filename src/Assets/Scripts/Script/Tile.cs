using UnityEngine;

// A ground tile on the map: one sprite (m_sprite, or the first SpriteRenderer below it).
public class Tile : MonoBehaviour {
    public SpriteRenderer m_sprite;

    protected SpriteRenderer SPRITE {
        get {
            if (m_sprite == null) {
                m_sprite = GetComponentInChildren<SpriteRenderer>(true);
            }
            return m_sprite;
        }
    }

    public void SetImage(string image) {
        SPRITE.sprite = ImageList.Instance.GetImage(image, string.Empty);
    }

    public void SetZOrder(int z) {
        SPRITE.sortingOrder = z;
    }
}
