//  按钮切换方式：颜色或图片
public enum SwitchType
{
    /// <summary>
    /// COLOR is 0, the default for an unassigned SwitchType; SPRITE is 1.
    /// </summary>
    COLOR,
    SPRITE
}
