using System.Collections.Generic;

namespace FlasherCommunicator.Interface
{
    /// <summary>
    /// Interface for Subsystem Hex file intialisation and validation
    /// </summary>
    public interface ISubsystemHexFileInfo
    {
        /// <summary>
        /// The list is List&lt;object&gt;, so callers must know each element's type to cast it.
        /// </summary>
        List<object> ReadHexFile();
    }
}
