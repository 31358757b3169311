/*
 * Line through two points, held as y = Kx + B and solved for either coordinate.
 */
using UnityEngine;

/* 描述一条直线的方程，以两点确定 
* 
*/
public class StraightLineEquation
{
    /*构造函数*/
    public StraightLineEquation(Vector2 p1, Vector2 p2 )
    {
        // Points (0,1) and (2,5) give K = -4/-2 = 2 and B = 1, so GetPointByY(7) returns (3,7).
        K = (p1.y - p2.y) / (p1.x - p2.x);
        B = p1.y - K * p1.x;
    }
    /*属性 */
    protected float K
    {
        get;
        set;
    }
    protected float B
    {
        get;
        set;
    }

	//x已知获取y
	public Vector2 GetPointByX(float x)
	{
        return new Vector2(x, K * x + B);
	}
    //y已知获取x
    public Vector2 GetPointByY(float y)
    {
        return new Vector2((y - B ) / K, y);
    }
	
}
