using UnityEngine;

// A static item on the map (on its object): its StaticItemVO and grid area, its image (a sprite on a child object:
// m_sprite, or the first SpriteRenderer below it), z order and click action.
public class StaticMapItem : MonoBehaviour, IStaticMapItem {
    public SpriteRenderer m_sprite;

    protected int m_itemVOIndex;
    protected StaticItemVO m_staticItemVO;
    protected System.Action m_clickCallback;

    protected SpriteRenderer SPRITE {
        get {
            if (m_sprite == null) {
                m_sprite = GetComponentInChildren<SpriteRenderer>(true);
            }
            return m_sprite;
        }
    }

    public GameObject GO { get { return gameObject; } }
    public StaticItemVO STATIC_ITEM_VO { get { return m_staticItemVO; } set { m_staticItemVO = value; } }
    public int ITEM_VO_INDEX { get { return m_itemVOIndex; } }
    public int GRID_X { get { return m_staticItemVO.m_x; } }
    public int GRID_Y { get { return m_staticItemVO.m_y; } }
    public int WIDTH { get { return m_staticItemVO.m_width; } }
    public int HEIGHT { get { return m_staticItemVO.m_height; } }
    public System.Action CLICK_CALLBACK { get { return m_clickCallback; } set { m_clickCallback = value; } }

    // index: the item's place in TileMapVO.m_staticItems
    public void SetStaticItem(int index, StaticItemVO vo) {
        m_itemVOIndex = index;
        m_staticItemVO = vo;
    }

    public void SetImage(string image) {
        SPRITE.sprite = ImageList.Instance.GetImage(image, string.Empty);
    }

    public void SetOffset(float x, float y) {
        SPRITE.transform.localPosition = new Vector3(x, y, SPRITE.transform.localPosition.z);
    }

    public void SetScale(float scale) {
        transform.localScale = Vector3.one * scale;
    }

    public virtual void SetZOrder(int z) {
        if (SPRITE != null) {
            SPRITE.sortingOrder = z;
        }
    }

    // items that show their sickroom's state override this
    public virtual void SetSickroomStatus(SickroomStatusVO status, bool autoHarvest) {
    }

    // added to / removed from the map at run time (TileMap.AddStaticItem / RemoveStaticItem)
    public virtual void onSMICreate() {
    }

    public virtual void onSMIDestroy() {
    }

    public virtual void onClick() {
        if (m_clickCallback != null) {
            m_clickCallback();
        }
    }
}
