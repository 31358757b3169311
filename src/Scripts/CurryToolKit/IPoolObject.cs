// A plain object that ObjectPool keeps for reuse; Reset makes it as new.
public interface IPoolObject
{
    void Reset();
}
