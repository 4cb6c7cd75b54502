/*
 * Checks that the access server progress list shows one row per live, upgraded access server prop,
 * and that the connection point lookups in Utils find points by position and by whether they are
 * connected. Every test shares one World and one list element; props are added through addServer
 * and read back through shownRows, which refreshes the list on each call.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UIElements;
using Xunit;

public unsafe class WorldTests {
    private readonly World world = new();
    private readonly AccessServerProgressListElement list = new AccessServerProgressListElement.UxmlFactory().Create();

    /// <summary>
    /// Returns the pointer so a test can later free the prop or change its fields.
    /// </summary>
    private Prop* addServer(SectorId sector, ulong nextLevelUpTick, int lastEffort) {
        var prop = world.props.allocate();
        prop->prototypeId = PropPrototypeId.AccessServer;
        prop->upgraded = true;
        prop->data.accessServer = new AccessServerData { sector = sector, nextLevelUpTick = nextLevelUpTick, lastEffort = lastEffort };
        return prop;
    }

    /// <summary>
    /// UpdateElement runs first, so each call reflects the world as it is now; rows set to display
    /// None are skipped because surplus rows stay in the list hidden.
    /// </summary>
    private List<string> shownRows() {
        list.UpdateElement(world);
        var shown = new List<string>();
        for (var i = 0; i < list.childCount; i++) {
            var row = list.ElementAt(i);
            if (row.style.display == DisplayStyle.None) continue;
            shown.Add($"{((Label)row.ElementAt(0)).text}: {((Label)row.ElementAt(1)).text}");
        }
        return shown;
    }

    [Fact]
    public void AccessServerRowsShowEachSectorsProgressInSectorOrder() {
        world.data.currentTick = 1000;
        // Index n-1 holds sector n's level; level 7 shows as MAX instead of a level and time.
        world.data.sectorAccessLevels[0] = 7;
        world.data.sectorAccessLevels[1] = 2;
        world.data.sectorAccessLevels[2] = 3;
        world.data.sectorAccessLevels[3] = 1;
        addServer(SectorId.Sector4, 1300, 5);
        addServer(SectorId.Sector2, ulong.MaxValue, 5);
        addServer(SectorId.Sector3, 1300, 0);
        addServer(SectorId.Sector1, 1300, 5);
        // Rows come out in sector order, not in allocation order. An unreachable level-up tick or
        // a last effort of zero both show IDLE. Sector 4 has 1300 - 1000 = 300 ticks left, shown
        // as 5s.
        Assert.Equal(new[] { "SECTOR 1: MAX", "SECTOR 2 — LV 2: IDLE", "SECTOR 3 — LV 3: IDLE", "SECTOR 4 — LV 1: 5s" }, shownRows());

        world.data.currentTick = 2000;
        // Once the current tick passes 1300, the time shows 0s.
        Assert.Equal("SECTOR 4 — LV 1: 0s", shownRows()[3]);
    }

    [Fact]
    public void AccessServerListSkipsFreedOtherAndNotUpgradedProps() {
        world.props.free(addServer(SectorId.Sector1, 1300, 5));
        addServer(SectorId.Sector2, 1300, 5)->prototypeId = PropPrototypeId.None;
        addServer(SectorId.Sector3, 1300, 5)->upgraded = false;
        addServer(SectorId.Sector4, ulong.MaxValue, 5);
        // Only the fourth prop qualifies; its level is 0 because no sector level was set.
        Assert.Equal(new[] { "SECTOR 4 — LV 0: IDLE" }, shownRows());
    }

    [Fact]
    public void AccessServerListHidesSurplusRowsAndShowsThemAgain() {
        var first = addServer(SectorId.Sector1, ulong.MaxValue, 5);
        var second = addServer(SectorId.Sector2, ulong.MaxValue, 5);
        Assert.Equal(2, shownRows().Count);
        world.props.free(first);
        world.props.free(second);
        Assert.Empty(shownRows());
        // Freeing the props hides their rows but keeps both elements.
        Assert.Equal(2, list.childCount);

        addServer(SectorId.Sector3, ulong.MaxValue, 5);
        addServer(SectorId.Sector1, ulong.MaxValue, 5);
        // The hidden rows are reused for the new props and sorted again.
        Assert.Equal(new[] { "SECTOR 1 — LV 0: IDLE", "SECTOR 3 — LV 0: IDLE" }, shownRows());
        Assert.Equal(2, list.childCount);
        Assert.Equal(2, world.props.slabs.size);
    }

    [Fact]
    public void ConnectionPointsAreFoundAtTheirPositionOnTheirProp() {
        // This prop fills slot 0, so the tested prop lands in slot 1, the slot each point's
        // propSlot refers to.
        world.props.allocate();
        var prop = world.props.allocate();
        prop->position = new Vec3f(5, 0, 0);
        ConnectionPoint* addPoint(float height) {
            var point = world.connectionPoints.allocate();
            point->propSlot = 1;
            point->offset = new Vec3f(0, height, 0);
            return point;
        }
        var loose = addPoint(1);
        var joined = addPoint(2);
        joined->connectedTo = addPoint(3);
        // The link goes both ways, so both points count as connected.
        joined->connectedTo->connectedTo = joined;

        // The point's position is the prop position plus its offset: (5,0,0) + (0,1,0).
        Assert.True(Utils.FindUnconnectedPointAt(world, new Vector3(5, 1, 0)) == loose);
        Assert.True(Utils.FindConnectedPointAt(world, new Vector3(5, 2, 0)) == joined);
        Assert.True(Utils.FindConnectedPointAt(world, new Vector3(5, 1, 0)) == null);
        Assert.True(Utils.FindUnconnectedPointAt(world, new Vector3(5, 2, 0)) == null);
        // 1.009 still matches and 1.011 does not, so the match tolerance lies between those
        // distances.
        Assert.True(Utils.FindUnconnectedPointAt(world, new Vector3(5, 1.009f, 0)) == loose);
        Assert.True(Utils.FindUnconnectedPointAt(world, new Vector3(5, 1.011f, 0)) == null);

        world.connectionPoints.free(loose);
        Assert.True(Utils.FindUnconnectedPointAt(world, new Vector3(5, 1, 0)) == null);
    }
}
