/*
 * Checks DataManager on a fresh instance from TestWorld.NewDataManager. Three things are covered:
 * the cumulative experience table, the weighted draw that swaps the Random hero for a real one,
 * and the lookup that reads hero data from the backup list instead of the live list.
 */
using UnityEngine;
using Xunit;

public class DataManagerTests
{
    [Fact]
    public void ExpTableRunsTwentyPercentGrowthThenFivePercent()
    {
        var dm = TestWorld.NewDataManager();

        // The steps between entries are 50, 80 and 126. Each one is 1.2 times the previous step
        // plus 10 times its index: 50*1.2+20 = 80 and 80*1.2+30 = 126. The running sums give 130
        // and 256.
        Assert.Equal(new[] { 0, 50, 130, 256 }, dm._ExpTable[0..4]);
        // Entries run from index 0 to index 100.
        Assert.Equal(101, dm._ExpTable.Length);
        // From level 40 each step grows by 5% plus 10 per level.
        Assert.Equal((int)(dm._VarExpTable[39] * 1.05f) + 400, dm._VarExpTable[40]);
        // Each cumulative entry is the previous entry plus that level's step from _VarExpTable.
        Assert.Equal(dm._ExpTable[39] + dm._VarExpTable[40], dm._ExpTable[40]);
    }

    [Fact]
    public void RandomHeroIsPickedByWeightAndNeverWithWeightZero()
    {
        var dm = TestWorld.NewDataManager();
        // Entry 13 serves as the Random hero.
        var random = dm._CharacterInfoList[13];
        // A fixed seed makes the 300 draws repeatable.
        Random.InitState(7);
        var picked = new System.Collections.Generic.HashSet<CharacterType>();

        for (int i = 0; i < 300; i++)
        {
            // The draw replaces _CurrCharacterInfo, so Random has to be put back before every
            // call.
            dm._CurrCharacterInfo = random;
            dm.SetRandomCharTypeToCertainType();
            picked.Add(dm._CurrCharacterInfo._CharacterType);
            // The result is the list's own entry for the drawn type, not a separate object.
            Assert.Same(dm._CharacterInfoList.Find(c => c._CharacterType == dm._CurrCharacterInfo._CharacterType), dm._CurrCharacterInfo);
        }

        Assert.Contains(CharacterType.Ken, picked);
        Assert.Contains(CharacterType.Faye, picked);
        Assert.DoesNotContain(CharacterType.Aki, picked);
        Assert.DoesNotContain(CharacterType.Eri, picked);
        Assert.DoesNotContain(CharacterType.Hara, picked);
        Assert.DoesNotContain(CharacterType.Random, picked);
    }

    [Fact]
    public void GetCharInfoListReadsTheBackupListOnly()
    {
        var dm = TestWorld.NewDataManager();
        // Only the live list changes here, so the backup lookup below still reads Ken's STR as 4.
        dm._CharacterInfoList[0]._STR = 99;

        Assert.Equal(4, dm.GetCharInfoList(CharacterType.Ken)._STR);
        Assert.Same(dm._BackUpCharacterInfoList[12], dm.GetCharInfoList(CharacterType.Hara));
        // Chiho has no entry in the backup list, so the lookup gives null.
        Assert.Null(dm.GetCharInfoList(CharacterType.Chiho));
    }
}
