/*
 * Lists the stages of the flash-programming sequence, from idle through basecard enquiry,
 * initialisation and ID checks to block erase and page programming.
 */
namespace FlasherCommunicator.FlasherDefinitions
{
    public enum FlashStates
    {
        /// <summary>
        /// FlasherIdle is value 0, so a new or zeroed FlashStates field starts idle; the other
        /// members take 1 to 19 in declared order.
        /// </summary>
        FlasherIdle,
        flash_ENQUIRE_BASECARD_HAS_THIS_SUBSYSTEM,
        flash_INITIALISATION_STAGE_VIA_BASECARD,
        flash_USER_SET_BOOT_MODE_ON_PANEL_PERIPHERAL,
        flash_INITIALISATION_STAGE,
        flash_INITIALISATION_STAGE_1_15,
        flash_INITIALISATION_STAGE_16,
        flash_SET_BAUD_RATE,
        flash_READ_BOOT_VERSION,
        flash_CLEAR_STATUS,
        flash_WRITE_ID_CHECK,
        flash_CHECK_ID_STATUS,
        flash_CHECK_PRODUCT_CODE,
        flash_READ_CALIBRATION_DATA,
        flash_ERASE_BLOCKS,
        flash_CHECK_BLOCKS_ERASED,
        flash_PROGRAM_PAGE,
        flash_PROGRAM_PAGE_STATUS,
        flash_PROGRAM_PAGE_READ_VERIFY,
        flash_PROGRAM_PAGE_CHECKSUM
    }
}
