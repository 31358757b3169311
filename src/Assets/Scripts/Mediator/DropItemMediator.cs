/*
 * Spawns collectible drop items on the hospital tile map when drop notifications arrive, and
 * credits their value when one is collected. Each handler first converts the drop's grid cell into
 * m_destX and m_destY, then the spawn method places its prefab there, so those two steps must stay
 * in that order. Collection adds coin or butter to the profile, raises mission triggers, fills the
 * bridge proxy's drop-item fields and sends "12-02" and "12-03" to start the fly-to-HUD and
 * pop-text animations.
 */
using PureMVC.Interfaces;
using UnityEngine;
using System.Collections.Generic;

public class DropItemMediator : BaseMediator
{

	/// <summary>
	/// Tile-map position of the current drop, overwritten by each handled notification and read by
	/// the spawn method called right after.
	/// </summary>
	protected float m_destX;
	protected float m_destY;

	public DropItemMediator()
		: base("mediator_drop_item")
	{
	}

	public override IList<string> ListNotificationInterests()
	{
		return new List<string>() {
			"06-10",
			"06-12",
			"06-18",
			"06-27"
		};
	}

	public override void HandleNotification(INotification notification)
	{
        switch(notification.Name) {
            case "06-10": {
                    DropInfo dropInfo = notification.Body as DropInfo;
			        m_pxHospital.TILE_MAP.GridToCoordinate(dropInfo._gridX, dropInfo._gridY, out m_destX, out m_destY);
                    dropCoinAndRP(dropInfo);
                    break;
                }
            case "06-12": {
                    // Story-node and gift drops are ignored until the bridge reports the hospital
                    // has been created; coin and tap drops have no such check.
                    if (m_pxBridge.HOSPITAL_CREATE_DONE)
                    {
                        DropInfo dropInfo = notification.Body as DropInfo;
                        m_pxHospital.TILE_MAP.GridToCoordinate(dropInfo._gridX, dropInfo._gridY, out m_destX, out m_destY);
                        // Type carries the story node id that is looked up in the timeline proxy.
                        dropStoryNode(notification.Type);
                    }
                    break;
                }
            case "06-18": {
                    DropInfo dropInfo = notification.Body as DropInfo;
                    m_pxHospital.TILE_MAP.GridToCoordinate(dropInfo._gridX, dropInfo._gridY, out m_destX, out m_destY);
                    showTapEffect();
                    break;
                }
			case "06-27":
				if(m_pxBridge.HOSPITAL_CREATE_DONE)
				{
                    DropInfo dropInfo = notification.Body as DropInfo;
                    m_pxHospital.TILE_MAP.GridToCoordinate(dropInfo._gridX, dropInfo._gridY, out m_destX, out m_destY);
                    dropPatientGift(notification.Type);
				}
				break;
        }
    }

	public override void OnRegister()
	{
        // The timeline and patient-gift proxies serve dropStoryNode and dropPatientGift; no UI is
        // initialised here.
        initProxy("proxy_hospital", "proxy_profile", "proxy_timeline", "proxy_patient_gift");
    }

    protected void showTapEffect()
    {
	    GameObject go = ObjectPool.SharedInstance.CreateGO("Prefabs/Effect/TapEffect", "Hospital");
	    go.transform.parent = m_pxHospital.TILE_MAP.transform;
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = new Vector3(m_destX, m_destY, 0f);
    }

	protected void dropCoinAndRP(DropInfo dropInfo)
	{
		// A drop with neither coin nor butter spawns nothing; either one alone spawns only its own
		// item.
		if(dropInfo._coin <= 0 && dropInfo._butter <= 0)
			return;
		Vector3 pos = Vector3.zero;
		// One random sign shared by both items sends them to opposite sides: with sign 1 the coin
		// gets x from Range(150, 250), to the right, and the RP item x from Range(-150, -250), to
		// the left.
		float randomSign = Random.value > 0.5f ? 1f : -1f;
		GameObject go = null;
		if(dropInfo._coin > 0) {
			go = ObjectPool.SharedInstance.CreateGO("Prefabs/DropItem/DropedCoin", "Hospital");
			go.transform.parent = m_pxHospital.TILE_MAP.transform;
			go.transform.localScale = Vector3.one;
			go.transform.localPosition = new Vector3(m_destX, m_destY, 0f);
			DropItem bdi = go.GetComponent<DropItem>();
			bdi.m_realVal = dropInfo._coin;
			// On collection the item calls collectDropItem with its type, which decides what is
			// credited.
			bdi.COLLECT_CALLBACK = collectDropItem;
			pos.x = Random.Range(150, 250) * randomSign;
			pos.y = Random.Range(50, -250);
			bdi.StartDrop(pos);
            
            AudioMgr.SharedInstance.PlayButtonGetCoinSE();
		}
		if(dropInfo._butter > 0) {
			go = ObjectPool.SharedInstance.CreateGO("Prefabs/DropItem/DropedRP", "Hospital");
			go.transform.parent = m_pxHospital.TILE_MAP.transform;
			go.transform.localScale = Vector3.one;
			go.transform.localPosition = new Vector3(m_destX, m_destY, 0f);
			DropItem bdi = go.GetComponent<DropItem>();
			bdi.m_realVal = dropInfo._butter;
			bdi.COLLECT_CALLBACK = collectDropItem;
			pos.x = Random.Range(-150, -250) * randomSign;
			pos.y = Random.Range(50, -250);
			bdi.StartDrop(pos);
		}
	}

