// Stand-in for the types of WCF's System.ServiceModel that the client and the stand-in server use.
using System;
using System.ServiceModel.Channels;

namespace System.ServiceModel
{
    [AttributeUsage(AttributeTargets.Interface)]
    public sealed class ServiceContractAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class OperationContractAttribute : Attribute
    {
    }

    [Serializable]
    public class CommunicationException : SystemException
    {
        public CommunicationException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    [Serializable]
    public class EndpointNotFoundException : CommunicationException
    {
        public EndpointNotFoundException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// Carries no settings in this stub, unlike WCF's NetNamedPipeBinding, which holds timeouts,
    /// quotas and security options.
    /// </summary>
    public class NetNamedPipeBinding : Binding
    {
    }

    public class EndpointAddress
    {
        public EndpointAddress(string uri)
        {
            Uri = new Uri(uri);
        }

        public Uri Uri { get; }
    }
}

namespace System.ServiceModel.Channels
{
    public abstract class Binding
    {
    }
}
