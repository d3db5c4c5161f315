/*
 * Validates lighting and tone options against the connected device and forwards them to a server
 * over a WCF named-pipe channel. Main parses the arguments, prints usage if none of the six known
 * options is present, then asks the server for the device type. Each given option is checked
 * against what that type allows. Any failure prints a message and returns before any setter runs,
 * so the device never receives part of a command line. Only after every check, and after a check
 * on the number of arguments, are the setters called, in a fixed order.
 */
using System;
using System.Net.Sockets;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace BlyncCommander
{
    internal class Program
    {
        /// <summary>
        /// These are the device type codes from GetBlyncDeviceType. V30S accepts every option. V30
        /// accepts light, flash and brightness, and it is the TENX set plus brightness and orange.
        /// The TENX types accept only light and flash.
        /// </summary>
        private const byte DEVICETYPE_BLYNC_CHIPSET_TENX_10 = 1;
        private const byte DEVICETYPE_BLYNC_CHIPSET_TENX_20 = 2;
        private const byte DEVICETYPE_BLYNC_CHIPSET_V30 = 3;
        private const byte DEVICETYPE_BLYNC_CHIPSET_V30S = 4;

        private const byte STATUS_SUCCESS = 0x01;
        private const byte STATUS_HARDWARE_ERROR = 0x02;
        private const byte STATUS_FUNCTION_NOT_SUPPORTED = 0x03;

        private static void Main(string[] args)
        {
            int blyncDeviceType = 0;
            string lightColor = "";
            string flashSpeed = "";
            string brightness = "";
            string toneName = "";
            string toneRepeat = "";
            string toneVolume = "";

            // Each flag is set only after its value passes validation, and it decides later
            // whether the matching setter is called.
            bool colorOk = false;
            bool flashOk = false;
            bool brightnessOk = false;
            bool toneOk = false;
            bool toneRepeatOk = false;
            bool volumeOk = false;

            try
            {
                // Creating the factory and the proxy does not contact the server. A missing server
                // shows up as EndpointNotFoundException on the first call through the channel,
                // which is GetBlyncDeviceType.
                var factory = new ChannelFactory<IBlyncCommandPipeInterface>(new NetNamedPipeBinding(), new EndpointAddress("net.pipe://localhost/BlyncCommandPipeInterface"));

                var channel = factory.CreateChannel();

                var parser = new ArgumentsParser(args);

                Console.WriteLine();

                // This check runs before any server call, so a run with no known option prints
                // usage even when the server is down.
                if (parser["light"] == null && parser["flash"] == null && parser["brightness"] == null && parser["tone"] == null && parser["toneRepeat"] == null && parser["volume"] == null)
                {
                    PrintUsage();
                    return;
                }

                // Check Blync Device Type
                blyncDeviceType = channel.GetBlyncDeviceType();

                // Zero means no device is connected, and the run stops before any option is
                // validated.
                if (blyncDeviceType == 0)
                {
                    Console.WriteLine("No Blync device is connected...");
                    return;
                }

                // Check Light Color Option
                if (parser["light"] != null)
                {
                    // Values are lower-cased, so "-light RED" is accepted. A bare "-light" arrives
                    // as "true" and fails the list check.
                    lightColor = parser["light"].ToLower();

                    // A nonzero type outside 1 to 4 matches neither branch, so the option is
                    // neither rejected nor sent. The same holds for brightness, tone, tone repeat
                    // and volume.
                    if (blyncDeviceType == DEVICETYPE_BLYNC_CHIPSET_V30S || blyncDeviceType == DEVICETYPE_BLYNC_CHIPSET_V30)
                    {
                        if (lightColor.Equals("red") || lightColor.Equals("green") || lightColor.Equals("yellow") || lightColor.Equals("purple") || lightColor.Equals("cyan") || lightColor.Equals("blue") || lightColor.Equals("white") || lightColor.Equals("orange") || lightColor.Equals("off"))
                        {
                            colorOk = true;
                        }
                        else
                        {
                            Console.WriteLine("Invalid value entered for option -light for the current device");
                            Console.WriteLine("Possible values: red, green, yellow, purple, cyan, blue, white, orange, off");
                            return;
                        }
                    }
                    else if (blyncDeviceType == DEVICETYPE_BLYNC_CHIPSET_TENX_10 || blyncDeviceType == DEVICETYPE_BLYNC_CHIPSET_TENX_20)
                    {
                        // This is the same list without orange.
                        if (lightColor.Equals("red") || lightColor.Equals("green") || lightColor.Equals("yellow") || lightColor.Equals("purple") || lightColor.Equals("cyan") || lightColor.Equals("blue") || lightColor.Equals("white") || lightColor.Equals("off"))
                        {
                            colorOk = true;
                        }
                        else
                        {
                            Console.WriteLine("Invalid value entered for option -light for the current device");
                            Console.WriteLine("Possible values: red, green, yellow, purple, cyan, blue, white, off");
                            return;
                        }
                    }
                }

                // Check Flash Speed Option
                if (parser["flash"] != null)
                {
                    flashSpeed = parser["flash"].ToLower();

                    // Flash speed uses one list for every device type, including types outside 1
                    // to 4.
                    if (flashSpeed.Equals("high") || flashSpeed.Equals("medium") || flashSpeed.Equals("low") || flashSpeed.Equals("off"))
                    {
                        flashOk = true;
                    }
                    else
                    {
                        Console.WriteLine("Invalid value entered for option -flash for the current device");
                        Console.WriteLine("Possible values: high, medium, low, off");
                        return;
                    }
                }

                // Check Brightness Option
                if (parser["brightness"] != null)
                {
                    brightness = parser["brightness"].ToLower();

                    if (blyncDeviceType == DEVICETYPE_BLYNC_CHIPSET_V30S || blyncDeviceType == DEVICETYPE_BLYNC_CHIPSET_V30)
                    {
                        if (brightness.Equals("full") || brightness.Equals("dim"))
                        {
                            brightnessOk = true;
                        }
                        else
                        {
                            Console.WriteLine("Invalid value entered for option -brightness for the current device");
                            Console.WriteLine("Possible values: full, dim");
                            return;
                        }
                    }
                    else if (blyncDeviceType == DEVICETYPE_BLYNC_CHIPSET_TENX_10 || blyncDeviceType == DEVICETYPE_BLYNC_CHIPSET_TENX_20)
                    {
                        // Brightness is refused on TENX devices and ends the run; it is not
                        // silently ignored.
                        Console.WriteLine("The option -brightness is not supported by the connected device");
                        return;
                    }
                }

                // Check Tone Option

                if (parser["tone"] != null)
                {
                    toneName = parser["tone"].ToLower();

                    // Tone, tone repeat and volume are accepted only on V30S, and the other three
                    // known types end the run with a not-supported message.
                    if (blyncDeviceType == DEVICETYPE_BLYNC_CHIPSET_V30S)
                    {
                        if (toneName.Equals("standard") || toneName.Equals("ringading") || toneName.Equals("invader") || toneName.Equals("crystal") || toneName.Equals("millepede") || toneName.Equals("azure") || toneName.Equals("cogi") || toneName.Equals("techzor") || toneName.Equals("freedom") || toneName.Equals("circuit") || toneName.Equals("off"))
                        {
                            toneOk = true;
                        }
                        else
                        {
                            Console.WriteLine("Invalid value entered for option -tone for the current device");
                            Console.WriteLine("Possible values: standard, ringading, invader, crystal, millepede, azure, cogi, techzor, freedom, circuit, off");
                            return;
                        }
                    }
                    else if (blyncDeviceType == DEVICETYPE_BLYNC_CHIPSET_V30 || blyncDeviceType == DEVICETYPE_BLYNC_CHIPSET_TENX_10 || blyncDeviceType == DEVICETYPE_BLYNC_CHIPSET_TENX_20)
                    {
                        Console.WriteLine("The option -tone is not supported by the connected device");
                        return;
                    }
                }

                // Check Tonerepeat Option

                if (parser["tonerepeat"] != null)
                {
                    toneRepeat = parser["tonerepeat"].ToLower();

                    if (blyncDeviceType == DEVICETYPE_BLYNC_CHIPSET_V30S)
                    {
                        // The parser turns a bare "-tonerepeat" into "true", so that form passes.
                        if (toneRepeat.Equals("true") || toneRepeat.Equals("false"))
                        {
                            toneRepeatOk = true;
                        }
                        else
                        {
                            Console.WriteLine("Invalid value entered for option -tonerepeat for the current device");
                            Console.WriteLine("Possible values: true, false");
                            return;
                        }
                    }
                    else if (blyncDeviceType == DEVICETYPE_BLYNC_CHIPSET_V30 || blyncDeviceType == DEVICETYPE_BLYNC_CHIPSET_TENX_10 || blyncDeviceType == DEVICETYPE_BLYNC_CHIPSET_TENX_20)
                    {
                        Console.WriteLine("The option -tonerepeat is not supported by the connected device");
                        return;
                    }
                }

                // Check Volume Option

                if (parser["volume"] != null)
                {
                    toneVolume = parser["volume"].ToLower();

                    if (blyncDeviceType == DEVICETYPE_BLYNC_CHIPSET_V30S)
                    {
                        // The volume must match one of five exact strings, so "30" or "075" is
                        // rejected and not rounded.
                        if (toneVolume.Equals("0") || toneVolume.Equals("25") || toneVolume.Equals("50") || toneVolume.Equals("75") || toneVolume.Equals("100"))
                        {
                            volumeOk = true;
                        }
                        else
                        {
                            Console.WriteLine("Invalid value entered for option -volume for the current device");
                            Console.WriteLine("Possible values: 0, 25, 50, 75, 100");
                            return;
                        }
                    }
                    else if (blyncDeviceType == DEVICETYPE_BLYNC_CHIPSET_V30 || blyncDeviceType == DEVICETYPE_BLYNC_CHIPSET_TENX_10 || blyncDeviceType == DEVICETYPE_BLYNC_CHIPSET_TENX_20)
                    {
                        Console.WriteLine("The option -volume is not supported by the connected device");
                        return;
                    }
                }

                int paramCount = parser.Parameters.Count;

                // Each option is allowed at most two args, its name and its value. For "-light red
                // -flash high", 4 args against 2 options pass. "-light red extra" gives 3 against
                // 1, and "-light red -light blue" gives 4 against 1, so both print usage. Unknown
                // options are stored too, so "-foo bar -light red" passes.
                if ( args.Length > paramCount * 2)
                {
                    PrintUsage();
                    return;
                }

                // The setters run in this fixed order whatever the order on the command line, and
                // their int results are not checked.
                if (colorOk)
                {
                    // The value sent is the lower-cased text that passed validation.
                    channel.SetBlyncLightColor(lightColor);
                }

                if (flashOk)
                {
                    channel.SetBlyncLightFlashSpeed(flashSpeed);
                }

                if (brightnessOk)
                {
                    channel.SetBlyncLightBrightness(brightness);
                }

                // Volume and tone repeat are sent before the tone itself.
                if (volumeOk)
                {
                    channel.SetBlyncLightToneVolume(toneVolume);
                }

                if (toneRepeatOk)
                {
                    channel.SetBlyncLightToneRepeat(toneRepeat);
                }

                if (toneOk)
                {
                    channel.SetBlyncLightTone(toneName);
                }
            }
            catch (EndpointNotFoundException)
            {
                 // EndpointNotFoundException derives from CommunicationException, so this catch
                 // must stay above the general one or it would never be reached.
                 Console.Out.WriteLine("Blync Command Server may not be running, if so please start the server.");
            }
            catch (NotSupportedException)
            {
                 Console.Out.WriteLine("Function not supported by server.");
            }
            catch (CommunicationException)
            {
                 // This catches any other WCF communication failure, including faults sent back by
                 // the server. Exceptions outside these three types, such as TimeoutException, are
                 // not caught here.
                 Console.Out.WriteLine("Communication with the server has broken, restart the server.");
            }
        }

        /// <summary>
        /// Reached both when no known option is given and when the argument-count check fails. The
        /// value lists at the end are the union over all devices, while Main enforces the
        /// per-device subsets, such as orange only on V30 and V30S.
        /// </summary>
        private static void PrintUsage()
        {
            // The error header is printed even for a bare run with no arguments.
            Console.WriteLine("Error: unrecognized or incomplete command line.\n\n");
            Console.WriteLine("Usage:\n\n");
            // The per-device examples follow the options that Main accepts for each type.
            Console.WriteLine("For BlyncUSB30S Device: \n\nblynccommander -light [colors] -flash [flash speed] -brightness [brightness values] -tone [tone names] -tonerepeat [tonerepeat values] -volume [volume levels]");
            Console.WriteLine();
            Console.WriteLine("Example:");
            Console.WriteLine();
            Console.WriteLine("blynccommander -light red -flash high -brightness full -tone standard -tonerepeat true -volume 75");
            Console.WriteLine("\n\n");
            Console.WriteLine("For BlyncUSB30 Device: \n\nblynccommander -light [colors] -flash [flash speed] -brightness [brightness values]");
            Console.WriteLine();
            Console.WriteLine("Example:");
            Console.WriteLine();
            Console.WriteLine("blynccommander -light red -flash high -brightness full");
            Console.WriteLine("\n\n");
            Console.WriteLine("For BlyncUSB10 and BlyncUSB20 Device: \n\nblynccommander -light [colors] -flash [flash speed]");
            Console.WriteLine();
            Console.WriteLine("Example:");
            Console.WriteLine();
            Console.WriteLine("blynccommander -light red -flash high");
            Console.WriteLine("\n\n");
            Console.WriteLine("Possible values for options:");
            Console.WriteLine();
            Console.WriteLine("[colors]: red, green, yellow, purple, cyan, blue, white, orange, off");
            Console.WriteLine();
            Console.WriteLine("[flash speed]: high, medium, low, off");
            Console.WriteLine();
            Console.WriteLine("[brightness values]: full, dim");
            Console.WriteLine();
            Console.WriteLine("[tone names]: standard, ringading, invader, crystal, millepede, azure, cogi, techzor, freedom, circuit, off");
            Console.WriteLine();
            Console.WriteLine("[tonerepeat values]: true, false");
            Console.WriteLine();
            Console.WriteLine("[volume levels]: 0, 25, 50, 75, 100");
            Console.WriteLine();
        }
    }
}
