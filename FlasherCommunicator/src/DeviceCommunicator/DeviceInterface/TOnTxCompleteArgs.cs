using System;

namespace DeviceCommunicator.DeviceInterface
{
    /// <summary>
    /// A buffer has been written to the channel
    /// </summary>
    public class TOnTxCompleteArgs : EventArgs
    {
        public byte[] Data { get; set; }
    }
}
