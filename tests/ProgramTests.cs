using System;
using System.IO;
using Xunit;

// Program's output goes to the one shared Console, and the pipe has one name.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BlyncCommander.Tests
{
    public class ProgramTests
    {
        /// <summary>
        /// Runs the client as its users do, through its entry point, and returns what it printed.
        /// </summary>
        internal static string Run(params string[] args)
        {
            var output = new StringWriter();
            var console = Console.Out;
            Console.SetOut(output);
            try
            {
                typeof(ArgumentsParser).Assembly.EntryPoint.Invoke(null, new object[] { args });
            }
            finally
            {
                Console.SetOut(console);
            }
            return output.ToString();
        }

        [Fact]
        public void NoRecognisedOptionPrintsUsage()
        {
            Assert.Contains("Error: unrecognized or incomplete command line.", Run("-colour", "red"));
        }

        [Fact]
        public void NoServerOnThePipe()
        {
            Assert.Contains("Blync Command Server may not be running, if so please start the server.", Run("-light", "red"));
        }
    }
}
