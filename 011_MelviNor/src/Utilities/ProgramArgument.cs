using System;
using System.Collections.Generic;
using System.Linq;

namespace MelviNor.Utilities
{
    /// <summary>
    /// A program argument found on the command line: the switch of its definition and the value
    /// that followed it.
    /// </summary>
    public sealed class ProgramArgument
    {
        /// <summary>
        /// The switch as the definition holds it (upper-cased).
        /// </summary>
        public string ArgumentSwitch { get; private set; }

        /// <summary>
        /// The token after the switch, or null when the switch is last or another switch follows it.
        /// </summary>
        public string Value { get; private set; }

        public ProgramArgument(string argumentSwitch, string value)
        {
            this.ArgumentSwitch = argumentSwitch;
            this.Value = value;
        }

        /// <summary>
        /// Searches the arguments for each definition's switch, ignoring case. Returns the
        /// arguments found; errors gets every mandatory definition that is missing and every
        /// definition whose verifier refuses its argument.
        /// </summary>
        public static List<ProgramArgument> Parse(string[] args, IList<ProgramArgumentDefinition> definitions, out List<ProgramArgumentDefinition> errors)
        {
            var found = new List<ProgramArgument>();
            errors = new List<ProgramArgumentDefinition>();
            foreach (ProgramArgumentDefinition definition in definitions)
            {
                int index = Array.FindIndex(args, a => a.ToUpper() == definition.ArgumentSwitch);
                if (index < 0)
                {
                    if (!definition.Optional)
                    {
                        errors.Add(definition);
                    }

                    continue;
                }

                string value = null;
                if (index + 1 < args.Length && !definitions.Any(d => d.ArgumentSwitch == args[index + 1].ToUpper()))
                {
                    value = args[index + 1];
                }

                var argument = new ProgramArgument(definition.ArgumentSwitch, value);
                if (!definition.Verify(argument))
                {
                    errors.Add(definition);
                }

                found.Add(argument);
            }

            return found;
        }
    }
}
