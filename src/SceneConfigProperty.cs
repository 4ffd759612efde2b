/// <summary>
/// Holds one scene table row: id, name, RequireCollection value, an int and a float factor, and
/// thirteen egg entries kept as raw strings. GameData.ParseSceneConfig fills it, and getSceneItem
/// finds it by Id.
/// </summary>
public class SceneConfigProperty
{
    public int Id { get; set; }
    public string Name { set; get; }
    public int RequireCollection { set; get; }

    // 颜色1
    public int Factor1 { set; get; }
    // 颜色2
    public float Factor2 { set; get; }

    public string Egg_1 { set; get; }
    public string Egg_2 { set; get; }
    public string Egg_3 { set; get; }
    public string Egg_4 { set; get; }
    public string Egg_5 { set; get; }
    public string Egg_6 { set; get; }
    public string Egg_7 { set; get; }
    public string Egg_8 { set; get; }
    public string Egg_9 { set; get; }
    public string Egg_10 { set; get; }
    public string Egg_11 { set; get; }
    public string Egg_12 { set; get; }
    public string Egg_13 { set; get; }
}
