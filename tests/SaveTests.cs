/*
 * Checks that every SavingScript field survives a restart and that the gift timer ticks. Fields
 * are set through reflection, saved with SaveAllData, and compared as strings after a second Run.
 */
using System.Linq;
using System.Reflection;
using Xunit;

public class SaveTests : Play
{
    [Fact]
    public void EveryFieldSurvivesARestart()
    {
        Run("map");
        var fields = typeof(SavingScript).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly);
        // Each public int and each slot of every int array gets the next number from 2, so no two
        // saved values match.
        int value = 2;
        foreach (var field in fields)
        {
            if (field.FieldType == typeof(int))
                field.SetValue(Saving, value++);
            else
                foreach (var i in Enumerable.Range(0, ((int[])field.GetValue(Saving)).Length))
                    ((int[])field.GetValue(Saving))[i] = value++;
        }
        Saving.targetLvl = 4;
        var before = fields.Select(f => f.GetValue(Saving) is int[] slots ? string.Join(",", slots) : f.GetValue(Saving).ToString()).ToList();
        Saving.SaveAllData();
        Run("map");
        Assert.Equal(before, fields.Select(f => f.GetValue(Saving) is int[] slots ? string.Join(",", slots) : f.GetValue(Saving).ToString()));
    }

    [Fact]
    public void TheGiftTimerFallsOnceASecondAndRaisesItsEventEachSecond()
    {
        Saved("A8=2");
        Run("idle");
        int raised = 0;
        SavingScript.Delegate count = () => raised++;
        SavingScript.giftTimerEvent += count;
        try
        {
            Lines("wait 1.5");
            Assert.Equal(1, Saving.timerGift);
            Lines("wait 2");
        }
        finally
        {
            // The event is static, so the handler is removed in finally to keep it from counting
            // in later tests.
            SavingScript.giftTimerEvent -= count;
        }
        // From A8=2 the timer reads 1 after 1.5 seconds and 0 after 3.5, while the event is raised
        // three times.
        Assert.Equal(0, Saving.timerGift);
        Assert.Equal(3, raised);
    }
}
