// Plays the host's part for the calls that extension code makes: makes the four SSWebEngine calls
// against the calculation server stand-in and the database that start.sh runs, and prints the answers.
using System;
using System.Collections.Generic;
using SpreadsheetWebIO;

namespace SSWebEngineExample
{
    class Program
    {
        static void Main(string[] args)
        {
            string key = args.Length > 0 ? args[0] : "sales-key";
            SSWebEngine engine = new SSWebEngine();

            Console.WriteLine("GetWizardSettings: " + engine.GetWizardSettings("example", key));

            Dictionary<string, string> outputs = engine.GetValues("example", key,
                new Dictionary<string, string> { { "Amount1", "2" }, { "Amount2", "3" } }, new Dictionary<string, string> { { "Total", "" } });
            Console.WriteLine("GetValues: Amount1 2 + Amount2 3 = Total " + outputs["Total"]);

            int recordId = engine.SaveValues("example", "SSWebEngineExample", key, 0, "Save",
                new Dictionary<string, string> { { "Region", "East" }, { "Amount", "75" } });
            Console.WriteLine("SaveValues: record " + recordId);

            foreach (KeyValuePair<string, string> field in engine.ReadValues("example", key, recordId, null, false, false))
                Console.WriteLine("ReadValues: " + field.Key + " = " + field.Value);
        }
    }
}
