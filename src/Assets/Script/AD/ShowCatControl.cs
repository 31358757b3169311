/*
 * Dresses the cat in one of three random outfits on each enable, then shows a random item and
 * caption from that outfit's set; RandomCloth must run first because RandomItem reads the m_index
 * it stores.
 */
using UnityEngine;

public class ShowCatControl : MonoBehaviour {
    public SpriteRenderer ClothSprite;
    public SpriteRenderer[] ArmSprites;
    public SpriteRenderer[] ShoesSprites;
    public GameObject SwimNode;
    public Sprite[] ClothBodys;
    public Sprite[] ClothArms;
    public Sprite[] ClothShoes;

    public SpriteRenderer ItemSprite;
    public SpriteRenderer TextSprite;

    public Sprite[] Cloth1Item;
    public Sprite[] Cloth1Txt;
    public Sprite[] Cloth1Txt_eng;
    public Sprite[] Cloth2Item;
    public Sprite[] Cloth2Txt;
    public Sprite[] Cloth2Txt_eng;
    public Sprite[] Cloth3Item;
    public Sprite[] Cloth3Txt;
    public Sprite[] Cloth3Txt_eng;

    int m_index;
    
    void Start () {
    }
    void Update () {
    }

    void OnEnable()
    {
        DoRandom();
    }

    public void DoRandom()
    {
        RandomCloth();
        RandomItem();
    }

    void RandomCloth()
    {
        // Integer Random.Range excludes 3, so the index is 0, 1 or 2; ClothBodys, ClothArms and
        // ClothShoes need at least three entries.
        m_index = Random.Range(0, 3);
        ClothSprite.sprite = ClothBodys[m_index];
        foreach(var sp in ArmSprites)
        {
            sp.sprite = ClothArms[m_index];
        }
        foreach(var sp in ShoesSprites)
        {
            sp.sprite = ClothShoes[m_index];
        }
        // SwimNode shows only for the third outfit, index 2.
        SwimNode.SetActive(m_index == 2);
    }

    void RandomItem()
    {
        if(m_index == 0)
        {
            var index = Random.Range(0, Cloth1Item.Length);
            ItemSprite.sprite = Cloth1Item[index];
            // Item and caption share one index, so each Txt array must be at least as long as its
            // Item array; the English caption is used when the language is not Chinese.
            TextSprite.sprite = LocalizeMgr.SharedInstance.IsChinese ? Cloth1Txt[index] : Cloth1Txt_eng[index];
        }
        else if(m_index == 1)
        {
            var index = Random.Range(0, Cloth2Item.Length);
            ItemSprite.sprite = Cloth2Item[index];
            TextSprite.sprite = LocalizeMgr.SharedInstance.IsChinese ? Cloth2Txt[index] : Cloth2Txt_eng[index];
        }
        else
        {
            var index = Random.Range(0, Cloth3Item.Length);
            ItemSprite.sprite = Cloth3Item[index];
            TextSprite.sprite = LocalizeMgr.SharedInstance.IsChinese ? Cloth3Txt[index] : Cloth3Txt_eng[index];
        }

    }

}
