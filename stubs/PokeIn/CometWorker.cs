// Stand-in for the PokeIn comet library (not served by any registry): only the call that
// SpreadsheetWebIO makes. It reads the current ASP.NET session, as the host stores it.
using System.Web;

namespace PokeIn.Comet
{
    public class CometWorker
    {
        public static object ReadSessionObject(string name)
        {
            HttpContext context = HttpContext.Current;
            if (context == null || context.Session == null)
                return null;
            return context.Session[name];
        }
    }
}
