// Stand-in for the Blync Command Server and the device it owns: it answers the device code it was
// started with and prints each setting that arrives, in place of sending it to a USB light.
using System;
using System.ServiceModel;
using System.Threading;
using BlyncCommander;

namespace BlyncCommandServer
{
    public class BlyncCommandService : IBlyncCommandPipeInterface
    {
        /// <summary>
        /// The connected device's code, as Program's DEVICETYPE_ constants in the client give them.
        /// </summary>
        public static int DeviceType;

        private const int STATUS_SUCCESS = 0x01;

        public string ReverseString(string value)
        {
            char[] chars = value.ToCharArray();
            Array.Reverse(chars);
            return new string(chars);
        }

        public int GetBlyncDeviceType()
        {
            return DeviceType;
        }

        public int SetBlyncLightColor(string lightColor)
        {
            return Received("light", lightColor);
        }

        public int SetBlyncLightFlashSpeed(string flashSpeed)
        {
            return Received("flash", flashSpeed);
        }

        public int SetBlyncLightBrightness(string lightBrightness)
        {
            return Received("brightness", lightBrightness);
        }

        public int SetBlyncLightTone(string toneToSelect)
        {
            return Received("tone", toneToSelect);
        }

        public int SetBlyncLightToneRepeat(string toneRepeat)
        {
            return Received("tonerepeat", toneRepeat);
        }

        public int SetBlyncLightToneVolume(string volumeLevel)
        {
            return Received("volume", volumeLevel);
        }

        private static int Received(string setting, string value)
        {
            Console.WriteLine(setting + ": " + value);
            return STATUS_SUCCESS;
        }
    }

    internal class Program
    {
        private static void Main(string[] args)
        {
            if (args.Length != 1 || !int.TryParse(args[0], out BlyncCommandService.DeviceType) || BlyncCommandService.DeviceType < 0 || BlyncCommandService.DeviceType > 4)
            {
                Console.WriteLine("Usage: mono BlyncCommandServer.exe CODE");
                Console.WriteLine("CODE: the connected device, 0 none, 1 TENX_10, 2 TENX_20, 3 V30, 4 V30S");
                return;
            }

            var host = new ServiceHost(typeof(BlyncCommandService), new Uri("net.pipe://localhost"));
            host.AddServiceEndpoint(typeof(IBlyncCommandPipeInterface), new NetNamedPipeBinding(), "BlyncCommandPipeInterface");
            host.Open();
            Console.WriteLine("Listening on net.pipe://localhost/BlyncCommandPipeInterface for device " + BlyncCommandService.DeviceType + ", stop with Ctrl+C");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
