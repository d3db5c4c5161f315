/*
 * Builds a case-insensitive map from option names to values out of the command-line array. Each
 * token is split on a leading one or two dashes or a slash, and on an = or a colon. A name can
 * therefore carry its value in the same token or take it from the next token, and a name with no
 * value is stored as "true". Program reads the result through the indexer.
 */
using System.Net.Mime;
using System.Runtime.Remoting.Messaging;
using System;
using System.Collections.Specialized;
using System.Text.RegularExpressions;

namespace BlyncCommander
{
    public class ArgumentsParser
    {
        /// <summary>
        /// StringDictionary keys are case-insensitive, so "toneRepeat" and "tonerepeat" find the
        /// same entry.
        /// </summary>
        public StringDictionary Parameters;

        public ArgumentsParser(string[] Args)
        {
            Parameters = new StringDictionary();
            // Split with a limit of 3 gives one part for a bare value, two for "-name" (empty
            // text, then the name) and three for "-name=value".
            Regex Spliter = new Regex(@"^-{1,2}|^/|=|:",
                    RegexOptions.IgnoreCase | RegexOptions.Compiled);

            // Strips one optional quote from each end, so 'red' becomes red.
            Regex Remover = new Regex(@"^['""]?(.*?)['""]?$",
                RegexOptions.IgnoreCase | RegexOptions.Compiled);

            // Holds a name that is still waiting for its value from the next token.
            string Parameter = null;
            string[] Parts;

            foreach (string Txt in Args)
            {
                Parts = Spliter.Split(Txt, 3);
                switch (Parts.Length)
                {
                    // A bare value with no pending name is dropped.
                    case 1:
                        if (Parameter != null)
                        {
                            // Add throws on an existing key, so each Add is guarded; as a result
                            // the first value given for a name is kept.
                            if (!Parameters.ContainsKey(Parameter))
                            {
                                Parts[0] =
                                    Remover.Replace(Parts[0], "$1");
                                Parameters.Add(Parameter, Parts[0]);
                            }
                            Parameter = null;
                        }
                        break;
                    case 2:
                        if (Parameter != null)
                        {
                            if (!Parameters.ContainsKey(Parameter))
                                Parameters.Add(Parameter, "true");
                        }
                        Parameter = Parts[1];
                        break;
                    case 3:
                        if (Parameter != null)
                        {
                            if (!Parameters.ContainsKey(Parameter))
                                Parameters.Add(Parameter, "true");
                        }

                        Parameter = Parts[1];

                        if (!Parameters.ContainsKey(Parameter))
                        {
                            Parts[2] = Remover.Replace(Parts[2], "$1");
                            Parameters.Add(Parameter, Parts[2]);
                        }

                        Parameter = null;
                        break;
                }
            }
            // A flag at the very end, such as a trailing "-tonerepeat", is stored as "true".
            if (Parameter != null)
            {
                if (!Parameters.ContainsKey(Parameter))
                    Parameters.Add(Parameter, "true");
            }
        }

        public string this[string Param]
        {
            get
            {
                // Returns null for an option that was not given, and Program uses that null as its
                // presence test.
                return (Parameters[Param]);
            }
        }
    }
}
