/// <summary>
/// Data record for one puzzle: index, piece count, name, image and icon, two reward piece numbers
/// and three reward lists, plus the piece list below.
/// </summary>
public class PuzzleVO
{
    public string m_id;
    public int m_index;
    public int m_numPiece;
    public LabelString m_puzzleName;
    public string m_puzzleImage;
    public string m_puzzleIcon;
    public int m_rewardPiece1;
    public int m_rewardPiece2;
    public RewardVO[] m_puzzleReward1;
    public RewardVO[] m_puzzleReward2;
    public RewardVO[] m_puzzleReward3;
    public int[] m_noRandomPieces;//the list of the no random pieces
}
