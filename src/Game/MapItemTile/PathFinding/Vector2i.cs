/// <summary>
/// Pooled integer grid coordinate; Reset zeroes it when it returns to the pool.
/// </summary>
public class Vector2i : IPoolObject
{
    public int _x;

    public int _y;

    public Vector2i()
    {

    }

    public void Set(int x, int y)
    {
        _x = x;
        _y = y;
    }

    public void Reset()
    {
        _x = 0;
        _y = 0;
    }
}
