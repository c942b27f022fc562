/*
 * Subsystem hex file loader with no members of its own; it uses AbstractProcessSubsystemHexFile's
 * loading and page scans unchanged.
 */
using FlasherCommunicator.FlasherDefinitions;
using FlasherCommunicator.Interface;
using FlasherCommunicator.HexFileCheck;

namespace FlasherCommunicator.HexFileValidation
{
    public class ProcessLoopCardData: AbstractProcessSubsystemHexFile
    {
        #region Constructor
        public ProcessLoopCardData()
        {
        }
        #endregion
    }
}
