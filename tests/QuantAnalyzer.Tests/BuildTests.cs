/*
 * Loads three trades on two symbols and checks the overview's list of data items and its info
 * text.
 */
using Xunit;

namespace QuantAnalyzer.Tests
{
    public class BuildTests : Terminal
    {
        [Fact]
        public void DataItemsListThePortfolioAndEachSymbol()
        {
            Start(Deposit,
                Trade(2, "EURUSD", 0, "2020.01.06 10:00", "2020.01.08 16:30", 400),
                Trade(3, "GBPUSD", 1, "2020.02.03 08:15", "2020.02.05 12:00", -300),
                Trade(4, "EURUSD", 1, "2020.03.10 14:00", "2020.03.10 18:45", 150));

            var items = Get("overview/getDataItems?x=1");

            Assert.Equal("Portfolio,EURUSD,GBPUSD", (string)items["dataItems"]);
            // The Deposit row is not counted: three Trade rows give "3 trades".
            Assert.StartsWith("3 trades loaded", (string)items["info"]);
        }
    }
}
