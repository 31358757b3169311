using System;

/// <summary>
/// 地图格子上的摆件（存档数据）；name 为 "NULL" 表示拆除
/// </summary>
[Serializable]
public class GridItemVO
{
    public int x;
    public int y;
    public string name;         //摆件 prefab
    public string prename;      //原来的摆件

    public GridItemVO() { }

    public GridItemVO(int x, int y, string name, string prename)
    {
        this.x = x;
        this.y = y;
        this.name = name;
        this.prename = prename;
    }
}
