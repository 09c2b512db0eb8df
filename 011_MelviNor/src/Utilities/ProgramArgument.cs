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
    }
}
