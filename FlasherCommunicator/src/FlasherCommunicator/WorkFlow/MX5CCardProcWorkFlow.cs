/*
 * Flashes a panel by sending a fixed command and reads the product code from panel response data.
 */
using System.Linq;
using FlasherCommunicator.FlasherDefinitions;


namespace FlasherCommunicator.WorkFlow
{
    internal class MX5CCardProcWorkFlow : AbstractProcWorkFlow
    {
        #region Overridden Methods
        public override void FlashConnectedPanel()
        {
            base.BuildFlashCMD(0x05, 0x01, 0x00);
            base.SendFlashCMD();
        }
        public override void FetchingPanelInformationforProductCode(byte[] buffer)
        {
            // The byte at index 9 is taken only when bytes 3 to 130 are not all 0xFF; otherwise
            // product_code keeps its earlier value.
            if (!buffer.Skip(3).Take(128).All(value => value == 0xFF))
                PanelAppInfo.product_code = buffer[9];
        }
        #endregion //Overridden Methods
    }
}
