/*
 * Holds one egg table row, filled by GameData.ParseEggConfig and found by getEggInfoWithID.
 */
using System;
public class Egg
{
    public int Id { get; set; }
    public String Name { get; set; }
    public String Info { get; set; }
    public String Quality { get; set; }
    /// <summary>
    /// Parsed from the row's prob field with float.Parse.
    /// </summary>
    public float Prob { get; set; }

    public void SetEggInfo(int id, String name, String info, String quality, float prob)
    {
        this.Id = id;
        this.Name = name;
        this.Info = info;
        this.Quality = quality;
        this.Prob = prob;
    }

}
