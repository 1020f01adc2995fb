/*
 * Tests CalculationService's queries over saved records: consolidation rows, the field list,
 * grouped aggregation, per-cell aggregation of merged saving cells, credential checks, per-user
 * row filtering and request logging. The tests share the fixture's SQLite database. Tests that
 * change it, by adding records or renaming the log table, undo the change in a finally block so
 * the other tests still see only the sample rows. Rows flattens nested results into one string so
 * they can be compared in a single assertion.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Valnelin.SpreadsheetWEB.Framework.Entities;
using Xunit;
using OperationTypes = Valnelin.SpreadsheetWEB.Framework.Entities.Operations.OperationTypes;

namespace SpreadsheetWebIO.Tests
{
    // against the sample rows: records 1 and 3 saved by admin (ViewAllData), record 2 by clerk
    [Collection("Service")]
    public class SavedDataTests
    {
        /// <summary>
        /// Both credentials belong to application 1, whose records hold the sample rows.
        /// </summary>
        static SafeCredential Admin = new SafeCredential { ApplicationId = "1", Username = "admin", Password = "admin-pass" };
        static SafeCredential Clerk = new SafeCredential { ApplicationId = "1", Username = "clerk", Password = "clerk-pass" };

        /// <summary>
        /// Joins the cells of a row with commas and the rows with semicolons, so
        /// [[North,100],[South,40]] becomes "North,100;South,40".
        /// </summary>
        static string Rows(List<List<object>> rows)
        {
            return string.Join(";", rows.Select(row => string.Join(",", row)));
        }

        [Fact]
        public void GetConsolidationData_ReturnsTheFieldsOfEveryRecord()
        {
            // Expects one row per record, in the order North 100, South 40, North 60, with the
            // fields in the order they were requested.
            Assert.Equal("North,100;South,40;North,60", Rows(new CalculationService().GetConsolidationData(Admin, new List<string> { "Region", "Amount" })));
        }

        [Fact]
        public void GetFieldList_ReturnsTheSavedFieldNames()
        {
            // Expects each saved field name once, in alphabetical order.
            Assert.Equal(new[] { "Amount", "Cells", "Region" }, new CalculationService().GetFieldList(Admin));
        }

        /// <summary>
        /// North holds 100 and 60, and South holds only 40. So Sum gives 160, Average 80, Count 2,
        /// Max 100 and Min 60 for North, while every operation gives South 40, or 1 for Count.
        /// </summary>
        [Theory]
        [InlineData(OperationTypes.Sum, "North,160;South,40")]
        [InlineData(OperationTypes.Average, "North,80;South,40")]
        [InlineData(OperationTypes.Count, "North,2;South,1")]
        [InlineData(OperationTypes.Max, "North,100;South,40")]
        [InlineData(OperationTypes.Min, "North,60;South,40")]
        public void GetData_AggregatesTheQueryFieldByTheMatrixField(OperationTypes operation, string expected)
        {
            // This overload takes the username, password and application id as separate strings
            // rather than as a SafeCredential.
            Assert.Equal(expected, Rows(new CalculationService().GetData("admin", "admin-pass", "1", "Amount", operation, "Region")));
        }

        /// <summary>
        /// Each position in the Cells lists is aggregated across the three records. For example,
        /// sums of 12 and 18 over three records give averages of 4 and 6, and Count is 3 at both
        /// positions.
        /// </summary>
        [Theory]
        [InlineData(OperationTypes.Sum, new[] { 12.0, 18 })]
        [InlineData(OperationTypes.Average, new[] { 4.0, 6 })]
        [InlineData(OperationTypes.Count, new[] { 3.0, 3 })]
        [InlineData(OperationTypes.Max, new[] { 5.0, 10 })]
        [InlineData(OperationTypes.Min, new[] { 3.0, 2 })]
        public void GetAggregatedData_AggregatesEachMergedSavingCell(OperationTypes operation, double[] expected)
        {
            Assert.Equal(expected, new CalculationService().GetAggregatedData(Admin, "Cells", operation));
        }

        [Fact]
        public void GetAggregatedData_StartsFromTheFirstRecordThatHoldsTheField()
        {
            // Application 2 gets records 4 and 5, and only record 5 holds Cells, with the single
            // value 7. A Min of exactly [7] shows that record 4, which lacks the field, adds
            // nothing to the result.
            ServiceFixture.Execute("INSERT INTO Records VALUES (4, 2, 'admin'), (5, 2, 'admin'); INSERT INTO RecordValues VALUES (5, 'Cells', " +
                "'<MergedSavingCells><Cells><MergedSavingCell><Value>7</Value></MergedSavingCell></Cells></MergedSavingCells>')");
            try
            {
                SafeCredential info = new SafeCredential { ApplicationId = "2", Username = "admin", Password = "admin-pass" };
                Assert.Equal(new[] { 7.0 }, new CalculationService().GetAggregatedData(info, "Cells", OperationTypes.Min));
            }
            finally
            {
                // Removes every row above id 3 so the shared database goes back to the sample
                // records, even if the assertion failed.
                ServiceFixture.Execute("DELETE FROM RecordValues WHERE intRecordId > 3; DELETE FROM Records WHERE intRecordId > 3");
            }
        }

        [Fact]
        public void WrongPassword_GivesEmptyLists()
        {
            // A wrong password makes each of the four queries return an empty list rather than
            // throw.
            SafeCredential wrong = new SafeCredential { ApplicationId = "1", Username = "admin", Password = "wrong" };
            CalculationService service = new CalculationService();

            Assert.Empty(service.GetConsolidationData(wrong, new List<string> { "Region" }));
            Assert.Empty(service.GetFieldList(wrong));
            Assert.Empty(service.GetData("admin", "wrong", "1", "Amount", OperationTypes.Sum, "Region"));
            Assert.Empty(service.GetAggregatedData(wrong, "Cells", OperationTypes.Sum));
        }

        [Fact]
        public void UserWithoutViewAllData_SeesOnlyOwnRecords()
        {
            CalculationService service = new CalculationService();

            // The clerk lacks ViewAllData, so only record 2 (South 40) shows up. The Max of its
            // own cells, 5 and 2, is just those values.
            Assert.Equal("South,40", Rows(service.GetConsolidationData(Clerk, new List<string> { "Region", "Amount" })));
            Assert.Equal("South,40", Rows(service.GetData("clerk", "clerk-pass", "1", "Amount", OperationTypes.Sum, "Region")));
            Assert.Equal(new[] { 5.0, 2 }, service.GetAggregatedData(Clerk, "Cells", OperationTypes.Max));
        }

        [Fact]
        public void EachWebMethod_WritesItsRequestLogEntry()
        {
            // SQLite returns COUNT(*) as a long, which is why the result is cast.
            long before = (long)ServiceFixture.Execute("SELECT COUNT(*) FROM WebServiceLog");

            new CalculationService().GetFieldList(Admin);

            Assert.Equal(before + 1, (long)ServiceFixture.Execute("SELECT COUNT(*) FROM WebServiceLog"));
            // Expects a single call to add exactly one log row. The row shows the user as
            // Anonymous and has an empty AppKey, because this call identifies the application by
            // its credential.
            Assert.Equal("WebServiceRequest Anonymous AppID: 1 AppName: Sales Calculator AppKey:  Method: GetFieldList",
                ServiceFixture.Execute("SELECT strOperation || ' ' || strUsername || ' ' || strDescription FROM WebServiceLog ORDER BY intLogId DESC LIMIT 1"));
        }

        [Fact]
        public void AFailureToLog_GoesToTheErrorLogAndTheCallGoesOn()
        {
            TextWriter standardError = Console.Error;
            StringWriter errors = new StringWriter();
            // Renaming the log table makes the log insert fail while everything else keeps
            // working. The finally block renames it back.
            ServiceFixture.Execute("ALTER TABLE WebServiceLog RENAME TO WebServiceLogAway");
            try
            {
                // Sends Console.Error to a StringWriter so the logged error text can be checked.
                // The original writer is restored afterwards.
                Console.SetError(errors);

                // GetNames still returns its three names even though logging failed.
                Assert.Equal(3, new CalculationService().GetNames("sales-key").Length);
                Assert.Contains("Error occured when trying to log Web Service Request (AppID: 1)", errors.ToString());
            }
            finally
            {
                Console.SetError(standardError);
                ServiceFixture.Execute("ALTER TABLE WebServiceLogAway RENAME TO WebServiceLog");
            }
        }
    }
}
