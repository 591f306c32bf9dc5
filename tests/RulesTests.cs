/*
 * Checks SceneController's static spawn rules directly: SetSpawnChances fills SpawnChance for the
 * current Stage, and Int2EnemyIndex maps a roll from 1 to 100 onto those chances. Stage is shared
 * static state, so each test sets it before reading a table.
 */
using Xunit;

/// <summary>The rules that the stages rest on, as SceneController writes them.</summary>
public class RulesTests {
    [Fact]
    public void SpawnBandsMapRollsToEnemiesAndEachBandHoldsItsTop() {
        SceneController.Stage = 1;
        SceneController.SetSpawnChances();
        // Stage 1 bands: 30, 21, 20, 10, 10, 6, 3.
        int[] rolls = { 1, 29, 31, 50, 52, 70, 72, 80, 82, 90, 92, 96, 98, 100 };
        int[] enemies = { 0, 0, 1, 1, 2, 2, 3, 3, 4, 4, 5, 5, 6, 6 };
        for (int i = 0; i < rolls.Length; i++)
            Assert.Equal(enemies[i], SceneController.Int2EnemyIndex(rolls[i]));
        // 91 and 97 are the tops of bands 4 and 5, and each stays in its band.
        Assert.Equal(4, SceneController.Int2EnemyIndex(91));
        Assert.Equal(5, SceneController.Int2EnemyIndex(97));
    }

    [Fact]
    public void SpawnTablesSumTo100AndStages10To14KeepThePreviousTable() {
        for (int stage = 1; stage <= 20; stage++) {
            SceneController.Stage = stage;
            SceneController.SetSpawnChances();
            int sum = 0;
            foreach (int chance in SceneController.SpawnChance)
                sum += chance;
            Assert.Equal(100, sum);
        }
        SceneController.Stage = 9;
        SceneController.SetSpawnChances();
        // Clone keeps the stage 9 values fixed while later calls set new tables.
        int[] stage9 = (int[])SceneController.SpawnChance.Clone();
        for (int stage = 10; stage <= 14; stage++) {
            SceneController.Stage = stage;
            SceneController.SetSpawnChances();
            Assert.Equal(stage9, SceneController.SpawnChance);
        }
        SceneController.Stage = 15;
        SceneController.SetSpawnChances();
        Assert.NotEqual(stage9, SceneController.SpawnChance);
    }

    [Fact]
    public void RandomRangeExceptNeverGivesTheExceptedValue() {
        for (int i = 0; i < 1000; i++) {
            int value = SceneController.RandomRangeExcept(0, 3, 1);
            Assert.True(value == 0 || value == 2);
        }
    }
}
