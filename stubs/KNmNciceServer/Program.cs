// Stand-in for the Kactus application server: hosts KNmNciceService (IKNmNciceWCF)
// with WCF's ServiceHost on net.tcp://localhost:PORT/KNmNcice until it is killed.
using System;
using System.ServiceModel;
using System.Threading;
using KNmNciceBD.ServiceReference;

namespace KNmNciceServer
{
    public class Program
    {
        public static ServiceHost Abre(int puerto)
        {
            var host = new ServiceHost(typeof(KNmNciceService));
            host.AddServiceEndpoint(typeof(IKNmNciceWCF), new NetTcpBinding(), "net.tcp://localhost:" + puerto + "/KNmNcice");
            host.Open();
            return host;
        }

        static void Main(string[] args)
        {
            int puerto = args.Length > 0 ? int.Parse(args[0]) : 8523;
            Abre(puerto);
            Console.WriteLine("KNmNciceServer escucha en net.tcp://localhost:" + puerto + "/KNmNcice");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
