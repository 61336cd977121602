// The language table's rules: the current language's column, English where a cell is empty.
using System;
using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class LangTests
    {
        [Fact]
        public void WordsComeFromTheCurrentLanguagesColumn()
        {
            string resources = Path.Combine(Path.GetTempPath(), "lang-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(resources, "Data"));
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
            }
            finally
            {
                Directory.Delete(resources, true);
            }
        }
    }
}
