using System.Windows;
using FlasherCommunicator.Communication;
using FlasherCommunicator.ComPortProperties;
using FlasherCommunicator.FlasherDefinitions;
using FlasherCommunicator.HexFileCheck;
using FlasherCommunicator.ICP3;
using FlasherCommunicator.Protocol;
using FlasherCommunicator.Resources;


namespace FlasherCommunicator.WorkFlow
{
    public class MainProcWorkFlow : AbstractProcWorkFlow
    {
        #region Overridden Methods
        public override void FlashConnectedPanel()
        {
            base.FlashProgram();
        }
        #endregion //Overridden Methods
    }
}
