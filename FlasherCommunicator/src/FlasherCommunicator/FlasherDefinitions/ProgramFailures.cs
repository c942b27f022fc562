/*
 * Names the ways an attempt to program a panel can fail.
 */
namespace FlasherCommunicator.FlasherDefinitions
{
    public enum ProgramFailures
    {
        Panel_Not_Connected,
        Panel_Disconnected,
        Wrong_Panel,
        Program_Failed
    }
}
