/*
 * Workflow whose panel flashing runs the inherited FlashProgram routine and adds nothing else.
 */
using System.Windows;
using FlasherCommunicator.FlasherDefinitions;
using FlasherCommunicator.HexFileCheck;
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
