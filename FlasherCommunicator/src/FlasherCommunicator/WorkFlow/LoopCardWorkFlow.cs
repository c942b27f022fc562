/*
 * Loop card workflow with no members of its own; all of its behaviour comes from
 * AbstractSubsystemWorkFlow.
 */
using System.Runtime.CompilerServices;
using FlasherCommunicator.FlasherDefinitions;
using FlasherCommunicator.HexFileCheck;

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
