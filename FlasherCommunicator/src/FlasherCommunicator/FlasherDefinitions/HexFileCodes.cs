/*
 * Result codes for opening and checking a hex file; hex_file_NOT_OPEN is value 0 and so is the
 * default.
 */
namespace FlasherCommunicator.FlasherDefinitions
{
    public enum HexFileCode
    {
        hex_file_NOT_OPEN,
        hex_file_OPEN_OK,
        hex_file_INVALID_IDENTIFIER,
        hex_file_EXTENDED_ADDRESS_OUT_OF_RANGE,
        hex_file_INVALID_PROCESSOR,
        hex_file_INVALID_FILE,
        hex_file_CHECKSUM_ERROR,
        hex_file_EOF_NOT_FOUND
    }
}
