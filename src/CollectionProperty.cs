/*
 * Holds one collection table row, which GameData.ParseCollectionConfig fills and
 * getCollecttionItem finds by Id.
 */
using System;
public class CollectionProperty
{
    public int Id { get; set; }
    public String Icon { get; set; }
    public int RequireLv { get; set; }
    public int Star { get; set; }
    public String Name { get; set; }
    public String Info { get; set; }
  

    /// <summary>
    /// Takes star before requireLv, the reverse of the property order, so positional calls must
    /// follow this signature.
    /// </summary>
    public void setCollectionInfo(int id, String icon,int star, int requireLv, String name, string info)
    {
        this.Id = id;
        this.Icon = icon;
        this.RequireLv = requireLv;
        this.Star = star;
        this.Name = name;
        this.Info = info;
    }

}