	protected void dropStoryNode(string id)
	{
        StoryNodeVO vo = m_pxTimeline.GetStoryNodeById(id);
		GameObject go = ObjectPool.SharedInstance.CreateGO("Prefabs/DropItem/DropedStoryNode", "Hospital");
		go.transform.parent = m_pxHospital.TILE_MAP.transform;
		go.transform.localScale = Vector3.one;
		go.transform.localPosition = new Vector3(m_destX, m_destY, 0f);
		DropItem bdi = go.GetComponent<DropItem>();
        bdi.m_strVal = vo.m_displayName;
        bdi.SetSprite(ImageList.Instance.GetImage(vo.GetIconName()), vo.GetIconName());
        bdi.COLLECT_CALLBACK = collectDropItem;
        // Story nodes carry their display name in m_strVal instead of a numeric value.
        bdi.StartDrop(new Vector3(Random.Range(-130f, 130f), Random.Range(-70f, 70f), 0f));
	}

	protected void dropPatientGift(string id)
	{
		CollectibleGiftVO vo = m_pxPatientGift.GetCollectibleGiftById(id);
		GameObject go = ObjectPool.SharedInstance.CreateGO("Prefabs/DropItem/DropedPatientGift", "Hospital");
		go.transform.parent = m_pxHospital.TILE_MAP.transform;

		UISprite uisprite = go.GetComponent<UISprite>();
		// MakePixelPerfect sizes the sprite from the prefab's current sprite, before the doubled
		// scale and the gift icon are applied.
		uisprite.MakePixelPerfect();
		go.transform.localScale = new Vector3(2f,2f,2f);
		go.transform.localPosition = new Vector3(m_destX, m_destY, 0f);
		DropItem dropItem = go.GetComponent<DropItem>();
		UISprite sprite = go.GetComponent<UISprite>();
		dropItem.m_spriteName = vo.m_icon;
		sprite.spriteName = vo.m_icon;
		dropItem.COLLECT_CALLBACK = collectDropItem;
		dropItem.StartDrop(new Vector3(Random.Range(-200f, 200f), Random.Range(-50f, 50f), 0f));
	}

	protected void collectDropItem(int type, DropItem bdi)
	{
		// This default colour is kept for types other than 0 and 1, but only those two types show
		// pop text.
		Color color = new Color(124f/255f, 1f, 83f/255f);
		if(type == 0) {
			color = new Color(254f/255f, 193f/255f, 1f/255f);
            m_pxProfile.UpdateCoin(bdi.m_realVal);
            SendNotification("22-01", new MissionTriggerVO(MissionTriggerType.COIN, (int)bdi.m_realVal));
		}
		else if(type == 1) {
			color = new Color(0f, 234f/255f, 6f/255f);
            m_pxProfile.UpdateButter(bdi.m_realVal);
            SendNotification("22-01", new MissionTriggerVO(MissionTriggerType.BUTTER, (int)bdi.m_realVal));
        }
		// The screen position is read before DestroySelf so the follow-up animations start where
		// the item was.
		Vector3 screenPos = m_pxHospital.MAP_CAMERA.WorldToScreenPoint(bdi.transform.position);
		bdi.DestroySelf();
		if(type == 0 || type == 1) {
			// The bridge fields must be set before "12-02" is sent, because its handler reads them
			// during the send to pick the target icon and count.
			m_pxBridge.DROP_ITEM_TYPE = type;
			m_pxBridge.DROP_ITEM_FLOAT_COUNT = bdi.m_realVal;
			m_pxBridge.DROP_ITEM_SPRITE_NAME = null;
			SendNotification("12-02", screenPos);
			// Pop text shows the floored value; for example, 12.7 becomes "+12".
			SendNotification("12-03", new PopText(screenPos, "+" + Mathf.FloorToInt(bdi.m_realVal), color));
		}
		else if(type == 2 || type == 3) {
			// Types 2 and 3 credit nothing here; they only fly one item with the drop's sprite
			// name to the HUD.
			m_pxBridge.DROP_ITEM_TYPE = type;
			m_pxBridge.DROP_ITEM_SPRITE_NAME = bdi.m_spriteName;
			m_pxBridge.DROP_ITEM_FLOAT_COUNT = 1f;
			SendNotification("12-02", screenPos);
		}
	}
}
