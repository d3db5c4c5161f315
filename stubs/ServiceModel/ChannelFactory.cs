// Stand-in for the client side of WCF's named-pipe channel: each call connects to the pipe named by
// the address's path, sends the operation's name and arguments, and reads back the result.
using System.Globalization;
using System.IO;
using System.IO.Pipes;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.ServiceModel.Channels;

namespace System.ServiceModel
{
    public class ChannelFactory<TChannel>
    {
        private readonly EndpointAddress address;

        /// <summary>
        /// The binding is ignored in this stub, unlike WCF, where it chooses the transport and its
        /// settings.
        /// </summary>
        public ChannelFactory(Binding binding, EndpointAddress remoteAddress)
        {
            address = remoteAddress;
        }

        /// <summary>
        /// Returns a proxy for the contract. It connects only when an operation is called.
        /// </summary>
        public TChannel CreateChannel()
        {
            return (TChannel)new PipeProxy(address.Uri.AbsolutePath.Trim('/')).GetTransparentProxy();
        }

        private class PipeProxy : RealProxy
        {
            /// <summary>
            /// A connection attempt gives up after three seconds here, while WCF's
            /// NetNamedPipeBinding waits for its open timeout, one minute by default.
            /// </summary>
            private const int ConnectTimeout = 3000;

            private readonly string pipeName;

            public PipeProxy(string pipeName)
                : base(typeof(TChannel))
            {
                this.pipeName = pipeName;
            }

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                using (var pipe = new NamedPipeClientStream(".", pipeName, PipeDirection.InOut))
                {
                    try
                    {
                        pipe.Connect(ConnectTimeout);
                    }
                    catch (TimeoutException e)
                    {
                        throw new EndpointNotFoundException("There was no endpoint listening at " + pipeName + ".", e);
                    }

                    try
                    {
                        var writer = new BinaryWriter(pipe);
                        writer.Write(call.MethodName);
                        writer.Write(call.ArgCount);
                        foreach (object arg in call.Args)
                        {
                            writer.Write(Convert.ToString(arg, CultureInfo.InvariantCulture));
                        }
                        writer.Flush();

                        string reply = new BinaryReader(pipe).ReadString();
                        Type returnType = ((Reflection.MethodInfo)call.MethodBase).ReturnType;
                        return new ReturnMessage(Convert.ChangeType(reply, returnType, CultureInfo.InvariantCulture), null, 0, call.LogicalCallContext, call);
                    }
                    catch (IOException e)
                    {
                        throw new CommunicationException("The pipe " + pipeName + " was closed before the reply arrived.", e);
                    }
                }
            }
        }
    }
}
