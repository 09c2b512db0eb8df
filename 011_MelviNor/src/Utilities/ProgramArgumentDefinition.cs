using System;

namespace MelviNor.Utilities
{
    /// <summary>
    /// Definition of an program argument, defined from the beginning or progammatically.
    /// </summary>
    public sealed class ProgramArgumentDefinition
    {
        /// <summary>
        /// The "token" to search for in a list of arguments to find the requested argument.
        /// </summary>
        public string ArgumentSwitch { get; private set; }

        /// <summary>
        /// The syntax used for showing how to use this argument when --help or -h is displayed.
        /// </summary>
        public string Syntax { get; private set; }

        /// <summary>
        /// A description presented to the user if --help or -h is used.
        /// </summary>
        public string Description { get; private set; }

        /// <summary>
        /// A function that takes a ProgramArgument and returns true or false depending on if the argument is valid or not.
        /// </summary>
        /// <returns>True if the argument passes the verification.</returns>
        public Func<ProgramArgument, bool> Verifier { get; private set; }

        /// <summary>
        /// True or false depending on if the argument is optional or not (mandatory).
        /// </summary>
        public bool Optional { get; private set; }

        /// <summary>
        /// Initializes a new instance of the ProgramArgumentDefinition class.
        /// </summary>
        public ProgramArgumentDefinition(string argumentSwitch, string syntax, string description, Func<ProgramArgument, bool> verifier, bool optional = true)
        {
            // The switch is stored upper-cased, which suggests lookups are meant to ignore case; a
            // null switch throws here.
            this.ArgumentSwitch = argumentSwitch.ToUpper();
            this.Syntax = syntax;
            this.Description = description;
            this.Verifier = verifier;
            this.Optional = optional;
        }

        public bool Verify(ProgramArgument arg)
        {
            // Throws if no verifier was given, since the delegate is called without a null check.
            return this.Verifier(arg);
        }
    }
}
