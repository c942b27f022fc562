/*
 * Internal character-by-character hex record parser that adds no state and takes all of its
 * behaviour from AbstractProcessHexFile.
 */
using FlasherCommunicator.FlasherDefinitions;
using FlasherCommunicator.Interface;
using FlasherCommunicator.HexFileCheck;

namespace FlasherCommunicator.HexFileValidation
{
    internal class ProcessMX5CCardProcHexFile: AbstractProcessHexFile
    {
        #region Constructor
        public ProcessMX5CCardProcHexFile()
        {
        }
        #endregion
    }
}
