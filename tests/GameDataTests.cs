/*
 * Checks that GameData's Awake loads the tables, with their counts and sample rows, even in a
 * culture that writes decimal commas, and fills the collection lists from saved prefs. Parallel
 * runs are turned off for the whole assembly because the tests share static state such as Host and
 * PlayerPrefs.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameDataTests
{
    [Fact]
    public void AwakeLoadsTheShippedTables()
    {
        Host.Reset();
        GameObject go = new GameObject("GameData");
        // The object is left inactive so that Awake, which Unity defers until activation, runs
        // only after the lists and the ColectionItem1 pref are set.
        go.SetActive(false);
        GameData data = go.AddComponent<GameData>();
        data.lockCollections = new List<int>();
        data.allCollections = new List<int>();
        PlayerPrefs.SetInt("ColectionItem1", 1);
        // A device whose language writes a decimal comma reads the tables' dots all the same.
        TestGame.InGerman(() => go.SetActive(true));

        Assert.Equal(78, data.eggcConfig.Count);
        Assert.Equal(6, data.sceneConfig.Count);
        Assert.Equal(18, data.collectionConfig.Count);
        Assert.True(data.levelcConfig.Count >= 10);
        Assert.Equal(1.5f, data.getSceneItem(1).Factor2);
        Assert.Equal("egg_13", data.getSceneItem(6).Egg_13);
        Assert.Equal(0, data.getSceneItem(1).RequireCollection);
        Assert.InRange(data.getEggInfoWithID(28).Prob, 0f, 1f);
        Assert.Equal(10, data.getHatchInfoWithNum().CoolTime);
        Assert.Equal(2, data.getCollecttionItem(5).RequireLv);
        Assert.Equal(18, data.allCollections.Count);
        // Item 1 is saved as collected, so it must be missing from the locked list.
        Assert.DoesNotContain(1, data.lockCollections);
        Assert.Empty(Host.Errors);
    }
}
