using System.ServiceModel;

namespace KactusDiscovery
{
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string pStServidor, string pStServicio)
        {
            var factory = new ChannelFactory<T>(new NetTcpBinding(), "net.tcp://" + pStServidor + "/" + pStServicio);
            Channel = factory.CreateChannel();
        }
    }
}
