using System.Runtime.CompilerServices;
using FlasherCommunicator.Communication;
using FlasherCommunicator.FlasherDefinitions;
using FlasherCommunicator.HexFileCheck;
using FlasherCommunicator.ICP3;
using FlasherCommunicator.Protocol;
using Protocol;

namespace FlasherCommunicator.WorkFlow
{
    #region Local class LoopCardWorkFlow
    public class LoopCardWorkFlow : AbstractSubsystemWorkFlow
    {
        #region Constructor
        public LoopCardWorkFlow()
        {
        }
        #endregion
    }
    #endregion //Local class LoopCardWorkFlow
}
