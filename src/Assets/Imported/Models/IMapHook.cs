// Told when moveable items join or leave the tile map.
public interface IMapHook
{
	/// <summary>
	/// TileMap calls this after the item is placed and added to its list.
	/// </summary>
	void onAddMoveableItem (MoveableItem mi);
	/// <summary>
	/// Called after the item has left TileMap's list.
	/// </summary>
	void onRemoveMoveableItem (MoveableItem mi);
}
