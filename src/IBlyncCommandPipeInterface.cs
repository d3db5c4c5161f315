/*
 * Defines the WCF service contract that Program calls over a named pipe. Each setter takes its
 * option value as text, and Program reads the returned device type but ignores the setters' int
 * results.
 */
using System.ServiceModel;

namespace BlyncCommander
{
    [ServiceContract]
    public interface IBlyncCommandPipeInterface
    {
        [OperationContract]
        string ReverseString(string value);

        [OperationContract]
        int GetBlyncDeviceType();

        [OperationContract]
        int SetBlyncLightColor(string lightColor);

        [OperationContract]
        int SetBlyncLightFlashSpeed(string flashSpeed);

        [OperationContract]
        int SetBlyncLightBrightness(string lightBrightness);

        [OperationContract]
        int SetBlyncLightTone(string toneToSelect);

        [OperationContract]
        int SetBlyncLightToneRepeat(string toneRepeat);

        [OperationContract]
        int SetBlyncLightToneVolume(string volumeLevel);
    }
}
