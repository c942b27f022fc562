/*
 * Selects direct programming or programming through a connected or integrated subsystem.
 */
namespace FlasherCommunicator.FlasherDefinitions
{
    public enum TProgramMethods
    {
        program_DIRECT,
        program_INDIRECT_CONNECTED_SUB_SYSTEM,
        program_INDIRECT_INTEGRATED_SUB_SYSTEM
    };
}
