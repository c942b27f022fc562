/*
 * Public hex record parser with no members of its own; all parsing comes from the inherited
 * ProcessByte state machine.
 */
using FlasherCommunicator.FlasherDefinitions;
using FlasherCommunicator.Interface;
using FlasherCommunicator.HexFileCheck;

namespace FlasherCommunicator.HexFileValidation
{
    public class ProcessMainProcHexFile: AbstractProcessHexFile
    {
        #region Constructor
        public ProcessMainProcHexFile()
        {
        }
        #endregion
    }
}
