/*
 * Listens for OSC messages over UDP on the local loopback port, registered for one method address.
 * Each message's first argument is read as bytes and decoded as an image, and the sender, address
 * and image size are printed. This repeats until a key is pressed, which stops the server.
 */
using System.IO;
using System.Net;
using System;
using System.Drawing;
using Bespoke.Common.Osc;

namespace Client {

    internal class Program {

        private static readonly IPAddress ServerAddress = IPAddress.Parse("127.0.0.1");
        private static readonly Int32 ServerPort = 5103;

        private static readonly String AliveMethod = "/osctest/alive";

        private static OscServer sOscServer;


        private static void Main(String[] args) {

            sOscServer = new OscServer(TransportType.Udp, ServerAddress, ServerPort);

            // Register the method and attach the handler before Start so no incoming message finds
            // them missing.
            sOscServer.RegisterMethod(AliveMethod);
            sOscServer.MessageReceived += sOscServer_MessageReceived;
            sOscServer.Start();

            Console.WriteLine("OSC Client: " + sOscServer.TransmissionType);
            Console.WriteLine("Press any key to exit.");
            Console.ReadKey();

            sOscServer.Stop();
        }

        private static void sOscServer_MessageReceived(Object sender, OscMessageReceivedEventArgs e) {

            // Image.FromStream throws ArgumentException for bytes that are not a valid image; such
            // messages are dropped silently.
            try {
                // access the data from index 0.
                Byte[] data = e.Message.At<Byte[]>(0);

                using MemoryStream stream = new MemoryStream(data);

                using Image image = Image.FromStream(stream);

                Console.WriteLine(String.Format("Message Received [{0}]: {1} Image Size: {2}", e.Message.SourceEndPoint.Address, e.Message.Address, image.Size));
            } catch (ArgumentException) {
            }
        }

    }

}
