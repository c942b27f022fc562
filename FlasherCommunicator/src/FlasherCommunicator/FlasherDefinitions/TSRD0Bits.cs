namespace FlasherCommunicator.FlasherDefinitions
{
    /// <summary>
    /// Member values equal SRD0 bit positions 0 to 7, so a flag is read as (srd0 &gt;&gt; (int)bit)
    /// &amp; 1. Keep the order, because inserting a member shifts every later position.
    /// </summary>
    public enum TSRD0Bits
    {
        // RESERVED_0 as per MITSUBISHI doc
        sr0_RESERVED_0,

        // RESERVED_1 as per MITSUBISHI doc
        sr0_RESERVED_1,

        // RESERVED_2 as per MITSUBISHI doc
        sr0_RESERVED_2,

        // Bit 3 of SRD0 - When there are more block to programm than the processor
        // can accommodate in it's buffer. Should not happen.
        sr0_EXCESSIVE_PROGRAM_DATA,

        // Bit 4 of SRD0
        sr0_PROGRAM_ERROR,

        // Bit 5 of SRD0
        sr0_ERASE_ERROR,

        // RESERVED_6 as per MITSUBISHI doc
        sr0_RESERVED_6,

        // Bit 7 of SRD0 - indicates whether a programming operation is on >
        // on going. It it is 0 then the processor is busy; if 1 the processore is ready for more data.
        sr0_READY
    };

}
