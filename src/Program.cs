/*
 * Starts a WebServiceHost for GenericService, then blocks the main thread forever so the host
 * keeps serving requests.
 */
using System;
using System.ServiceModel.Web;
using System.Threading;

namespace LANVIREN
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            WebServiceHost host = new WebServiceHost(typeof(GenericService));
            host.Open();
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
