/*
 * Checks LogScale's value-to-pixel mapping, tick drawing and function plotting by rendering onto
 * new bitmaps, whose pixels start fully transparent, and reading back which pixels gained alpha.
 * Runs counts separate marks along a row or column and Rows lists the rows touched, so the tests
 * assert tick counts and vertical extent rather than exact pixels.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using Xunit;

namespace Zentelix.GraphicsLib.Tests
{
    public class LogScaleTests
    {
        [Fact]
        public void XAndYMapDecadesAndClampNonPositiveY()
        {
            using (var gr = Graphics.FromImage(new Bitmap(1, 1)))
            {
                var scale = new LogScale(gr,
                    new LogScale.Values(10, 1, 1000, 50), new LogScale.Values(200, 1, 1000, 50));
                // Each decade is 50 px: X(1) sits at the origin 10 since log10(1) is 0, X(10) one
                // decade right at 60, and Y runs upward, so Y(10) is 200 - 50 = 150.
                Assert.Equal(10f, scale.X(1), 3);
                Assert.Equal(60f, scale.X(10), 3);
                Assert.Equal(150f, scale.Y(10), 3);
                // Clamped to 0.0001 * min, four decades below min.
                Assert.Equal(400f, scale.Y(0), 3);
                Assert.Equal(400f, scale.Y(-5), 3);
            }
        }

        [Fact]
        public void DrawAxisXTicksEveryStepAndMaxOffTheGridWithLongPowersOf10()
        {
            using (var bitmap = new Bitmap(900, 40))
            using (var gr = Graphics.FromImage(bitmap))
            {
                // x maps to 10 + 300 * log10(x / 3), so 2000 lands near pixel 857 inside the
                // 900-pixel row; ticks rise from y 30, so row 28 crosses every tick while row 16
                // lies above the 8 px short ticks but within the 20 px long ones.
                new LogScale(gr, new LogScale.Values(10, 3, 2000, 300))
                    .DrawAxisX(Pens.Black, 30, 20, 8);
                // 3, 4..9, 10..90, 100..900, 1000 and 2000 reach the short length.
                Assert.Equal(27, Runs(Enumerable.Range(0, 900).Select(x => bitmap.GetPixel(x, 28))));
                // 10, 100 and 1000 alone reach the long length.
                Assert.Equal(3, Runs(Enumerable.Range(0, 900).Select(x => bitmap.GetPixel(x, 16))));
            }
        }

        [Fact]
        public void DrawAxisYWithoutShortLengthDrawsAllTicksLong()
        {
            using (var bitmap = new Bitmap(40, 300))
            using (var gr = Graphics.FromImage(bitmap))
            {
                new LogScale(gr, new LogScale.Values(0, 1, 10, 100), new LogScale.Values(250, 1, 100, 100))
                    .DrawAxisY(Pens.Black, 10, 20);
                // 1..9, 10..90 and 100 all reach x0 + w1 - 2.
                Assert.Equal(19, Runs(Enumerable.Range(0, 300).Select(y => bitmap.GetPixel(28, y))));
            }
        }

        [Fact]
        public void DrawCurveOnLogLogAxesSpacesPointsAndClipsToTheBand()
        {
            using (var bitmap = new Bitmap(301, 301))
            using (var gr = Graphics.FromImage(bitmap))
            {
                var scale = new LogScale(gr,
                    new LogScale.Values(0, 1, 1000, 100), new LogScale.Values(300, 1, 1000, 100));
                var xs = new List<double>();
                // Four samples over three decades are spaced evenly in log x, giving 1, 10, 100,
                // 1000; the last is compared exactly, so the end point must equal max. The clip
                // band starts at y 100 and is 100 high.
                scale.DrawCurve(x => { xs.Add(x); return x; }, 4, Pens.Black, 100, 100);

                Assert.Equal(4, xs.Count);
                Assert.Equal(10.0, xs[1], 6);
                Assert.Equal(100.0, xs[2], 6);
                Assert.Equal(1000.0, xs[3]);
                // The diagonal y = x is drawn only inside rows 100..200.
                var drawn = Rows(bitmap);
                Assert.Contains(150, drawn);
                Assert.True(drawn.All(y => y >= 100 && y <= 200));
                Assert.True(gr.Clip.IsInfinite(gr));
                // libgdiplus reads Default back as None; either way the AntiAlias used is reset.
                Assert.NotEqual(SmoothingMode.AntiAlias, gr.SmoothingMode);
            }
        }

        [Fact]
        public void DrawLinesOnLinearYUsesTheFunctionAsScreenY()
        {
            using (var bitmap = new Bitmap(301, 301))
            using (var gr = Graphics.FromImage(bitmap))
            {
                // With no y scale the function value is the screen row itself; SmoothingMode.None
                // keeps antialiasing from tinting neighbouring rows, so only row 50 is marked.
                new LogScale(gr, new LogScale.Values(0, 1, 1000, 100))
                    .DrawLines(x => 50, 5, Pens.Black, mode: SmoothingMode.None);
                Assert.Equal(new[] { 50 }, Rows(bitmap));
            }
        }

        /// <summary>
        ///   描画された画素の連続を数える
        /// </summary>
        static int Runs(IEnumerable<Color> line)
        {
            int runs = 0;
            bool inRun = false;
            foreach (var c in line)
            {
                // A run starts at a drawn pixel that follows a transparent one.
                if (c.A != 0 && !inRun) ++runs;
                inRun = c.A != 0;
            }
            return runs;
        }

        /// <summary>
        ///   描画された画素を含む行を返す
        /// </summary>
        static int[] Rows(Bitmap bitmap)
        {
            return Enumerable.Range(0, bitmap.Height)
                .Where(y => Enumerable.Range(0, bitmap.Width).Any(x => bitmap.GetPixel(x, y).A != 0))
                .ToArray();
        }
    }
}
