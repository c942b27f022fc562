namespace FlasherCommunicator.FlasherDefinitions
{
    //
    // HEX file is expected to conform to the INTEL standard as follows:
    // http://developer.intel.com/design/mcs/hex386.htm
    //

    // Hex file structure:
    //
    // Entry specifies how many databytes following it.
    // Addresses are specified in hexadecimal words and are interpreted 
    // by the destination system as byte address.
    //
    // 1 char      : indicates start of entry with ":" (0x3A)
    // 2  chars    : specifies how many databytes to follow, 0x01 - 0xFF
    // 4  chars    : specifies the address where the 1st data byte is to be stored
    // 2  chars    : indicates the record type
    // #  chars    : pairs of chars specify the data specified by above 2 alongside
    // 2  chars    : 8-bit checksum
    //
    // Record Type 00: 
    // 2  chars: data record. Address specifies FLASH location.
    //
    // Record Type 01: 
    // 1 char    : indicates the end of the file (":00000001FF")
    //
    // Record Type 02: 
    // 4  chars: Extended Segment Address. 
    // The segment value shifted left by four is added to the record addresses
    // that follow to give the actual Flash address.
    //
    // Record Type 04: 
    // 4  chars: most significant 16-bit address for all following values.
    //
    // Record Type 05: 
    // 8  chars: Start Linear Address, specifies the Execution Start Address. 

    /// <summary>
    /// HexType specifies the possible record types for a Hex file record
    /// </summary>

    public enum HexType
    {
        // no record
        HEX_NONE = 0,

        // Record Type 00: data record
        HEX_DATA,

        // Record Type 01: end of file
        HEX_FILE_END,

        // Record Type 02: Extended Segment Address
        HEX_EXTENDED_SEG_ADDR,

        // Record Type 03: Start Segment Address
        HEX_START_SEGMENT_ADDRESS, 

        // Record Type 04: Extended Linear Address
        HEX_EXTENDED_LINEAR_ADDR,

        // Record Type 05
        HEX_START_LINEAR_ADDR,
    };
}
