/*
 * Tests CalculationService and SpreadSheetManager against the calculation server and the database.
 * In that database, the sales-key application has inputs Amount1 and Amount2 and an output Total.
 * Request builds a one-cell input range for each argument, and Total pulls the single cell of the
 * Total output out of a result. The Service collection makes xUnit run these tests one at a time,
 * not in parallel with the others in that collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Valnelin.SpreadsheetWEB.Framework.Entities;
using Xunit;

namespace SpreadsheetWebIO.Tests
{
    [Collection("Service")]
    public class CalculationServiceTests
    {
        static WebServiceRequest Request(params object[] inputs)
        {
            // Each input becomes a 1 by 1 range. For example, Request("2", 3.5) gives Amount1 =
            // [["2"]] and Amount2 = [[3.5]].
            return new WebServiceRequest("", "sales-key",
                inputs.Select((input, i) => new Ranges { Name = "Amount" + (i + 1), Value = new object[][] { new object[] { input } } }).ToArray(),
                new[] { "Total" });
        }

        static object Total(WebServiceResult result)
        {
            return ((object[][])result.OutputRanges.Single(range => range.Name == "Total").Value)[0][0];
        }

        [Fact]
        public void GetResult_ReturnsTheSumOfTheInputsUnderTheOutputName()
        {
            WebServiceResult result = new CalculationService().GetResult(Request("2", 3.5));

            // String and number inputs both count, so "2" plus 3.5 gives 5.5.
            Assert.Equal(5.5, Total(result));
            Assert.Equal("1", result.Entity.ApplicationId);
        }

        [Fact]
        public void GetResultJ_ReturnsTheSumOfTheInputLists()
        {
            WebServiceResult result = new CalculationService().GetResultJ("sales-key", new List<string> { "Amount1", "Amount2" },
                new List<string[][]> { new[] { new[] { "4" } }, new[] { new[] { "1.25" } } }, new[] { "Total" });

            Assert.Equal(5.25, Total(result));
        }

        [Fact]
        public void GetNames_ReturnsTheWorkbookNamesOfAnActiveApplicationOnly()
        {
            Names[] names = new CalculationService().GetNames("sales-key");

            Assert.Equal(new[] { "Amount1:Input", "Amount2:Input", "Total:Output" }, names.Select(name => name.Name + ":" + name.Type));
            // retired-key belongs to an application that is not active, and no-such-key matches
            // none; both give null, not an empty array.
            Assert.Null(new CalculationService().GetNames("retired-key"));
            Assert.Null(new CalculationService().GetNames("no-such-key"));
        }

        // a cached answer is the very object that the first call returned
        [Theory]
        [InlineData("Never", null, false)]
        [InlineData("Always", null, true)]
        [InlineData("ByUserSelection", false, true)]
        [InlineData("ByUserSelection", true, false)]
        [InlineData("ByUserSelection", null, false)]
        public void GetResult_CachesAsProcessCachingSays(string processCaching, bool? disableCache, bool cached)
        {
            using (ServiceFixture.Setting("ProcessCaching", processCaching))
            {
                // Folding the case into the session id, as in "ByUserSelectionFalse1", keeps the
                // cases from sharing a cached answer. The length of that string, 21 here, is also
                // the single input and the expected Total.
                string input = processCaching + disableCache + "1";
                WebServiceResult[] results = new WebServiceResult[2];
                for (int i = 0; i < 2; i++)
                {
                    WebServiceRequest request = Request(input.Length);
                    request.Details = new ProcessRequestDetails { UserSessionID = input };
                    // When disableCache is null, the request has no Entity at all.
                    if (disableCache != null)
                        request.Entity = new ApplicationEntity { DisableCache = disableCache.Value };
                    results[i] = new CalculationService().GetResult(request);
                }

                Assert.Equal(cached, ReferenceEquals(results[0], results[1]));
                // Cached or not, the second answer must still carry the right total.
                Assert.Equal((double)input.Length, Total(results[1]));
            }
        }

        [Fact]
        public void SpreadSheetManager_SkipsUnusableAddressesAndSharesTheServers()
        {
            // The list mixes an entry that is not an address with two addresses on port 1; only
            // the choice of server is checked.
            using (ServiceFixture.Setting("RemotingServers", "not an address;http://127.0.0.1:1/a;http://127.0.0.1:1/b"))
            {
                SpreadSheetManager manager = new SpreadSheetManager();
                string[] servers = Enumerable.Range(0, 3).Select(i => manager.GetAvailableServer("", "", "")).ToArray();
                // With an empty user, the three picks cover both addresses; with a user and a
                // session, all three picks give the same one.
                string[] userServers = Enumerable.Range(0, 3).Select(i => manager.GetAvailableServer("user", "session", "")).ToArray();

                Assert.Equal(new[] { "http://127.0.0.1:1/a", "http://127.0.0.1:1/b" }, servers.Distinct().OrderBy(server => server));
                Assert.Single(userServers.Distinct());
            }
        }

        [Fact]
        public void GetResult_WithoutAUsableServer_AsksToCheckRemotingServers()
        {
            using (ServiceFixture.Setting("RemotingServers", "not an address"))
            {
                // When no entry is usable, GetResult throws a plain Exception, not a subclass,
                // with this message.
                Exception error = Assert.Throws<Exception>(() => new CalculationService().GetResult(Request(1)));

                Assert.Equal("Please check appSettings: RemotingServers", error.Message);
            }
        }
    }
}
