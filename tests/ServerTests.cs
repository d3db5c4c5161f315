extern alias server;

using System;
using System.ServiceModel;
using Xunit;
using StandIn = server::BlyncCommandServer.BlyncCommandService;

namespace BlyncCommander.Tests
{
    /// <summary>
    /// Runs the client against a service hosted in this process. The stand-in device prints each
    /// setting that reaches it, so the captured output shows both sides.
    /// </summary>
    public class ServerTests
    {
        private static string RunWith(Type service, params string[] args)
        {
            var host = new ServiceHost(service, new Uri("net.pipe://localhost"));
            host.AddServiceEndpoint(service.GetInterfaces()[0], new NetNamedPipeBinding(), "BlyncCommandPipeInterface");
            host.Open();
            try
            {
                return ProgramTests.Run(args);
            }
            finally
            {
                // Closing in finally releases the pipe even when the run throws, so the next test
                // can host on the same name.
                host.Close();
            }
        }

        private static string RunWithDevice(int deviceType, params string[] args)
        {
            StandIn.DeviceType = deviceType;
            return RunWith(typeof(StandIn), args);
        }

        [Fact]
        public void NoDeviceConnectedSendsNothing()
        {
            string output = RunWithDevice(0, "-light", "red");

            Assert.Contains("No Blync device is connected...", output);
            Assert.DoesNotContain("light: red", output);
        }

        [Fact]
        public void OrangeOnlyOnV30Models()
        {
            // The mixed-case "Orange" is expected to reach the device lower-cased on code 4, the
            // V30S.
            Assert.Contains("light: orange", RunWithDevice(4, "-light", "Orange"));

            string output = RunWithDevice(1, "-light", "orange", "-flash", "high");
            Assert.Contains("Possible values: red, green, yellow, purple, cyan, blue, white, off", output);
            Assert.DoesNotContain("flash: high", output);
        }

        [Fact]
        public void FlashSpeedOnEveryModelAndInvalidSpeedRefused()
        {
            Assert.Contains("flash: low", RunWithDevice(2, "-flash", "low"));

            // Light is given first yet is expected not to be sent, so every value is checked
            // before any setting goes out.
            string output = RunWithDevice(4, "-light", "red", "-flash", "fast");
            Assert.Contains("Invalid value entered for option -flash for the current device", output);
            Assert.DoesNotContain("light: red", output);
        }

        [Fact]
        public void BrightnessOnlyOnV30Models()
        {
            Assert.Contains("brightness: dim", RunWithDevice(3, "-brightness", "dim"));
            Assert.Contains("The option -brightness is not supported by the connected device", RunWithDevice(2, "-brightness", "dim"));
        }

        [Fact]
        public void ToneOptionsOnlyOnV30SAndSentVolumeFirst()
        {
            string output = RunWithDevice(4, "-tone", "cogi", "-tonerepeat", "true", "-volume", "75");
            Assert.Contains("volume: 75" + Environment.NewLine + "tonerepeat: true" + Environment.NewLine + "tone: cogi", output);

            Assert.Contains("The option -tone is not supported by the connected device", RunWithDevice(3, "-tone", "cogi"));

            output = RunWithDevice(4, "-tone", "cogi", "-volume", "30");
            Assert.Contains("Invalid value entered for option -volume for the current device", output);
            Assert.DoesNotContain("tone: cogi", output);
        }

        [Fact]
        public void StrayArgumentPrintsUsageAndSendsNothing()
        {
            string output = RunWithDevice(4, "-light", "red", "blue");

            Assert.Contains("Error: unrecognized or incomplete command line.", output);
            Assert.DoesNotContain("light: red", output);
        }

        [Fact]
        public void ServerFailingDuringACall()
        {
            // The stub host catches the service's exception and closes the connection without a
            // reply. The client's read then fails with an IOException, which its proxy turns into
            // a CommunicationException, and this message is expected as the result.
            Assert.Contains("Communication with the server has broken, restart the server.", RunWith(typeof(BrokenService), "-light", "red"));
        }

        private class BrokenService : IBlyncCommandPipeInterface
        {
            public string ReverseString(string value) => throw new InvalidOperationException();
            public int GetBlyncDeviceType() => throw new InvalidOperationException();
            public int SetBlyncLightColor(string lightColor) => throw new InvalidOperationException();
            public int SetBlyncLightFlashSpeed(string flashSpeed) => throw new InvalidOperationException();
            public int SetBlyncLightBrightness(string lightBrightness) => throw new InvalidOperationException();
            public int SetBlyncLightTone(string toneToSelect) => throw new InvalidOperationException();
            public int SetBlyncLightToneRepeat(string toneRepeat) => throw new InvalidOperationException();
            public int SetBlyncLightToneVolume(string volumeLevel) => throw new InvalidOperationException();
        }
    }
}
