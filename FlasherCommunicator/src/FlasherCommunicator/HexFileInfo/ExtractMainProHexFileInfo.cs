using FlasherCommunicator.HexFileValidation;
using FlasherCommunicator.Interface;
using FlasherCommunicator.WorkFlow;

namespace FlasherCommunicator.HexFileInfo
{
    /// <summary>
    /// Hex file of the Go main processor: 1 MB banks from 0xFFF00000, a 32 KB boot loader
    /// </summary>
    public class ExtractMainProHexFileInfo : AbstractHexFileInfo
    {
        public ExtractMainProHexFileInfo()
        {
            this.BoardAddress = new FlashAddressConstants(0xFFF00000, 0x100000, 0x8000);
            this.ProcWorkFlow = new MainProcWorkFlow();
        }

        public override string ProcessName
        {
            get { return "GoMainProcessor"; }
        }

        protected override IProcessHexFile CreateHexFileParser()
        {
            return new ProcessMainProcHexFile();
        }
    }
}
