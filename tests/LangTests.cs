// The language table's rules: the current language's column, English where a cell is empty, and
// the number and time formats shown on screen.
using System;
using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Checks the Lang type against a small language table written to a temporary resources folder.
    /// Each word comes from the current language's column, an empty cell falls back to the English
    /// column, a missing ID shows as "#" and the ID, and numbers and times are formatted for the
    /// screen.
    /// </summary>
    public class LangTests
    {
        [Fact]
        public void WordsComeFromTheCurrentLanguagesColumnAndNumbersAreShortened()
        {
            string resources = Path.Combine(Path.GetTempPath(), "lang-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(resources, "Data"));
            // Row 2's Japanese cell is empty, and its English cell is quoted because it holds a
            // comma; no row 3 exists.
            File.WriteAllText(Path.Combine(resources, "Data", "Localize.csv"), "ID,EN,JP\n1,One,Ichi\n2,\"Two, too\",\n");
            try
            {
                Engine.Reset(new EngineOptions { DataPath = resources, ResourcesPath = resources });
                var lang = new Lang(eLang.JP);
                Assert.Equal("Ichi", lang.Word(1));
                Assert.Equal("Two, too", lang.Word(2));
                Assert.Equal("#3", lang.Word(3));

                lang.Current = eLang.EN;
                Assert.Equal("One", lang.Word(1));

                Assert.Equal("999", lang.Unit(999));
                Assert.Equal("1.23K", lang.Unit(1234));
                // 45678 gives 45.6K rather than 45.7K, so the third digit is cut, not rounded.
                Assert.Equal("45.6K", lang.Unit(45678));
                Assert.Equal("-1.5M", lang.Unit(-1500000));
                Assert.Equal("1,234,567", lang.Gold(1234567));
                Assert.Equal("01:02:05", lang.TimeSecToHHMMSS(3725));
                Assert.Equal("01:30", lang.TimeMinToHHMM(90));
            }
            finally
            {
                Directory.Delete(resources, true);
            }
        }
    }
}
