namespace FlasherCommunicator.CommandStructure
{
    public enum FlashAction
    {
        Flash_Action_Chip_Program
    }
}
