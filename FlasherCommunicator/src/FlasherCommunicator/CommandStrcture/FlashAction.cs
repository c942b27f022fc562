namespace FlasherCommunicator.CommandStrcture
{
    public enum FlashAction
    {
        Flash_Action_Chip_Program
    }
}
