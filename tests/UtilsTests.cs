/*
 * Table tests for Utils' formatting, colour and numeric helpers, each case pinning a boundary or a
 * sector.
 */
using UnityEngine;
using Xunit;

public class UtilsTests {
    /// <summary>
    /// A larger unit appears only above its size: 60 stays 60s and 3600 stays 60m 0s; zero hours
    /// and minutes are left out while zero seconds stay, as 86400 gives 24h 0s.
    /// </summary>
    [Theory]
    [InlineData(3661, "1h 1m 1s")]
    [InlineData(60, "60s")]
    [InlineData(61, "1m 1s")]
    [InlineData(3600, "60m 0s")]
    [InlineData(86400, "24h 0s")]
    [InlineData(86401, "1d 1s")]
    [InlineData(31536001, "1y 1s")]
    public void SecondsFormatWithStrictBoundaries(double seconds, string text) {
        Assert.Equal(text, Utils.formatSecondsAsTime(seconds));
    }

    /// <summary>
    /// Under a whole minute, even at 59.9, the status reads ready.
    /// </summary>
    [Theory]
    [InlineData(59.9, "Substrate ready")]
    [InlineData(60, "Substrate in 1m")]
    [InlineData(3600, "Substrate in 1h 0m")]
    [InlineData(90061, "Substrate in 1d 1h 1m")]
    public void SubstrateStatusCountsWholeMinutes(double seconds, string text) {
        Assert.Equal(text, Utils.FormatSubstrateRichPresenceStatus(seconds));
    }

    /// <summary>
    /// One hue for each 60-degree sector, each at the sector's midpoint, where the changing channel
    /// is 0.5.
    /// </summary>
    [Theory]
    [InlineData(30, 1, 0.5f, 0)]
    [InlineData(90, 0.5f, 1, 0)]
    [InlineData(150, 0, 1, 0.5f)]
    [InlineData(210, 0, 0.5f, 1)]
    [InlineData(270, 0.5f, 0, 1)]
    [InlineData(330, 1, 0, 0.5f)]
    public void HsvConvertsInEachHueSector(float hue, float r, float g, float b) {
        var color = Utils.HSVToRGB(hue, 1, 1);
        Assert.Equal((r, g, b, 1f), (color.r, color.g, color.b, color.a));
    }

    [Fact]
    public void NumericHelpers() {
        var grey = Utils.HSVToRGB(200, 0, 0.4f);
        Assert.Equal((0.4f, 0.4f, 0.4f), (grey.r, grey.g, grey.b));

        Assert.True(Utils.areColinear(Vector3.up, 2 * Vector3.up, 5 * Vector3.up));
        Assert.False(Utils.areColinear(Vector3.up, 2 * Vector3.up, Vector3.forward));

        // -1 mod 3 gives 2 here, where C#'s % gives -1; a zero divisor gives NaN.
        Assert.Equal(2.0, Utils.fmod(-1.0, 3.0));
        Assert.Equal(2f, Utils.fmod(-1f, 3f));
        Assert.True(double.IsNaN(Utils.fmod(1.0, 0.0)));

        // These reinterpret bits, not values: -0f is the sign bit alone.
        Assert.Equal(0x3F800000, Utils.reinterpretAsInt(1f));
        Assert.Equal(0x80000000u, Utils.reinterpretAsUInt(-0f));
        Assert.Equal(1f, Utils.reinterpretAsFloat(0x3F800000));
        Assert.Equal(-2f, Utils.reinterpretAsFloat(0xC0000000u));
    }
}
