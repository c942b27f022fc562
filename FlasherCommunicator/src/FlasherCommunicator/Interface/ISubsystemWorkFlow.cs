/*
 * Defines a workflow for flashing a subsystem device: it takes a device communicator, starts
 * flashing for a loop card number, handles received data counts and transmit-complete notices, and
 * raises progress, reply and message-box events.
 */
using DeviceCommunicator.DeviceInterface;
using FlasherCommunicator.FlasherDefinitions;
using System;

namespace FlasherCommunicator.Interface
{
    public interface ISubsystemWorkFlow
    {
        event EventHandler ProgressChanged;

        event EventHandler DeviceResponse;

        int Progress { get; set; }
        int NoResponse { get; set; }
        string ReceiveMessage { get; set; }

        FlashStates FState { get; set; }

        void FlasherEventHandler(int data_count);

        void InitialiseDeviceCommunicator(IDeviceCommunicator device_communicator);

        void FlashDevice(int loopcard_number);

        void TXCompleteHandler();

        void MakeAndSendPacket(string data);

        event EventHandler<Enum> MessageBoxResponse;
    }
}
