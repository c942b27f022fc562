/*
 * Defines a workflow for flashing a connected panel: callers pass it received bytes and
 * no-response notices, and it exposes the transmit buffer, progress, receive state and address
 * constants, and raises events for progress, device replies and message-box results.
 */
using DeviceCommunicator.DeviceInterface;
using FlasherCommunicator.FlasherDefinitions;

namespace FlasherCommunicator.Interface
{
    using System;

    public interface IProcWorkFlow
    {
        event EventHandler ProgressChanged;

        event EventHandler DeviceResponse;

        int FlashProgress { get; set; }

        int NoResponse { get; set; }

        FlashCMD FlashCMD { get; }

        byte[] TransmitBuffer { get; set; }

        void FlashConnectedPanel();

        void DataReceiveHandler(byte[] buffer, int numOfBytes);

        void NoDeviceResponse();

        TrxState TrxState { get; }

        IAddressConstants AddressConstants { get; set; }

        bool IsFlashing { get; set; }

        bool MessageBoxResult { get; set; }

        event EventHandler<Enum> MessageBoxResponse;
    }
}
