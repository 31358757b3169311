/*
 * Spawns a burst of flying item sprites that travel from a source point to a destination along
 * randomized Bezier paths, then recycles them. CollectTo picks a prefab and a count from the item
 * type, creates each sprite from the object pool, and starts position, rotation and fade tweens.
 * Each position tween is stored in m_tweenList at the same index as its sprite in m_itemList.
 * Update watches those tweens, returns finished sprites to the pool, and returns the whole effect
 * to the pool once the list is empty. CollectTo must therefore run before the first Update, or the
 * effect is recycled immediately.
 */
using UnityEngine;
using System.Collections.Generic;

public class CollectedItems : MonoBehaviour {
	public ParticleSystem   m_emitter;
	/// <summary>
	/// 道具个数的弹性调整值
	/// </summary>
	public float            m_countRatio = 2.5f;
	/// <summary>
	/// 道具飞行范围的调整值
	/// </summary>
	public float            m_rangeRatio = 20f;
	public AnimationCurve   m_tweenCurve;

	/// <summary>
	/// Parallel to m_itemList: entry i is the position tween driving sprite i, and Update depends
	/// on both lists staying index-aligned.
	/// </summary>
	public List<TweenBezier>             m_tweenList  = new List<TweenBezier>();
	public List<GameObject>              m_itemList   = new List<GameObject>();

	void Update()
	{
		for (int i=0; i<m_itemList.Count; i++) {
			var tw = m_tweenList[i];

			// A disabled TweenBezier is taken to mean the flight is over, so the sprite goes back
			// to the pool.
			if (!tw.enabled) {
				m_tweenList.Remove(tw);
				var go = m_itemList[i];
				ObjectPool.SharedInstance.DestroyGO(go);
				m_itemList.Remove(go);
			}
		}

		// 销毁
		if (m_itemList.Count <= 0) {
			ObjectPool.SharedInstance.DestroyGO(gameObject);
		}
	}

	/// <summary>
	/// 飞金币和RP
	/// </summary>
	/// <param name="itemType">Item type 道具类型(coin:0,rp:1,story:2,gift:3)</param>
	/// <param name="itemCount">Item count 个数,影响粉末的生成数量</param>
	/// <param name="spriteName">Sprite name 图片名</param>
	/// <param name="srcPos">Source position 开始位置</param>
	/// <param name="destPos">Destination position 目标位置</param>
	public void CollectTo(int itemType ,float itemCount,string spriteName, Vector3 srcPos, Vector3 destPos)
	{
		string path = null;
		int flyCount = 0;
		if (itemType == (int)FlyObjType.Coin)
		{
			path = "Prefabs/Effect/flyingCoin";
			// The count grows with the square root of the amount. For 100 coins: sqrt(100) = 10,
			// 10 / 2.5 = 4, 3 + 4 = 7 sprites.
			flyCount = Mathf.RoundToInt(3 + Mathf.Sqrt(itemCount) / m_countRatio);
		}
		else if (itemType == (int)FlyObjType.Rp)
		{
			path = "Prefabs/Effect/flyingRP";
			// Same curve with a base of 1. For an amount of 100: 1 + 10 / 2.5 = 5 sprites.
			flyCount = Mathf.RoundToInt(1 + Mathf.Sqrt(itemCount) / m_countRatio);
		}
		else if (itemType == (int)FlyObjType.Story)
		{
			path = "Prefabs/Effect/flyingStoryNode";
			flyCount = 1;
		}
		else if (itemType == (int)FlyObjType.Gift)
		{
			path = "Prefabs/Effect/flyingPatientGift";
			flyCount = 1;
		}

		// For an item type not matched above, path stays null and flyCount stays 0, so no sprites
		// are created and the emitter emits nothing.
		ScriptTool.Times(flyCount, i=> {
			GameObject go = ObjectPool.SharedInstance.CreateGO(path , ViewPath.GameUI);
			go.transform.parent			  = this.transform;
			go.transform.localScale		  = Vector3.one;
			go.transform.localRotation	  = Quaternion.identity;
			go.transform.localPosition	  = srcPos;

			if (!string.IsNullOrEmpty(spriteName))
			{
				if (itemType == (int)FlyObjType.Story)
				{
					UI2DSprite spr = go.GetComponent<UI2DSprite>();
					spr.sprite2D = ImageList.Instance.GetImage(spriteName, string.Empty);
				}
				else if (itemType == (int)FlyObjType.Gift)
				{
					UISprite spr = go.GetComponent<UISprite>();
					spr.spriteName = spriteName;
					spr.MakePixelPerfect();
					// Gift sprites are doubled after MakePixelPerfect, overriding the unit scale
					// set just above.
					go.transform.localScale		  = new Vector3( 2 , 2 , 2);
				}
				else
				{
					UISprite spr = go.GetComponent<UISprite>();
					spr.spriteName = spriteName;
					spr.MakePixelPerfect();
				}
			}

			// The source-side control point scatters up to m_rangeRatio units. The
			// destination-side point uses 30% of that, so paths fan out early and converge near
			// the target.
			Vector2 srcControlOffset = UnityEngine.Random.insideUnitCircle * m_rangeRatio;
			Vector2 destControlOffset   = UnityEngine.Random.insideUnitCircle * m_rangeRatio * .3f;

			float duration = UnityEngine.Random.Range(1.9f, 1.2f);

			// Staggers launches by 10 ms per sprite. With 7 coins, the last one starts 0.06 s
			// after the first.
			float delay			   = i * 0.01f;
			TweenBezier position   = TweenBezier.Begin(go, duration, destPos, new Vector3(srcPos.x+srcControlOffset.x,srcPos.y+srcControlOffset.y,0),
			                                           new Vector3(destPos.x+destControlOffset.x,destPos.y+destControlOffset.y,0));
			position.animationCurve= m_tweenCurve;
			position.delay	 	   = delay;

			TweenRotation rotation  = TweenRotation.Begin(go, duration, Quaternion.Euler(0f, 0f, UnityEngine.Random.Range(-180, 180)));
			rotation.delay			= delay;

			go.GetComponent<UIWidget>().alpha = 1;
			TweenAlpha alpha		  = TweenAlpha.Begin(go, 0.75f, 0);
			// Starting the 0.75 s fade at delay + duration - 0.75 makes it end when the flight
			// ends.
			alpha.delay			     = delay + duration - 0.75f;

			m_tweenList.Add(position);
			m_itemList.Add(go);
		});

		m_emitter.transform.localPosition = srcPos;
		// Emits three particles per flying sprite at the source point. For 7 coins, that is 21
		// particles.
		m_emitter.Emit(flyCount * 3);
	}
}
