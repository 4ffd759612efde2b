/// <summary>
/// One hatch table row, pairing a collection count with a cool time; getHatchInfoWithNum matches
/// it.
/// </summary>
public class HatchProperty
{
    public int CollectionNum
    {
        get;
        set;
    }

	public int CoolTime
    {
        get;
        set;
    }

    public void setHatchInfo(int collectionNum, int coolTime)
    {
        this.CollectionNum = collectionNum;
        this.CoolTime = coolTime;
    }

}
