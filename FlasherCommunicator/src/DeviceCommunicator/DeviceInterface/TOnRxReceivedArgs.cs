using System;

namespace DeviceCommunicator.DeviceInterface
{
    /// <summary>
    /// Bytes have been received from the channel
    /// </summary>
    public class TOnRxReceivedArgs : EventArgs
    {
        public byte[] Data { get; set; }
    }
}
