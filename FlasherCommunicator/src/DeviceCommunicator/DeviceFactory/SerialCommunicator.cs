using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Threading;
using System.Threading.Tasks;
using DeviceCommunicator.DeviceInterface;

namespace DeviceCommunicator.DeviceFactory
{
    /// <summary>
    /// Serial channel to the panel: 9600 baud, 8 data bits, no parity, one stop bit.
    /// Buffers are written in the order they are handed in, each followed by OnTxComplete on the writing thread;
    /// the bytes received until the line goes quiet are raised as one OnRxReceived.
    /// </summary>
    public class SerialCommunicator : IDeviceCommunicator
    {
        // a quiet line for this long ends a received message (a byte takes about 1 ms)
        private const int quiet_line_ms = 20;

        // start bit, 8 data bits, stop bit
        private const int bits_per_byte = 10;

        private readonly SerialPort serial_port;
        private readonly Queue<byte[]> transmit_queue = new Queue<byte[]>();
        private readonly object receive_lock = new object();
        private bool is_transmitting;

        public event EventHandler<TOnTxCompleteArgs> OnTxComplete;

        public event EventHandler<TOnRxReceivedArgs> OnRxReceived;

        public event EventHandler<TOnChannelFailureArgs> OnChannelFailure;

        public SerialCommunicator(string port)
        {
            serial_port = new SerialPort(port, 9600, Parity.None, 8, StopBits.One);
            serial_port.DataReceived += SerialPort_DataReceived;
        }

        public bool IsOpen
        {
            get { return serial_port.IsOpen; }
        }

        public bool IsFlashing { get; set; }

        public void OpenConnection()
        {
            serial_port.Open();
        }

        public void CloseConnection()
        {
            serial_port.Close();
        }

        /// <summary>
        /// Queues the buffer; a transmit made from OnTxComplete goes out after the buffers handed in before it
        /// </summary>
        /// <param name="data"></param>
        public void Transmit(byte[] data)
        {
            lock (transmit_queue)
            {
                transmit_queue.Enqueue(data);
                if (is_transmitting)
                {
                    return;
                }
                is_transmitting = true;
            }
            Task.Run(() => WriteQueue());
        }

        /// <summary>
        /// Writes the queued buffers in turn, each followed by OnTxComplete once its bytes have had the time to leave the port
        /// </summary>
        private void WriteQueue()
        {
            while (true)
            {
                byte[] buffer;
                lock (transmit_queue)
                {
                    if (transmit_queue.Count == 0)
                    {
                        is_transmitting = false;
                        return;
                    }
                    buffer = transmit_queue.Dequeue();
                }
                try
                {
                    serial_port.Write(buffer, 0, buffer.Length);
                }
                catch (Exception)
                {
                    lock (transmit_queue)
                    {
                        transmit_queue.Clear();
                        is_transmitting = false;
                    }
                    OnChannelFailure?.Invoke(this, new TOnChannelFailureArgs());
                    return;
                }
                Thread.Sleep(buffer.Length * bits_per_byte * 1000 / serial_port.BaudRate + 1);
                OnTxComplete?.Invoke(this, new TOnTxCompleteArgs { Data = buffer });
            }
        }

        private void SerialPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            lock (receive_lock)
            {
                List<byte> message = new List<byte>();
                try
                {
                    while (serial_port.IsOpen && serial_port.BytesToRead > 0)
                    {
                        byte[] buffer = new byte[serial_port.BytesToRead];
                        message.AddRange(new ArraySegment<byte>(buffer, 0, serial_port.Read(buffer, 0, buffer.Length)));
                        Thread.Sleep(quiet_line_ms);
                    }
                }
                catch (Exception)
                {
                    OnChannelFailure?.Invoke(this, new TOnChannelFailureArgs());
                    return;
                }
                if (message.Count > 0)
                {
                    OnRxReceived?.Invoke(this, new TOnRxReceivedArgs { Data = message.ToArray() });
                }
            }
        }
    }
}
