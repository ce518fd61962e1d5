/*
 * Round-trips the program's settings through ModelAdapterBase, which saves a ViewModel to an XML
 * file and loads it back. It also checks that a missing or malformed file loads as null. Each test
 * uses a fresh temp path, so the tests don't see each other's files.
 */
using System;
using System.IO;
using Jalvirio.Diagramer.Application.Model;
using Jalvirio.Diagramer.Common;
using Xunit;

namespace Fdm.Tests.Common
{
    public class ModelAdapterBaseTests
    {
        private static string NewPath()
        {
            return Path.Combine(Path.GetTempPath(), "Settings-" + Guid.NewGuid().ToString("N") + ".xml");
        }

        [Fact]
        public void TheProgramsSettingsAreSavedAndLoadedBack()
        {
            var adapter = new ModelAdapterBase(NewPath(), false);
            var model = new ViewModel { ExportFilePath = "/data/export", OpenPathAfterExport = false, MaxLogFileSize = 2000000 };

            Assert.True(adapter.Save(model));
            var loaded = adapter.Load<ViewModel>();

            Assert.Equal("/data/export", loaded.ExportFilePath);
            Assert.False(loaded.OpenPathAfterExport);
            Assert.Equal(2000000, loaded.MaxLogFileSize);
        }

        [Fact]
        public void MissingOrBrokenSettingsLoadAsNothing()
        {
            var path = NewPath();
            var adapter = new ModelAdapterBase(path, false);
            Assert.Null(adapter.Load<ViewModel>());

            // The root element is never closed and the size is not a number, so the broken file
            // must load as null rather than throw.
            File.WriteAllText(path, "<AppSettings><MaxLogFileSize>many</MaxLogFileSize>");
            Assert.Null(adapter.Load<ViewModel>());
        }
    }
}
