namespace FlasherCommunicator.FlasherDefinitions
{
    /// <summary>
    /// Transmit or receive states
    /// </summary>
    public enum TRxStates
    {
        /// <summary>
        /// This is the zero value, so an unset TRxStates reads as packet_INTACT.
        /// </summary>
        packet_INTACT,

        packet_CORRUPT,

        packet_TIMED_OUT
    };

}
