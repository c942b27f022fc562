using System;

namespace DeviceCommunicator.DeviceInterface
{
    /// <summary>
    /// The channel can no longer be read or written
    /// </summary>
    public class TOnChannelFailureArgs : EventArgs
    {
    }
}
