// Stand-in for the server side of WCF's named-pipe channel: serves each call that arrives on the
// endpoint's pipe with a new instance of the service type, and writes the result back.
using System.Globalization;
using System.IO;
using System.IO.Pipes;
using System.ServiceModel.Channels;
using System.Threading;

namespace System.ServiceModel
{
    public class ServiceHost
    {
        private readonly Type serviceType;
        private readonly Uri baseAddress;
        private Type contract;
        private string pipeName;
        private NamedPipeServerStream pipe;
        private Thread listener;
        private volatile bool closed;

        public ServiceHost(Type serviceType, params Uri[] baseAddresses)
        {
            this.serviceType = serviceType;
            baseAddress = baseAddresses[0];
        }

        public void AddServiceEndpoint(Type implementedContract, Binding binding, string address)
        {
            contract = implementedContract;
            pipeName = (baseAddress.AbsolutePath.Trim('/') + "/" + address).Trim('/');
        }

        public void Open()
        {
            pipe = new NamedPipeServerStream(pipeName, PipeDirection.InOut, NamedPipeServerStream.MaxAllowedServerInstances);
            listener = new Thread(Listen) { IsBackground = true };
            listener.Start();
        }

        /// <summary>
        /// Stops listening, so that another host can open the same pipe.
        /// </summary>
        public void Close()
        {
            lock (this)
            {
                closed = true;
                pipe.Dispose();
            }
            listener.Join();
        }

        private void Listen()
        {
            while (!closed)
            {
                var connection = pipe;
                try
                {
                    connection.WaitForConnection();
                    lock (this)
                    {
                        if (closed)
                        {
                            return;
                        }
                        // The next instance listens before this one is released, so that a call
                        // arriving meanwhile is not refused.
                        pipe = new NamedPipeServerStream(pipeName, PipeDirection.InOut, NamedPipeServerStream.MaxAllowedServerInstances);
                    }
                    Serve(connection);
                }
                catch (Exception)
                {
                    // A call that throws closes its connection without a reply.
                }
                finally
                {
                    connection.Dispose();
                }
            }
        }

        private void Serve(Stream connection)
        {
            var reader = new BinaryReader(connection);
            var operation = contract.GetMethod(reader.ReadString());
            var parameters = operation.GetParameters();
            var args = new object[reader.ReadInt32()];
            for (int i = 0; i < args.Length; i++)
            {
                args[i] = Convert.ChangeType(reader.ReadString(), parameters[i].ParameterType, CultureInfo.InvariantCulture);
            }

            object result = operation.Invoke(Activator.CreateInstance(serviceType), args);

            var writer = new BinaryWriter(connection);
            writer.Write(Convert.ToString(result, CultureInfo.InvariantCulture));
            writer.Flush();
        }
    }
}
