using System.Linq;
using FlasherCommunicator.CommandStructure;
using FlasherCommunicator.FlasherDefinitions;
using FlasherCommunicator.WorkFlow;

namespace FlasherCommunicator.Command
{
    /// <summary>
    /// Commands of the R8C standard serial boot loader, and the base card request for it
    /// </summary>
    public static class CommandFramer
    {
        // base card command that restarts the selected subsystem in boot mode
        private const byte set_boot_mode = 0x12;
        private const byte read_status = 0x70;

        public static byte[] CMND_USER_SET_BOOT_MODE_ON_PANEL_PERIPHERAL()
        {
            return AbstractSubsystemWorkFlow.FormPacket(50, 0, 0, set_boot_mode.ToString("X2") + TProgramControl.Base_card_subsystem.Selected_index.ToString("X2"));
        }

        public static byte[] CMND_READ_BOOT_VERSION()
        {
            return new byte[] { 0xFB };
        }

        public static byte[] CMND_PROGRAM_CLEAR_STATUS()
        {
            return new byte[] { 0x50 };
        }

        /// <summary>
        /// ID check: the address of the first ID byte, the size and the seven ID bytes
        /// </summary>
        public static byte[] CMND_WRITE_ID_CHECK()
        {
            int address = (int)TFlashLocations.Id1;
            return new byte[] { 0xF5, (byte)address, (byte)(address >> 8), (byte)(address >> 16), 0x07 }.Concat(FlasherGlobalDefinitions.TiDArray).ToArray();
        }

        public static byte[] CMND_CHECK_ID_STATUS()
        {
            return new byte[] { read_status };
        }

        /// <summary>
        /// Page read of the product page
        /// </summary>
        public static byte[] CMND_CHECK_PRODUCT_CODE()
        {
            int page = (int)FlasherGlobalDefinitions.TAccessAddress.ProgramSpace;
            return new byte[] { 0xFF, (byte)(page >> 8), (byte)(page >> 16) };
        }

        /// <summary>
        /// Erase all unlocked blocks
        /// </summary>
        public static byte[] CMND_ERASE_BLOCKS()
        {
            return new byte[] { 0xA7, 0xD0 };
        }

        public static byte[] CMND_CHECK_BLOCKS_ERASED()
        {
            return new byte[] { read_status };
        }

        public static byte[] CMND_PROGRAM_PAGE_STATUS()
        {
            return new byte[] { read_status };
        }
    }
}
