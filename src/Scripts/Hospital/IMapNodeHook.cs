// Told when a moveable item steps on or off a map node it hooks (MapNode.AddHook).
public interface IMapNodeHook
{
    void onMoveableItemEnter(MoveableItem mi);
    /// <summary>
    /// Door removes the item here. It stays open until this is called for each tracked item.
    /// </summary>
    void onMoveableItemLeave(MoveableItem mi);
}
