namespace FlasherCommunicator.FlasherDefinitions
{
    /// <summary>
    /// Values match SRD1 bit positions 0 to 7, so reordering members would test the wrong status
    /// bit.
    /// </summary>
    public enum TSRD1Bits
    {
        // RESERVED_0 as per MITSUBISHI doc
        sr1_RESERVED_0,

        // Bit 1 of SRD1
        sr1_DATA_RX_TIME_OUT,

        // Bit 2 of SRD1
        sr1_ID_CHECK_1,

        // Bit 3 of SRD1
        sr1_ID_CHECK_2,

        // Bit 4 of SRD1
        sr1_CHECKSUM_MATCH,

        // RESERVED_5 as per MITSUBISHI doc
        sr1_RESERVED_5,

        // RESERVED_6 as per MITSUBISHI doc
        sr1_RESERVED_6,

        // Bit 7 of SRD1
        sr1_BOOT_UPDATE_COMPLETE
    };

}
