namespace FlasherCommunicator.FlasherDefinitions
{
    /// <summary>
    /// Defines the various processors (currently) supported
    /// </summary>
    public enum TProcessor
    {
        /// <summary>
        /// processor_M16C is zero, the default for an unset TProcessor.
        /// </summary>
        processor_M16C,
        processor_R8C,
        processor_M16C64,
        processor_M16C62P,
        processor_ARM
    };

}
