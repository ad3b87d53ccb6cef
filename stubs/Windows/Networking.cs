// Stand-in for Windows.Networking and Windows.Networking.Sockets: a StreamSocket whose
// ConnectAsync opens the RFCOMM link of the simulated cube (Stubs.SimulatedCube).
using Windows.Storage.Streams;

namespace Windows.Networking
{
    public class HostName(string rawName)
    {
        public string RawName { get; } = rawName;
    }
}

namespace Windows.Networking.Sockets
{
    public class StreamSocket : IDisposable
    {
        private sealed class StreamHolder(System.IO.Stream stream) : IInputStream, IOutputStream
        {
            public System.IO.Stream Stream { get; } = stream;
            public void Dispose() => Stream.Dispose();
        }

        private Stubs.SimulatedCube.Link link;

        public IInputStream InputStream { get; private set; }
        public IOutputStream OutputStream { get; private set; }

        /// <summary>
        /// remoteServiceName is ignored here. Only the simulated cube's classic id connects.
        /// </summary>
        public Task ConnectAsync(HostName remoteHostName, string remoteServiceName)
        {
            link = Stubs.SimulatedCube.OpenRfcomm(remoteHostName.RawName)
                ?? throw new System.IO.IOException("No device answers at " + remoteHostName.RawName);
            InputStream = new StreamHolder(link.ToApp);
            OutputStream = new StreamHolder(link.FromApp);
            return Task.CompletedTask;
        }

        public void Dispose()
        {
            link?.Close();
            link = null;
        }
    }
}
