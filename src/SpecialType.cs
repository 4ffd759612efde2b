//  特殊球类型：磁铁或特殊球
public enum SpecialType
{
    /// <summary>
    /// Values follow declaration order: MAGNET is 0 and BALL is 1, so reordering renumbers them.
    /// </summary>
    MAGNET,
    BALL
}
