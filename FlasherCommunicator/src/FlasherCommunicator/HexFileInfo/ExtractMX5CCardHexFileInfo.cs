using FlasherCommunicator.HexFileValidation;
using FlasherCommunicator.Interface;
using FlasherCommunicator.WorkFlow;

namespace FlasherCommunicator.HexFileInfo
{
    /// <summary>
    /// Hex file of the MX5C main processor: 2 MB banks from 0xFFC00000, a 64 KB boot loader
    /// </summary>
    public class ExtractMX5CCardHexFileInfo : AbstractHexFileInfo
    {
        public ExtractMX5CCardHexFileInfo()
        {
            this.BoardAddress = new FlashAddressConstants(0xFFC00000, 0x200000, 0x10000);
            this.ProcWorkFlow = new MX5CCardProcWorkFlow();
        }

        public override string ProcessName
        {
            get { return "MX5CMainProcessor"; }
        }

        protected override IProcessHexFile CreateHexFileParser()
        {
            return new ProcessMX5CCardProcHexFile();
        }
    }
}
