/// <summary>
/// Holds an unsigned 32-bit state value, a reward-flag array that stays null until assigned since
/// no constructor creates it, and a new-piece flag.
/// </summary>
public class PuzzleGetedVO
{
	public uint m_piecesState;
    public bool[] m_rewardGeted;
    public bool m_hasNewPiece;
}
