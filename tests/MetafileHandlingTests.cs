/*
 * Runs MetafileHandling.Execute in a new temporary directory to check the output file names, the
 * unit passed to the callback and the lifetime of the recording Graphics, then removes the
 * directory.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using Xunit;

namespace Zentelix.GraphicsLib.Tests
{
    public class MetafileHandlingTests
    {
        [Fact]
        public void ExecuteAddsEmfOnlyWithoutExtensionAndHandsOnGraphicsAndUnit()
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            try
            {
                var units = new List<GraphicsUnit>();
                // Without a unit argument the callback receives Inch; both chart and chart. end up
                // as chart.emf, while an existing .wmf extension is kept.
                foreach (var name in new[] { "chart", "chart.", "other.wmf" })
                {
                    MetafileHandling.Execute((g, u) => { Assert.NotNull(g); units.Add(u); }, Path.Combine(dir, name));
                }
                Graphics recorded = null;
                MetafileHandling.Execute((g, u) => { recorded = g; units.Add(u); }, Path.Combine(dir, "mm"), GraphicsUnit.Millimeter);
                // The recording Graphics is disposed when Execute returns.
                Assert.Throws<ArgumentException>(() => recorded.Clear(Color.White));

                Assert.Equal(new[] { "chart.emf", "mm.emf", "other.wmf" },
                    Directory.GetFiles(dir).Select(Path.GetFileName).OrderBy(f => f));
                Assert.Equal(new[] { GraphicsUnit.Inch, GraphicsUnit.Inch, GraphicsUnit.Inch, GraphicsUnit.Millimeter }, units.ToArray());
            }
            finally
            {
                // Recursive delete in finally clears the created metafiles even when an assertion
                // fails.
                Directory.Delete(dir, true);
            }
        }
    }
}
