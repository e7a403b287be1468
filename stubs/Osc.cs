// Stand-in for the Bespoke OSC library.
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;

namespace Bespoke.Common.Osc;

public class OscServer(TransportType transportType, IPAddress address, Int32 port) : UdpClient(new IPEndPoint(address, port)) {

    private String[] mMethods = [];

    public event EventHandler<OscMessageReceivedEventArgs> MessageReceived;
    public TransportType TransmissionType => transportType;
    public void RegisterMethod(String method) => mMethods = [.. mMethods, method];
    public void Start() => BeginReceive(Receive, null);
    public void Stop() => Close();

    private void Receive(IAsyncResult result) {
        IPEndPoint source = null;
        try {
            OscMessage message = new(EndReceive(result, ref source), source);
            if (mMethods.Contains(message.Address)) {
                MessageReceived(this, new(message));
            }
            Start();
        } catch (ObjectDisposedException) {
        }
    }
}

public class OscMessageReceivedEventArgs(OscMessage message) : EventArgs {
    public OscMessage Message => message;
}

public class OscMessage(Byte[] data, IPEndPoint sourceEndPoint) {

    public IPEndPoint SourceEndPoint => sourceEndPoint;
    public String Address { get; } = String.Concat(data.TakeWhile(b => b != 0).Select(b => (Char)b));

    /// <summary>
    /// This stub skips the type tag string, reads every argument as a size-prefixed blob and
    /// returns its bytes, whereas the Bespoke library decodes each argument by its type tag.
    /// </summary>
    public T At<T>(Int32 index) {
        Int32 offset = Array.IndexOf(data, (Byte)0, Address.Length / 4 * 4 + 4) / 4 * 4 + 4;
        while (index-- > 0) {
            offset += (Size(offset) + 7) / 4 * 4;
        }
        return (T)(Object)data.Skip(offset + 4).Take(Size(offset)).ToArray();
    }

    private Int32 Size(Int32 offset) => IPAddress.NetworkToHostOrder(BitConverter.ToInt32(data, offset));
}
