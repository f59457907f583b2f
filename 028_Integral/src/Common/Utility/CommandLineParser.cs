using System;
using System.Text.RegularExpressions;
using System.Collections.Specialized;

namespace Integral.Common.Utility
{
    public class CommandLineParser
    {
        private StringDictionary Parameters;

        public CommandLineParser(string[] Args)
        {
            Parameters = new StringDictionary();

            // Splits off a leading -, -- or / and at the first = or :. Because of the limit of 3,
            // later colons stay in the value: /param3:"Test-:-work" gives "", "param3" and
            // "\"Test-:-work\"".
            Regex splitterExp = new Regex(@"^-{1,2}|^/|=|:",
                                          RegexOptions.IgnoreCase | RegexOptions.Compiled);

            // The non-greedy group strips at most one quote from each end.
            Regex removerExp = new Regex(@"^['""]?(.*?)['""]?$",
                                         RegexOptions.IgnoreCase | RegexOptions.Compiled);

            string param = null;
            string[] parts;

            // Valid parameters forms:
            // {-,/,--}param{ ,=,:}((",')value(",'))
            // Examples: 
            // -param1 value1 --param2 /param3:"Test-:-work" 
            //   /param4=happy -param5 '--=nice=--'
            foreach (string txt in Args)
            {
                // Look for new parameters (-,/ or --) and a
                // possible enclosed value (=,:)
                parts = (txt.StartsWith("-") || txt.StartsWith("/"))
                            ? splitterExp.Split(txt, 3)
                            : new string[] { txt };

                switch (parts.Length)
                {
                        // Found a value (for the last parameter 
                        // found (space separator))
                    case 1:
                        if (param != null)
                        {
                            // The first occurrence wins; a repeated parameter is ignored.
                            // StringDictionary keys are case-insensitive.
                            if (!Parameters.ContainsKey(param))
                            {
                                parts[0] =
                                    removerExp.Replace(parts[0], "$1");

                                Parameters.Add(param, parts[0]);
                            }
                            param = null;
                        }
                        // else Error: no parameter waiting for a value (skip)
                        break;

                        // Found just a parameter
                    case 2:
                        // The last parameter is still waiting. 
                        // With no value, set it to true.
                        if (param != null)
                        {
                            if (!Parameters.ContainsKey(param))
                                Parameters.Add(param, "true");
                        }
                        param = parts[1];
                        break;

                        // Parameter with enclosed value
                    case 3:
                        // The last parameter is still waiting. 
                        // With no value, set it to true.
                        if (param != null)
                        {
                            if (!Parameters.ContainsKey(param))
                                Parameters.Add(param, "true");
                        }

                        param = parts[1];

                        // Remove possible enclosing characters (",')
                        if (!Parameters.ContainsKey(param))
                        {
                            parts[2] = removerExp.Replace(parts[2], "$1");
                            Parameters.Add(param, parts[2]);
                        }

                        param = null;
                        break;
                }
            }
            // In case a parameter is still waiting
            if (param != null)
            {
                if (!Parameters.ContainsKey(param))
                    Parameters.Add(param, "true");
            }
        }

        public string this[string Param]
        {
            // Returns null for a parameter that was not given.
            get { return (Parameters[Param]); }
        }
    }
}
