/*
 * Tests SSWebEngine against the shared "Service" collection fixture, which builds one database and
 * one calculation server for every test class in the collection. They cover reading an
 * application's settings, computing outputs from inputs, saving and re-reading records, and how
 * server error messages reach the caller. Each test makes its own engine, but saved records stay
 * in the shared database for the rest of the run.
 */
using System;
using System.Collections.Generic;
using Xunit;

namespace SpreadsheetWebIO.Tests
{
    // outside a web request there is no session, so SSWebUser is null and calls go as user ""
    [Collection("Service")]
    public class SSWebEngineTests
    {
        /// <summary>
        /// Builds a Region and Amount record. It serves both as the payload that is saved and as
        /// the full result that ReadValues is expected to return.
        /// </summary>
        static Dictionary<string, string> Fields(string region, string amount)
        {
            return new Dictionary<string, string> { { "Region", region }, { "Amount", amount } };
        }

        [Fact]
        public void GetWizardSettings_ReturnsTheApplicationsSettings()
        {
            Assert.NotNull(new SSWebEngine().GetWizardSettings("client", "sales-key"));
        }

        [Fact]
        public void GetValues_ReturnsTheOutputsForTheInputs()
        {
            // The output dictionary names the wanted outputs with empty values, and they come back
            // filled in. Here inputs 7 and 8 give a Total of 15.
            Dictionary<string, string> outputs = new SSWebEngine().GetValues("client", "sales-key",
                new Dictionary<string, string> { { "Amount1", "7" }, { "Amount2", "8" } }, new Dictionary<string, string> { { "Total", "" } });

            Assert.Equal("15", outputs["Total"]);
        }

        [Fact]
        public void SaveValues_MakesANewRecordForRecordIdZero()
        {
            SSWebEngine engine = new SSWebEngine();

            // A record id of 0 asks for a new record, so two saves with 0 must return two
            // different positive ids.
            int first = engine.SaveValues("client", "test", "sales-key", 0, "Save", Fields("East", "1"));
            int second = engine.SaveValues("client", "test", "sales-key", 0, "Save", Fields("East", "2"));

            Assert.True(first > 0);
            Assert.NotEqual(first, second);
        }

        [Fact]
        public void ReadValues_ReturnsWhatSaveValuesStored()
        {
            SSWebEngine engine = new SSWebEngine();
            int recordId = engine.SaveValues("client", "test", "sales-key", 0, "Save", Fields("West", "5"));
            // Saving again under the returned id with only Amount changes that field. Region from
            // the first save is kept, so the full read gives West and 6.
            engine.SaveValues("client", "test", "sales-key", recordId, "Save", new Dictionary<string, string> { { "Amount", "6" } });

            // With a null field dictionary every stored field is returned. Passing a dictionary
            // that holds only Amount limits the result to that key.
            Assert.Equal(Fields("West", "6"), engine.ReadValues("client", "sales-key", recordId, null, false, false));
            Assert.Equal(new Dictionary<string, string> { { "Amount", "6" } },
                engine.ReadValues("client", "sales-key", recordId, new Dictionary<string, string> { { "Amount", "" } }, false, false));
        }

        [Fact]
        public void AMessageFromTheServer_IsThrown()
        {
            SSWebEngine engine = new SSWebEngine();

            // Assert.Throws<Exception> matches only the exact Exception type, so the server's
            // message must arrive unchanged in a plain Exception.
            Assert.Equal("Unknown application key", Assert.Throws<Exception>(() => engine.GetWizardSettings("client", "no-such-key")).Message);
            Assert.Equal("Record 99999 not found", Assert.Throws<Exception>(() => engine.SaveValues("client", "test", "sales-key", 99999, "Save", Fields("x", "1"))).Message);
            Assert.Equal("Record 99999 not found", Assert.Throws<Exception>(() => engine.ReadValues("client", "sales-key", 99999, null, true, false)).Message);
        }
    }
}
