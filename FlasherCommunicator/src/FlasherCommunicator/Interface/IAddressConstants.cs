/*
 * Exposes a board's address constants as read-only values; the two End…Address members are int,
 * while the rest are uint.
 */
namespace FlasherCommunicator.Interface
{
    public interface IAddressConstants
    {
        uint BlLowAddress { get; }

        uint BlHighAddress { get; }

        uint CgLoadAddress { get; }

        int EndLowAddress { get; }

        int EndHighAddress { get; }

        uint BlCheck { get; }

        uint AppCheck { get; }

        uint EndAddress { get; }
    }
}
