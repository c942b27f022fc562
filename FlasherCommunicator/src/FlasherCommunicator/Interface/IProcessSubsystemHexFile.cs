/*
 * Takes a subsystem hex file and returns its processing result as text.
 */
namespace FlasherCommunicator.Interface
{
    public interface IProcessSubsystemHexFile
    {
        string HexFileResult(string hexFile);
    }
}
