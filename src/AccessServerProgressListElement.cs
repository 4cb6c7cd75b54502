/*
 * Builds a HUD list with one row per upgraded AccessServer prop, showing its sector, access level
 * and the time left until its next level. UpdateElement scans the world's prop slabs, sorts the
 * servers it finds by sector, grows the pooled rows through EnsureRowCount, fills the labels, then
 * hides any leftover rows. Rows are created once and reused, so the three lists stay index-aligned
 * and never shrink.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UIElements;

public class AccessServerProgressListElement : VisualElement {
    /// <summary>
    /// Levels at or above this show "MAX" instead of a countdown.
    /// </summary>
    private const int MAX_LEVEL = 7;

    private readonly List<VisualElement> rows = new();
    private readonly List<Label> keyLabels = new();
    private readonly List<Label> valueLabels = new();

    public AccessServerProgressListElement() {
        AddToClassList("access-server-progress-list");
    }

    /// <summary>
    /// Only adds rows, appending each row and its key and value labels at the same index in the
    /// parallel lists, which UpdateElement relies on.
    /// </summary>
    private void EnsureRowCount(int count) {
        while (rows.Count < count) {
            var row = new VisualElement();
            row.AddToClassList("hud-status-readout");
            var key = new Label();
            key.AddToClassList("status-key");
            row.Add(key);
            var value = new Label();
            value.AddToClassList("status-value");
            row.Add(value);
            Add(row);
            rows.Add(row);
            keyLabels.Add(key);
            valueLabels.Add(value);
        }
    }

    public unsafe void UpdateElement(World world) {
        var collected = new List<(SectorId sector, int currentLevel, ulong nextLevelUpTick, int lastEffort)>();
        for (var i = 0; i < world.props.slabs.size; i++) {
            var prop = world.props.slabs.get(i);
            if (!prop->slabHeader.allocated) continue;
            if (prop->prototypeId != PropPrototypeId.AccessServer) continue;
            if (!prop->getUpgraded()) continue;
            var sector = prop->data.accessServer.sector;
            collected.Add((sector,
                world.getSectorAccessLevel(sector),
                prop->data.accessServer.nextLevelUpTick,
                prop->data.accessServer.lastEffort));
        }

        // Sorting by sector keeps each sector on the same row between updates, whatever the slab
        // order.
        collected.Sort((a, b) => a.sector.CompareTo(b.sector));

        EnsureRowCount(collected.Count);

        for (var i = 0; i < collected.Count; i++) {
            var (sector, level, nextTick, lastEffort) = collected[i];
            var sectorName = Constants.sectorNames[(int)sector].ToUpper();
            if (level >= MAX_LEVEL) {
                keyLabels[i].text = sectorName;
                valueLabels[i].text = "MAX";
            } else {
                keyLabels[i].text = $"{sectorName} — LV {level}";
                if (nextTick == ulong.MaxValue || lastEffort == 0) {
                    valueLabels[i].text = "IDLE";
                } else {
                    // Ticks are divided by 60 to get seconds and clamped at zero once the tick has
                    // passed: nextTick 1000 at tick 400 gives 600 / 60 = 10 seconds.
                    var secsLeft = nextTick > world.data.currentTick ? (nextTick - world.data.currentTick) / 60.0 : 0.0;
                    valueLabels[i].text = GameHud.FormatStatusTime((float)secsLeft);
                }
            }
            rows[i].style.display = DisplayStyle.Flex;
        }

        for (var i = collected.Count; i < rows.Count; i++) {
            rows[i].style.display = DisplayStyle.None;
        }
    }

    public new class UxmlFactory : UxmlFactory<AccessServerProgressListElement, UxmlTraits> { }
}
