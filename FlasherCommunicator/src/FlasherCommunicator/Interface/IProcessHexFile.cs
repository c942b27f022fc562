/*
 * Decodes a hex file one byte at a time and exposes the current record's type, address, data
 * length and data.
 */
using FlasherCommunicator.FlasherDefinitions;

namespace FlasherCommunicator.Interface
{
    public interface IProcessHexFile
    {
        byte[] GetHexData();

        uint GetHexAddress();

        byte GetHexNumDataBytes();

        byte ProcessByte(byte HexByte);

        HexType GetHexType();
    }
}
