namespace FlasherCommunicator.FlasherDefinitions
{
    /// <summary>
    /// Contains the different message to be displayed to the user
    /// </summary>
    public enum MessageType
    {
        /// <summary>
        /// This is the zero value, so an unset MessageType reads as EMPTY_PANEL.
        /// </summary>
        EMPTY_PANEL,
        CUSTOMER_ID_CHECK_ERROR,
        DEVELOPER_ID_CHECK_ERROR,
        WRONG_CARD_FITTED

    }
}
