using System;

namespace DeviceCommunicator.DeviceInterface
{
    /// <summary>
    /// Channel to the panel
    /// </summary>
    public interface IDeviceCommunicator
    {
        event EventHandler<TOnTxCompleteArgs> OnTxComplete;

        event EventHandler<TOnRxReceivedArgs> OnRxReceived;

        event EventHandler<TOnChannelFailureArgs> OnChannelFailure;

        bool IsOpen { get; }

        bool IsFlashing { get; set; }

        void OpenConnection();

        void CloseConnection();

        void Transmit(byte[] data);
    }
}
