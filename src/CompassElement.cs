using UnityEngine;
using UnityEngine.UIElements;

/// <summary>
/// A horizontal compass strip that scrolls under a center-line indicator as the player
/// rotates, in the device's "water level" idiom. The viewport reveals 180° of the
/// surrounding world at all times; cardinal letters F/S/A/P fade and translate linearly
/// with horizontal angle so they travel at a constant rate.
/// </summary>
public class CompassElement : VisualElement {
    private static readonly (string label, float angle)[] Directions = {
        (label: "F", angle:   0f),
        (label: "S", angle:  90f),
        (label: "A", angle: 180f),
        (label: "P", angle: 270f),
    };

    private const float VisibleDegrees = 180f;

    private readonly Label[] _dirLabels;
    private readonly Label _substrateMarker;

    private Vector3 SubstrateMakerPosition = new(-106, 0, 81);

    public CompassElement() {
        AddToClassList("compass");
        style.overflow = Overflow.Hidden;
        style.position = Position.Relative;

        _dirLabels = new Label[Directions.Length];
        for (var i = 0; i < Directions.Length; i++) {
            var lbl = new Label(Directions[i].label);
            lbl.AddToClassList("compass-dir");
            lbl.style.position = Position.Absolute;
            Add(lbl);
            _dirLabels[i] = lbl;
        }

        _substrateMarker = new Label("*");
        _substrateMarker.AddToClassList("compass-marker");
        _substrateMarker.style.position = Position.Absolute;
        _substrateMarker.style.display = DisplayStyle.None;
        Add(_substrateMarker);

        // Graded tick lines in the style of water-level / compass display: dash height
        // tapers from a short stub at the outer edges to a tall center hash, doubled at
        // the center so the "north" reference reads as the device's straight reference
        // hash rather than another compass tick. All ten ticks live in a single flex row
        // so their tapered heights share one baseline.
        var line = new VisualElement();
        line.AddToClassList("compass-line");
        // Ten segments in one flex row. The numeric class suffix selects each dash's height,
        // tallest in the middle pair.
        int[] tickHeights = { 1, 2, 3, 4, 5, 5, 4, 3, 2, 1 };
        foreach (var h in tickHeights) {
            var seg = new VisualElement();
            seg.AddToClassList("compass-line-seg");
            seg.AddToClassList($"compass-line-seg-{h}");
            line.Add(seg);
        }
        Add(line);
    }

    public void UpdateElement(Transform playerTransform, bool showSubstrate) {
        float heading = playerTransform.eulerAngles.y;
        float width = resolvedStyle.width;
        float centerTarget = width / 2f;

        for (int i = 0; i < Directions.Length; i++) {
            float a = Directions[i].angle;
            // delta is the signed turn from heading to this direction.
            float delta = Mathf.DeltaAngle(heading, a);   // signed, in (-180, 180]
            float absDelta = Mathf.Abs(delta);
            float distRatio = absDelta / (VisibleDegrees / 2f); // 0 at center, 1 at edge

            // Exactly ±90° is excluded, so each label shows only strictly inside the half-circle.
            bool visible = distRatio < 1f;
            _dirLabels[i].style.display = visible ? DisplayStyle.Flex : DisplayStyle.None;
            if (visible) {
                // Linear map from -90..+90 degrees to 0..width. With width 200 and delta 45, left
                // is 150.
                _dirLabels[i].style.left = centerTarget + (delta / (VisibleDegrees / 2f) * centerTarget);
                // Opacity falls from 1 at the center to 0.15 at the edge.
                float alpha = 1f - distRatio * 0.85f;
                _dirLabels[i].style.opacity = alpha;
            }
        }

        if (showSubstrate) {
            Vector3 playerToSubstrate = SubstrateMakerPosition - playerTransform.position;

            // Atan2(x, z) measures from +Z toward +X, the same convention as eulerAngles.y, so the
            // two angles compare directly.
            float substrateAngle = Mathf.Atan2(playerToSubstrate.x, playerToSubstrate.z) * Mathf.Rad2Deg;
            if (substrateAngle < 0f) substrateAngle += 360f;

            float delta = Mathf.DeltaAngle(heading, substrateAngle);
            float absDelta = Mathf.Abs(delta);
            float distRatio = absDelta / (VisibleDegrees / 2f);

            bool visible = distRatio < 1f;
            _substrateMarker.style.display = visible ? DisplayStyle.Flex : DisplayStyle.None;
            if (visible) {
                _substrateMarker.style.left = centerTarget + (delta / (VisibleDegrees / 2f) * centerTarget);
                float alpha = 1f - distRatio * 0.85f;
                _substrateMarker.style.opacity = alpha;
            }
        }
        else {
            _substrateMarker.style.display = DisplayStyle.None;
        }
    }

    public new class UxmlFactory : UxmlFactory<CompassElement, UxmlTraits> { }
}
