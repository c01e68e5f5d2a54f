/*
 * Checks the idle farm scene by writing a save with Saved, starting the scene with Run and
 * stepping it with Lines. Each test then reads both the printed trace and live component state,
 * such as each house's chick count. House finds houses by the object name "house_" plus an index,
 * so these tests depend on those scene names.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class FarmTests : Play
{
    static Idle_HouseController House(int i) => Find("house_" + i).GetComponent<Idle_HouseController>();

    [Fact]
    public void ChicksGoBackToTheirHousesAndQueuedChicksMoveIntoBuiltHousesWithRoom()
    {
        Saved("A5=1", "A6=2", "C20=1");
        var output = Run("idle");
        Assert.Contains("[text] text_chicks: 1 / 5", output);
        Assert.Equal(1, House(1).chicks);
        Assert.Equal(new Vector3(0f, -95f, 0f), Idle_Controller.Instance.chicks[0].transform.position);
        // After three seconds the count rises from 1 to 3 and house 0 holds 2, so two chicks moved
        // in. One heart animation is printed per move, and Count matches only whole trimmed lines.
        output = Lines("wait 3");
        Assert.Contains("[text] text_chicks: 3 / 5", output);
        Assert.Equal(2, House(0).chicks);
        Assert.Equal(2, Count(output, "[anim] heart: HeartSpawn"));
        Lines("tap diamond_0");
        // This second Run restarts the scene on the same save, and both house counts must come
        // back unchanged.
        output = Run("idle");
        Assert.Contains("[text] text_chicks: 3 / 5", output);
        Assert.Equal(2, House(0).chicks);
        Assert.Equal(1, House(1).chicks);
    }

    static int Count(string text, string line) => text.Split('\n').Count(l => l.Trim() == line);

    [Fact]
    public void FullOrUnbuiltHousesTakeNoChick()
    {
        Saved("A6=7");
        Run("idle", "wait 4");
        // Three houses are read: the third stays at 0, and two of the seven chicks stay
        // unassigned.
        Assert.Equal(new[] { 2, 3, 0 }, Enumerable.Range(0, 3).Select(i => House(i).chicks));
        Assert.Equal(2, Idle_Controller.Instance.chicks.Count(c => !c.assigned));
    }

    [Fact]
    public void AChickSpawnsHopsThenWalksNearItsHouseFacingItsWay()
    {
        Saved("A5=1", "C20=0");
        var output = Run("idle", "wait 0.5");
        var chick = Idle_Controller.Instance.chicks[0];
        var body = chick.GetComponent<Rigidbody2D>();
        Assert.Contains("[anim] chick(Clone): ChickSpawn", output);
        Assert.Equal(RigidbodyConstraints2D.FreezeAll, body.constraints);
        Assert.True(body.lastForce.y > 0f);
        Assert.True(chick.firstGroundTouch);
        Lines("wait 1");
        Assert.Equal(RigidbodyConstraints2D.FreezeRotation, body.constraints);
        float house = House(0).transform.position.x;
        // The chick is sampled every 0.05 seconds for five seconds. At each step it must stay
        // within 40 units of its house's x, and whenever it moved, flipX must be true exactly when
        // it moved left.
        for (int i = 0; i < 100; i++)
        {
            float x = chick.transform.position.x;
            Lines("wait 0.05");
            float moved = chick.transform.position.x - x;
            Assert.InRange(chick.transform.position.x, house - 40f, house + 40f);
            if (moved != 0f)
                Assert.Equal(moved < 0f, chick.GetComponent<SpriteRenderer>().flipX);
        }
    }

    [Fact]
    public void TappingADiamondPaysOneForEachChickInTheHouseAndHidesItAfterAMoment()
    {
        Saved("A5=2", "C20=1", "C21=1", "D0=4");
        var output = Run("idle", "tap diamond_1");
        Assert.Contains("[text] text_diamonds: 6", output);
        Assert.Contains("[anim] diamond_1: claim", output);
        Assert.Equal("6", SavedValue("D0"));
        Assert.DoesNotContain("[hide] house_1_diamond_holder", Lines("wait 0.7"));
        Assert.Contains("[hide] house_1_diamond_holder", Lines("wait 0.1"));
    }
}
