using FlasherCommunicator.Interface;

namespace FlasherCommunicator.HexFileInfo
{
    /// <summary>
    /// Code flash of a main processor board: a bank from EndAddress, the boot loader at its top.
    /// The image is programmed into the other bank, EndLowAddress below, then the banks are swapped.
    /// </summary>
    public class FlashAddressConstants : IAddressConstants
    {
        public FlashAddressConstants(uint flashStart, int bankSize, uint bootLoaderSize)
        {
            this.EndAddress = flashStart;
            this.EndLowAddress = bankSize;
            this.BlHighAddress = bootLoaderSize;
        }

        // lowest address of the bank, index 0 of the image
        public uint EndAddress { get; }

        // size of a bank
        public int EndLowAddress { get; }

        // size of both banks
        public int EndHighAddress
        {
            get { return 2 * this.EndLowAddress; }
        }

        // size of the boot loader
        public uint BlHighAddress { get; }

        // last address of the bank, the top of the boot loader
        public uint BlLowAddress
        {
            get { return this.EndAddress + (uint)this.EndLowAddress - 1; }
        }

        // first address of the boot loader, where its information starts
        public uint BlCheck
        {
            get { return this.BlLowAddress - this.BlHighAddress + 1; }
        }

        // the application's information, in the last 16 bytes before the boot loader
        public uint AppCheck
        {
            get { return this.BlCheck - 16; }
        }

        // address the image is built for
        public uint CgLoadAddress
        {
            get { return this.EndAddress; }
        }
    }
}
