namespace FlasherCommunicator.FlasherDefinitions
{
    /// <summary>
    /// Type of Hex file being processed
    /// </summary>
    public enum HexImageType
    {
        /// <summary>
        /// This is the zero value, so an unset HexImageType reads as invalid.
        /// </summary>
        E_HEX_IMG_INVALID,
        E_HEX_IMG_BOOTLOADER,
        E_HEX_IMG_APPLICATION,
        E_HEX_IMG_COMBINED
    }

}
