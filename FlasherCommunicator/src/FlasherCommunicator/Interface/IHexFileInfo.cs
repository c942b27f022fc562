using System.Collections.Generic;

namespace FlasherCommunicator.Interface
{
    /// <summary>
    /// Interface for Hex file intialisation and validation
    /// </summary>
    public interface IHexFileInfo
    {
        string ProcessName { get; }
        IAddressConstants BoardAddress { get; set; }
        IProcWorkFlow ProcWorkFlow { get; set; }
        /// <summary>
        /// This returns a string rather than a HexFileCode, so callers interpret a text result.
        /// </summary>
        string VerifyHexFile(string fileName);
        List<object> ExtractAppInfo();
    }
}
