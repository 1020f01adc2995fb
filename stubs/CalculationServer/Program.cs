// Stand-in for the calculation server (a spreadsheet engine, not rebuilt here): a console program
// that hosts, over WCF on BasicHttpBinding, the five operations of ISpreadsheetService that
// SpreadsheetWebIO calls. Its workbooks come from Workbooks.txt; every output is the sum of the inputs.
using System;
using System.Configuration;
using System.ServiceModel;
using System.Threading;

namespace CalculationServer
{
    public class Program
    {
        static void Main(string[] args)
        {
            string address = args.Length > 0 ? args[0] : ConfigurationManager.AppSettings["Address"];
            using (ServiceHost host = Start(address))
            {
                Console.WriteLine("Calculation server stand-in listening at " + address);
                Thread.Sleep(Timeout.Infinite);
            }
        }

        public static ServiceHost Start(string address)
        {
            ServiceHost host = new ServiceHost(typeof(SpreadsheetService), new Uri(address));
            host.AddServiceEndpoint(typeof(ISpreadsheetService), new BasicHttpBinding(), "");
            host.Open();
            return host;
        }
    }
}
