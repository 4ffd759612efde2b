/// <summary>
/// One level table row: level number, required experience and gold, found by GetCurrLevelItem.
/// </summary>
public class LevelProperty
{
    public int Level{get;set;}
    public int RequireEXP{get;set;}
    public int Gold{get;set;}

	public void setLevelInfo(int level,int requireEXP,int gold)
    {
        this.Level = level;
        this.RequireEXP = requireEXP;
        this.Gold = gold;
    }

}
