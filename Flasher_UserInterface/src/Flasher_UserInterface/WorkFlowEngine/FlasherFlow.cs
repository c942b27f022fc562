/*
 * Drives the flashing of a connected panel over a serial channel, either a main processor or a
 * loop card, and uses process_name as the mode key that every event handler switches on. A caller
 * first runs GetProcessorName on a hex file. Main-processor files are recognised by trying two
 * extractors in turn, while loop-card files cause an enquiry packet to be sent, and the reply,
 * handed over by the receive handler through a ManualResetEvent, picks the card type.
 * FlasherWorkFlow then subscribes to the chosen workflow's events, opens the channel and starts
 * flashing, after which the channel's receive and transmit-complete callbacks feed bytes to that
 * workflow and send whatever TransmitBuffer it leaves. Progress and error codes come back through
 * DataProgress and NoResponse, whose setters raise events for the UI, and ResetConnection or
 * Dispose detach the handlers and close the channel.
 */
using DeviceCommunicator.AbstractDeviceCommunicator;
using DeviceCommunicator.DeviceEnums;
using DeviceCommunicator.DeviceFactory;
using DeviceCommunicator.DeviceInterface;
using FlasherCommunicator.FlasherDefinitions;
using FlasherCommunicator.HexFileInfo;
using FlasherCommunicator.HexFileValidation;
using FlasherCommunicator.Interface;
using FlasherCommunicator.Utilities;
using FlasherCommunicator.WorkFlow;
using FlasherLogger.AbstractFlasher;
using FlasherLogger.FactoryFlasher;
using FlasherLogger.FlasherEnums;
using FlasherLogger.FlasherInterface;
using System;
using System.Configuration;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Threading;
using System.Threading.Tasks;

namespace Flasher_UserInterface.WorkFlowEngine
{
    public class FlasherFlow : IDisposable
    {
        #region Member Variable

        /// <summary>
        /// Static, so every FlasherFlow instance shares the same progress value behind
        /// DataProgress.
        /// </summary>
        private static int data_progress;

        private AbstractLogger abstract_logger = new FactoryLogger();

        /// <summary>
        /// Static result text of the last hex file check; the literal "hex_file_OPEN_OK" marks a
        /// file that was accepted.
        /// </summary>
        private static string hex_result = string.Empty;

        private AbstractFlasherCommunicator device_communicator;

        /// <summary>
        /// Error code behind NoResponse: 1 is set when ConnectPanel throws, 2 or 3 on channel
        /// failure or refusal, or a value copied from a workflow.
        /// </summary>
        private int no_response;

        private ILogger file_logger;

        /// <summary>
        /// Mode key read by every handler: a processor or card name, "20" during the loop-card
        /// enquiry, "Invalid", null, or the localised not_connected text.
        /// </summary>
        private string process_name = string.Empty;

        /// <summary>
        /// Log folder under the user's roaming application data; PrepareLogger creates it when it
        /// does not exist.
        /// </summary>
        private readonly string directory_name = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Prirator Tools\\FlasherLogger");

        private IDeviceCommunicator channel;

        private IProcessSubsystemHexFile process_subsystem_hexfile;

        private ISubsystemHexFileInfo loop_hex_fileinfo;

        private ISubsystemWorkFlow subsystem_workflow;

        private IHexFileInfo extract_pro_hexfile_info;

        private IProcWorkFlow proc_workflow;

        /// <summary>
        /// Created fresh on each command-line run, only to give FlasherWorkFlow an object to wait
        /// on.
        /// </summary>
        private object monitor;

        private string file_name;

        /// <summary>
        /// Hex text of loop-card receive chunks collected while a message is still incomplete.
        /// </summary>
        private string log_msg = string.Empty;

        private string rec_msg = string.Empty;

        /// <summary>
        /// Hex text of the last complete loop-card message handed to the workflow.
        /// </summary>
        private string rec_msgcheck = string.Empty;

        private int write_datacount;

        private int read_datacount;

        private byte[] transmit_buffer;

        /// <summary>
        /// Byte count of the chunk currently being handled, compared against
        /// FlasherGlobalDefinitions.FQtyBytesExpected.
        /// </summary>
        private int check_packetcount;

        /// <summary>
        /// Running total of bytes collected in log_msg; it goes back to zero once a full message is
        /// delivered.
        /// </summary>
        private int lock_count;

        private int data_rx_count;

        private int rec_loopcount;

        /// <summary>
        /// Hex file data read by position; indices 0, 2, 8, 11 and 12 are read elsewhere in this
        /// class, and the casts there need the boxed types to match exactly.
        /// </summary>
        private List<Object> object_list = new List<Object>();

        private const string LoopCard = "L";

        /// <summary>
        /// Signalled by the receive handler when the enquiry reply arrives, and by ResetConnection,
        /// to release the wait in ExtractSubsystemEnquiryReply.
        /// </summary>
        private ManualResetEvent manual_reset_event;

        /// <summary>
        /// Raw enquiry reply bytes; null means no reply was received within the wait.
        /// </summary>
        private byte[] subsystem_enquiry_reply;

        #endregion Member Variable

        #region Public Properties

        /// <summary>
        /// Raised with a null sender each time DataProgress is assigned.
        /// </summary>
        public event EventHandler FlasherProgressChanged;

        public event EventHandler FlasherDeviceResponse;

        /// <summary>
        /// Always raised on the UI dispatcher thread, carrying the message type that the workflow
        /// asked for.
        /// </summary>
        public event EventHandler<Enum> MessageBoxResponseEventHandler;

        public List<Object> ObjectList 
        { 
            get
            {
                return object_list;
            }
        }// ObjectList

        /// <summary>
        /// Read straight after MessageBoxResponseEventHandler returns, so a subscriber must set it
        /// during that call for the answer to reach the workflow.
        /// </summary>
        public Boolean UserResponse { get; set; }

        /// <summary>
        /// Card slot passed to FlashDevice; -1 means none was chosen, and the GO loop card forces
        /// it to 0.
        /// </summary>
        public int LoopCardIndex { get; set; }//LoopCardIndex

        /// <summary>
        /// The setter stores the value in the shared static and raises FlasherProgressChanged, even
        /// when the value is unchanged.
        /// </summary>
        public int DataProgress
        {
            get
            {
                return data_progress;
            }
            set
            {
                data_progress = value;
                OnProgressChanged();
            }
        }// DataProgress

        /// <summary>
        /// The setter raises FlasherDeviceResponse each time it is assigned, so repeating the same
        /// code still notifies listeners.
        /// </summary>
        public int NoResponse
        {
            get
            {
                return no_response;
            }
            set
            {
                no_response = value;
                OnDeviceResponse();
            }
        }//NoResponse

        #endregion Public Properties

        #region Constructor

        /// <summary>
        /// Reads the logging switch first, because file_logger and file_name are only prepared when
        /// logging is on, and every later log call checks the same flag.
        /// </summary>
        public FlasherFlow()
        {
            CheckIfLogIsEnabled();

            if (Utils.IsLogEnabled)
            {
                PrepareLogger();
            }
        }// FlasherFlow

        #endregion Constructor

        #region Public Method

        private void CheckIfLogIsEnabled()
        {
            // The IsLogEnabled key must exist in appSettings; only the exact lowercase text "true"
            // turns logging on.
            Utils.IsLogEnabled = ConfigurationSettings.AppSettings.Get("IsLogEnabled").ToString() == "true";
        }

        /// <summary>
        /// Makes sure the log folder exists, then sets the path of Logger.txt inside it and gets a
        /// file logger from the factory.
        /// </summary>
        private void PrepareLogger()
        {
            if (!Directory.Exists(directory_name))
            {
                Directory.CreateDirectory(directory_name);
            }             
            file_name = Path.Combine(directory_name, "Logger.txt");
            file_logger = abstract_logger.GetLogType(LogTypes.File);
        }    

        /// <summary>
        /// Opens the serial channel used by both modes; on any exception it reports "not connected"
        /// instead of throwing.
        /// </summary>
        public void ConnectPanel()
        {
            try
            {
                if(device_communicator == null)
                {
                    // The factory is created once and reused across reconnects.
                    device_communicator = new FactoryDeviceCommunicator();
                }
                // Asks for a serial channel on the fixed port COM3 each call; a null result leaves
                // the handlers unsubscribed and the channel closed.
                channel = device_communicator.GetDeviceType("COM3", DeviceTypes.Serial);

                if (channel != null)
                {
                    // Handlers are attached before OpenConnection so that no early event is
                    // missed.
                    channel.OnTxComplete += Channel_OnTxComplete;
                    channel.OnRxReceived += Channel_OnRxReceived;
                    channel.OnChannelFailure += Channel_OnChannelFailure;
                    channel.OpenConnection();
                }
            }
            catch (Exception)
            {
                // The not_connected resource text is compared for in GetProcessorName to return
                // early.
                process_name = Application.Current.Resources["not_connected"].ToString();
                NoResponse = 1;
            }
        }

        /// <summary>
        /// Routes each received packet by mode: main processors drive proc_workflow's state
        /// machine, loop cards reassemble split packets, and mode "20" captures the enquiry reply.
        /// </summary>
        private void Channel_OnRxReceived(Object sender, TOnRxReceivedArgs e)
        {
            switch (process_name)
            {
                case "GoMainProcessor":
                case "MX5CMainProcessor":
                    {
                        // These checks are separate ifs, so the state left by one
                        // DataReceiveHandler call decides whether the same packet also goes into a
                        // later block.
                        if (e.Data.Length > 1 && proc_workflow.FlashCMD.Id == 0x5 && proc_workflow.TrxState != TrxState.E_RX_NEXT_PGM_BLOCK)
                        {
                            proc_workflow.DataReceiveHandler(e.Data, e.Data.Length);
                            // Each block sends any reply the workflow left in TransmitBuffer and
                            // clears it to null, so that the reply is not sent twice.
                            if (proc_workflow.TransmitBuffer != null)
                            {
                                channel.Transmit(proc_workflow.TransmitBuffer);
                                proc_workflow.TransmitBuffer = null;
                            }
                        }

                        // During programming the main window is disabled through the dispatcher,
                        // since this handler may run off the UI thread.
                        if (proc_workflow.TrxState == TrxState.E_RX_NEXT_PGM_BLOCK || proc_workflow.TrxState == TrxState.E_RX_CMD_FLSH_PRGM)
                        {
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                if (Application.Current.MainWindow.IsEnabled)
                                {
                                    Application.Current.MainWindow.IsEnabled = false;
                                }
                            });
                            proc_workflow.DataReceiveHandler(e.Data, e.Data.Length);
                            if (proc_workflow.TransmitBuffer != null)
                            {
                                channel.Transmit(proc_workflow.TransmitBuffer);
                                proc_workflow.TransmitBuffer = null;
                            }
                        }

                        // read_datacount is raised only when a reply is sent here, and it numbers
                        // the RX log lines.
                        if ((e.Data.Length != 0 && e.Data[0] == 0x06) || proc_workflow.TrxState == TrxState.E_RX_WAIT_FOR_DATA)
                        {
                            proc_workflow.DataReceiveHandler(e.Data, e.Data.Length);
                            if (proc_workflow.TransmitBuffer != null)
                            {
                                channel.Transmit(proc_workflow.TransmitBuffer);
                                proc_workflow.TransmitBuffer = null;
                                read_datacount++;
                            }
                        }

                        if (proc_workflow.TrxState == TrxState.E_RX_CMD_SWAP_BANK || (e.Data.Length > 1 && proc_workflow.TrxState == TrxState.E_RX_FORCE_CMD_SWAP_BANK))
                        {
                            proc_workflow.DataReceiveHandler(e.Data, e.Data.Length);
                            // The channel's flashing flag is copied from the workflow after the
                            // bank-swap step so that the two stay in step.
                            channel.IsFlashing = proc_workflow.IsFlashing;
                            if (proc_workflow.TransmitBuffer != null)
                            {
                                channel.Transmit(proc_workflow.TransmitBuffer);
                                proc_workflow.TransmitBuffer = null;
                            }
                        }

                        if (e.Data.Length > 1 && proc_workflow.TrxState == TrxState.MaxWait)
                        {
                            proc_workflow.DataReceiveHandler(e.Data, e.Data.Length);
                            // Reconnects before sending the workflow's reply to the MaxWait
                            // packet.
                            ConnectPanel();
                            if (proc_workflow.TransmitBuffer != null)
                            {
                                channel.Transmit(proc_workflow.TransmitBuffer);
                                proc_workflow.TransmitBuffer = null;
                            }
                        }
                    }//GoM
                    break;

                case "MX5CR8CLoopCard":
                case "GOR8CLoopCard":
                    {
                        // The chunk length and its hex text without separators are kept; for
                        // example the bytes 0x80 0x04 become "8004".
                        data_rx_count = 0;
                        subsystem_workflow.ReceiveMessage = String.Empty;
                        data_rx_count = e.Data.Length;
                        subsystem_workflow.ReceiveMessage = BitConverter.ToString(e.Data).Replace("-", "");
                        check_packetcount = data_rx_count;
                        // When the chunk text is exactly "8004" the handler pauses 500 ms before
                        // going on.
                        if(subsystem_workflow.ReceiveMessage == "8004"){
                           Thread.Sleep(500);
                        }
                        // The main window stays disabled until DataProgress reaches the total
                        // stored at ObjectList[11].
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            if(Application.Current.MainWindow.IsEnabled && DataProgress <(Int32)ObjectList[11])
                            {
                                Application.Current.MainWindow.IsEnabled = false;
                            }
                        });

                        // A chunk is delivered at once when its length equals the expected count,
                        // or when no count is expected; otherwise it is collected in the else
                        // branch.
                        if (check_packetcount == FlasherGlobalDefinitions.FQtyBytesExpected || lock_count == FlasherGlobalDefinitions.FQtyBytesExpected || FlasherGlobalDefinitions.FQtyBytesExpected == 0)
                        {
                            // Any collected partial text takes the place of the current chunk's
                            // text before the workflow reads it.
                            if (log_msg != string.Empty)
                            {
                                subsystem_workflow.ReceiveMessage = log_msg;
                            }
                            // After the workflow handles the message, all collection state is
                            // cleared for the next one.
                            subsystem_workflow.FlasherEventHandler(data_rx_count);
                            rec_msgcheck = subsystem_workflow.ReceiveMessage;
                            rec_loopcount = 0;
                            check_packetcount = 0;
                            log_msg = string.Empty;
                            subsystem_workflow.ReceiveMessage = string.Empty;
                            lock_count = 0;
                        }
                        else
                        {                         
                            check_packetcount = data_rx_count;
                            // Example: with 10 bytes expected, a 4-byte chunk gives lock_count 4
                            // and a later 6-byte chunk gives 10, so the 20 hex characters are
                            // delivered as one message.
                            lock_count = lock_count + check_packetcount;
                            log_msg = log_msg + subsystem_workflow.ReceiveMessage;                         
                            // && binds tighter than ||, so an expected count of zero alone also
                            // triggers delivery.
                            if (log_msg != string.Empty && lock_count == FlasherGlobalDefinitions.FQtyBytesExpected || FlasherGlobalDefinitions.FQtyBytesExpected == 0)
                            {
                                subsystem_workflow.ReceiveMessage = log_msg;                              
                                subsystem_workflow.FlasherEventHandler(lock_count);
                                log_msg = string.Empty;
                                lock_count = 0;
                            }
                        }

                        // Each loop-card chunk ends with a 10 ms pause.
                        Thread.Sleep(10);

                    }//LoopCard
                    break;
                case "20":
                    {
                        // The reply is only accepted while the subsystem workflow is idle; closing
                        // the channel and setting the event wakes the waiting enquiry thread.
                        if (subsystem_workflow.FState == FlashStates.FlasherIdle)
                        {
                            subsystem_enquiry_reply = e.Data;
                            channel.CloseConnection();
                            manual_reset_event.Set();
                           
                        }
                    }
                    break;
                default:
                    break;
            }

            // Every received chunk is logged in every mode, as hex bytes separated by spaces.
            if (Utils.IsLogEnabled)
            {
                file_logger.RecordLog(LogLevel.Info, "RX " + read_datacount.ToString() + "-:" + BitConverter.ToString(e.Data).Replace("-", " "), file_name);
            }
        }//Channel_OnRxReceived

        /// <summary>
        /// Counts writes for main processors; for loop cards it tells the workflow a transmit
        /// finished, but only in the listed flashing states.
        /// </summary>
        private void Channel_OnTxComplete(Object sender, TOnTxCompleteArgs e)
        {
            switch (process_name)
            {
                case "GoMainProcessor":
                case "MX5CMainProcessor":
                    {
                        write_datacount++;
                    }//ProcessMainprocessor
                    break;
                case "MX5CR8CLoopCard":
                case "GOR8CLoopCard":
                    {
                        if (subsystem_workflow.FState == FlashStates.flash_PROGRAM_PAGE ||
                            subsystem_workflow.FState == FlashStates.flash_ERASE_BLOCKS ||
                            subsystem_workflow.FState == FlashStates.flash_INITIALISATION_STAGE_1_15 ||
                            subsystem_workflow.FState == FlashStates.flash_INITIALISATION_STAGE||
                            subsystem_workflow.FState == FlashStates.flash_WRITE_ID_CHECK)
                        {
                            subsystem_workflow.TXCompleteHandler();
                        }
                    }//LoopCard
                    break;
                default:
                    break;
            }

            if (Utils.IsLogEnabled)
            {
                file_logger.RecordLog(LogLevel.Info, "TX " + write_datacount.ToString() + "-:" + BitConverter.ToString(e.Data).Replace("-", " "), file_name);
            }
        }

        /// <summary>
        /// Maps a channel failure to an error code by mode, then always tears the connection down.
        /// </summary>
        private void Channel_OnChannelFailure(object sender, TOnChannelFailureArgs e)
        {
            switch (process_name)
            {
                case "GoMainProcessor":
                case "MX5CMainProcessor":
                    {
                        // No error is reported when the current command is the forced bank swap.
                        if (proc_workflow.FlashCMD.Id != (uint)FlashCommand.Cmd1_ForceBankSwap_ND)
                        {
                            NoResponse = 2;
                        }                     
                    }
                    break;
                case "MX5CR8CLoopCard":
                case "GOR8CLoopCard":
                case "20":
                    {
                        // Loop cards and the enquiry step share code 3.
                        NoResponse = 3;
                    }
                    break;
                default:
                    break;
            }
            // ResetConnection detaches the handlers, so no more callbacks arrive on this channel.
            ResetConnection();
        }//Channel_OnChannelFailure

        /// <summary>
        /// Works out the target from the hex file and leaves it in process_name; any exception
        /// gives "Invalid".
        /// </summary>
        public async Task<string>  GetProcessorName(string filePath, int loopCardNumber = 0)
        {
            try
            {
                // Created lazily; DeviceResponse clears it in loop-card mode so that the next call
                // makes a fresh one.
                if (process_subsystem_hexfile == null)
                {
                    process_subsystem_hexfile = new ProcessLoopCardData();
                }
                hex_result = process_subsystem_hexfile.HexFileResult(filePath);

                // A file that the loop-card checker does not accept is tried against the
                // main-processor formats instead.
                if (hex_result != "hex_file_OPEN_OK")
                {
                    ExtractProcessorName(filePath);
                }
                else
                {
                    if (manual_reset_event == null)
                    {
                        manual_reset_event = new ManualResetEvent(false);
                    }
                    // The enquiry can block for up to ten seconds, so it runs on a pool thread
                    // while this method awaits.
                    await Task.Run(() =>
                    {
                        ExtractSubsystemEnquiryReply();
                    });

                    if (process_name != null)
                    {
                        // A connection failure during the enquiry is returned unchanged so that
                        // the caller can show it.
                        if (process_name.Equals(Application.Current.Resources["not_connected"].ToString()))
                        {
                            return process_name;
                        }
                        else
                        {
                            // With no reply, because of a timeout, a failed connection or a closed
                            // channel, the file is treated as invalid.
                            if (subsystem_enquiry_reply != null)
                            {
                                ExtractSubsystemProcessName();
                                // The card number read at index 2 must equal the one at index 12;
                                // both have to be boxed uint or the cast throws and the catch
                                // marks the file invalid.
                                uint loop = (uint)object_list[2];
                                uint real = (uint)object_list[12];
                                if (loop != real)
                                {
                                    process_name = "Invalid";
                                }
                            }
                            else
                            {
                                process_name = "Invalid";
                            }
                        }
                    }
                    else
                    {
                        process_name = "Invalid";
                    }
                    // A ManualResetEvent stays signalled until it is reset, so this re-arms it for
                    // the next enquiry.
                    manual_reset_event.Reset();
                }
            }
            catch(Exception)
            {
                process_name = "Invalid";
            }
            return process_name; 
        }//GetProcessorName

        /// <summary>
        /// Runs on a pool thread: reads the loop hex file, checks it, opens the channel in mode
        /// "20", sends the enquiry and waits for the receive handler to signal.
        /// </summary>
        private void ExtractSubsystemEnquiryReply()
        {
            loop_hex_fileinfo = new ExtractLoopCardData();
            subsystem_workflow = new LoopCardWorkFlow();

            // Replaces object_list with the loop-card file data that later index reads depend on.
            object_list = loop_hex_fileinfo.ReadHexFile();
            if (CheckIfLoopHexFileIsValid())
            {
                // Set before ConnectPanel so that the receive handler treats the reply as an
                // enquiry answer.
                process_name = "20";
                ConnectPanel();
                if (channel != null && channel.IsOpen)
                {
                    // Waits 500 ms after the channel opens before starting the workflow and
                    // sending.
                    Thread.Sleep(500);
                    subsystem_workflow.InitialiseDeviceCommunicator(channel);
                    subsystem_enquiry_reply = null;
                    // 20 in hex is "14", so if index 8 holds 0x66 the packet text is "1466".
                    subsystem_workflow.MakeAndSendPacket(20.ToString("X") + ((byte)object_list[8]).ToString("X"));

                    // Times out after 10 s; the reply then stays null and GetProcessorName marks
                    // the file invalid.
                    if (!manual_reset_event.WaitOne(10 * 1000))
                    {
                        channel.CloseConnection();
                    }
                }
            }
            else
            {
                // Null makes GetProcessorName report "Invalid".
                process_name = null;
            }
        }//ExtractSubsystemEnquiryReply

        /// <summary>
        /// Accepts the loop file only when the byte at index 8 is one of the two listed values.
        /// </summary>
        private Boolean CheckIfLoopHexFileIsValid()
        {
            List<byte> lists = new List<byte> { 0x66, 0x68 };
            if (lists.Contains((byte)object_list[8]))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Tries each main-processor extractor in order; the first that accepts the file sets the
        /// mode, the workflow, its addresses and the app info list.
        /// </summary>
        private void ExtractProcessorName(string filePath)
        {
            IHexFileInfo[] hex_file_infos = { new ExtractMainProHexFileInfo(), new ExtractMX5CCardHexFileInfo() };

            foreach (var hex_file_info in hex_file_infos)
            {
                hex_result = hex_file_info.VerifyHexFile(filePath);
                if (hex_result.Equals("hex_file_OPEN_OK"))
                {
                    extract_pro_hexfile_info = hex_file_info;
                    process_name = hex_file_info.ProcessName;
                    proc_workflow = extract_pro_hexfile_info.ProcWorkFlow;
                    // The workflow needs the board address constants from the same extractor
                    // before it can flash.
                    proc_workflow.AddressConstants = extract_pro_hexfile_info.BoardAddress;
                    object_list = extract_pro_hexfile_info.ExtractAppInfo();
                    proc_workflow.IsFlashing = false;
                    break;
                }
            }//hex_file_info

            // Runs after the loop, so hex_result holds the last extractor's verdict when none of
            // them matched.
            if (!hex_result.Equals("hex_file_OPEN_OK"))
            {
                process_name = "Invalid";
            }
        }//ExtractProcessorName

        /// <summary>
        /// Picks the loop-card mode from the board number in the enquiry reply; unknown numbers
        /// give null.
        /// </summary>
        private void ExtractSubsystemProcessName()
        {
            int base_cardnumber = GetBaseCardNumber();

            switch (base_cardnumber)
            {
                case 1170:
                    {
                        process_name = "GOR8CLoopCard";
                    }
                    break;
                case 1199:
                    {
                        // Board 1199 is accepted only when the hex file's processor field is R8C.
                        if ((TProcessor)object_list[0] == TProcessor.processor_R8C)
                        {
                            {
                                process_name = "MX5CR8CLoopCard";
                            }
                        }
                        else
                        {
                            process_name = "Invalid";
                        }
                    }
                    break;
                default:
                    process_name = null;
                    break;
            }
        }//ExtractSubsystemProcessName

        /// <summary>
        /// Joins reply bytes 8 (low) and 9 (high) into a 16-bit number; for example 0x92 and 0x04
        /// give 0x0492, which is 1170. The reply must be at least 10 bytes long.
        /// </summary>
        private int GetBaseCardNumber()
        {
            return ((subsystem_enquiry_reply[9] << 0x08) | (subsystem_enquiry_reply[8]));
        }//GetBaseCardNumber

        /// <summary>
        /// Starts flashing for the mode chosen by GetProcessorName; for any other mode only the
        /// command-line wait below runs.
        /// </summary>
        public void FlasherWorkFlow(Boolean CommandLine)
        {
            switch (process_name)
            {
                case "GOR8CLoopCard":
                case "MX5CR8CLoopCard":
                    {
                        // The GO loop card always uses slot 0, whatever was selected.
                        if (process_name.Equals("GOR8CLoopCard"))
                        {
                            LoopCardIndex = 0;
                        }
                        // -1 means no slot was chosen, which is reported as error code 2.
                        if (LoopCardIndex != -1)
                        {
                            WorkFlowEvents();
                            if (channel != null)
                            {
                                if (!channel.IsOpen)
                                {
                                    channel.OpenConnection();
                                }
                            }
                            else
                            {
                                ConnectPanel();
                            }                           

                            // The workflow is given the channel just before FlashDevice so that it
                            // sends through the same connection.
                            subsystem_workflow.InitialiseDeviceCommunicator(channel);                            
                            subsystem_workflow.FlashDevice(LoopCardIndex);
                        }
                        else
                        {
                            NoResponse = 2;
                        }
                    }//LoopCard
                    break;
                case "GoMainProcessor":
                case "MX5CMainProcessor":
                    {
                        // In UI mode the work runs on background tasks so that the caller returns
                        // at once.
                        if(!CommandLine)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                WorkFlowEvents();
                            });
                            // ProgramMainProcessor is a continuation and runs only after
                            // ConnectPanel finishes; WorkFlowEvents runs on its own task in
                            // parallel.
                            Task.Factory.StartNew(() =>
                            {
                                ConnectPanel();
                            }, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).ContinueWith((Task returnedObject) =>
                            {
                                ProgramMainProcessor();
                            });
                            
                        }
                        else
                        {
                            // The command-line path runs the same steps in order, with a
                            // one-second pause after connecting.
                            WorkFlowEvents();
                            ConnectPanel();
                            Thread.Sleep(1000);
                            ProgramMainProcessor();
                        }
                        
                    }//MainProcessor
                    break;
                default:
                    break;
            }

            // Blocks the calling thread for up to ten seconds while holding the monitor, keeping
            // the command-line process alive as flashing goes on.
            if(CommandLine)
            {
                monitor = new object();
                Monitor.Enter(monitor);
                Monitor.Wait(monitor, 10 * 1000);
                Monitor.Exit(monitor);
            }
        }//FlasherWorkFlow

        /// <summary>
        /// Subscribes this object to the active workflow's progress, response and message-box
        /// events; calling it twice adds duplicate subscriptions.
        /// </summary>
        private void WorkFlowEvents()
        {
            switch (process_name)
            {
                case "GOR8CLoopCard":
                case "MX5CR8CLoopCard":
                    {
                        subsystem_workflow.ProgressChanged += ProgressChanged;
                        subsystem_workflow.DeviceResponse += DeviceResponse;
                        subsystem_workflow.MessageBoxResponse += MessageBoxResponse;
                    }
                    break;
                case "GoMainProcessor":
                case "MX5CMainProcessor":
                    {
                        proc_workflow.ProgressChanged += ProgressChanged;
                        proc_workflow.DeviceResponse += DeviceResponse;
                        proc_workflow.MessageBoxResponse += MessageBoxResponse;
                    }
                    break;
                default:
                    break;
            }           
        }//WorkFlowEvents

        /// <summary>
        /// Raises the message-box event on the UI thread, calling it directly when already there,
        /// then passes UserResponse back to a main-processor workflow.
        /// </summary>
        private void MessageBoxResponse(object sender, Enum message_type)
        {
            if (Application.Current.Dispatcher.CheckAccess())
            {
                MessageBoxResponseEventHandler?.Invoke(null, message_type);
                if (process_name.Equals("GoMainProcessor") || 
                    process_name.Equals("MX5CMainProcessor"))
                {
                    // UserResponse is read right after the handlers return, so it holds what the
                    // subscriber set during the event.
                    proc_workflow.MessageBoxResult = UserResponse;
                }
            }
            else
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    MessageBoxResponseEventHandler?.Invoke(null, message_type);
                    if (process_name.Equals("GoMainProcessor") ||
                        process_name.Equals("MX5CMainProcessor"))
                    {
                        proc_workflow.MessageBoxResult = UserResponse;
                    }
                });
            }
        }//MessageBoxResponse

        /// <summary>
        /// Starts the main-processor flash and sends its first bytes; any exception is reported as
        /// error code 2.
        /// </summary>
        private void ProgramMainProcessor()
        {
            try
            {               
                proc_workflow.FlashConnectedPanel();

                if (extract_pro_hexfile_info != null)
                {
                    // If the workflow is in SndPrgSync with nothing queued and the channel is
                    // open, a single 0x06 byte is sent to start the exchange.
                    if(proc_workflow.TransmitBuffer == null && 
                        proc_workflow.TrxState == TrxState.SndPrgSync &&
                        channel.IsOpen)
                    {
                        transmit_buffer = new byte[] { 0x06 };
                        channel.Transmit(transmit_buffer);
                    }
                }

                // Any buffer the workflow queued is sent and then cleared so that the receive
                // handler does not send it again.
                if (proc_workflow.TransmitBuffer != null)
                {
                    channel.Transmit(proc_workflow.TransmitBuffer);
                    proc_workflow.TransmitBuffer = null;
                }
            }
            catch(Exception)
            {
                NoResponse = 2;
            }
        }//ProgramMainProcessor

        /// <summary>
        /// Copies the active workflow's progress into DataProgress, which raises
        /// FlasherProgressChanged, and logs the packet count.
        /// </summary>
        public void ProgressChanged(Object sender, EventArgs e)
        {
            switch (process_name)
            {
                case "GOR8CLoopCard":
                case "MX5CR8CLoopCard":
                    {
                        DataProgress = subsystem_workflow.Progress;
                    }//LoopCard
                    break;
                case "GoMainProcessor":
                case "MX5CMainProcessor":
                    {
                        DataProgress = proc_workflow.FlashProgress;
                    }//GoM
                    break;
                default:
                    break;
            }

            // The log line uses DataProgress as its counter even when the mode matched no case.
            if (Utils.IsLogEnabled)
            {
                file_logger.RecordLog(LogLevel.Info, "PacketCount " + DataProgress.ToString() + "-:", file_name);
            }
        }//ProgressChanged

        /// <summary>
        /// Passes the active workflow's error code to NoResponse, which raises
        /// FlasherDeviceResponse.
        /// </summary>
        public void DeviceResponse(object sender, EventArgs e)
        {
            switch (process_name)
            {
                case "GOR8CLoopCard":
                case "MX5CR8CLoopCard":
                    {
                        if (subsystem_workflow != null)
                        {
                            NoResponse = subsystem_workflow.NoResponse;
                        }
                        // The loop-card hex helpers are dropped so that the next GetProcessorName
                        // call creates new ones.
                        process_subsystem_hexfile = null;                    
                        loop_hex_fileinfo = null;
                    }//LoopCard
                    break;
                case "GoMainProcessor":
                case "MX5CMainProcessor":
                    {
                        if (proc_workflow != null)
                        {
                            NoResponse = proc_workflow.NoResponse;
                        }
                    }//GoM
                    break;
                default:
                    break;
            }
        }//DeviceResponse

        /// <summary>
        /// Both raisers send a null sender and empty arguments; listeners read the properties
        /// instead.
        /// </summary>
        protected void OnProgressChanged()
        {
            FlasherProgressChanged?.Invoke(null, EventArgs.Empty);
        }//OnProgressChanged

        protected void OnDeviceResponse()
        {
            FlasherDeviceResponse?.Invoke(null, EventArgs.Empty);
        }//OnDeviceResponse

        /// <summary>
        /// Does nothing without a channel; otherwise it zeroes the counters, detaches the handlers
        /// and closes the port.
        /// </summary>
        public void ResetConnection()
        {
            if (channel != null)
            {
                write_datacount = 0;
                read_datacount = 0;

                // Handlers are removed before closing, so no callback runs into the teardown.
                channel.OnTxComplete -= Channel_OnTxComplete;
                channel.OnRxReceived -= Channel_OnRxReceived;
                channel.OnChannelFailure -= Channel_OnChannelFailure;
                channel.IsFlashing = false;
                abstract_logger = null;

                if (channel.IsOpen)
                {
                    channel.CloseConnection();
                }

                // Setting the event frees any enquiry still waiting; nulling it makes
                // GetProcessorName create a new one next time.
                manual_reset_event?.Set();
                manual_reset_event = null;
            }
        }//ResetConnection

        /// <summary>
        /// Closes the connection first, then unhooks this object from both workflows and drops the
        /// references.
        /// </summary>
        public void Dispose()
        {
            ResetConnection();
            // Only the progress and response events are removed here; the message-box event is
            // removed for proc_workflow alone.
            if (subsystem_workflow != null)
            {
                subsystem_workflow.ProgressChanged -= ProgressChanged;
                subsystem_workflow.DeviceResponse -= DeviceResponse;
                subsystem_workflow = null;
            }
            if (proc_workflow != null)
            {
                proc_workflow.ProgressChanged -= ProgressChanged;
                proc_workflow.DeviceResponse -= DeviceResponse;
                proc_workflow.MessageBoxResponse -= MessageBoxResponse;
                proc_workflow = null;
            }

            extract_pro_hexfile_info = null;
            transmit_buffer = null;
        }//Dispose

        #endregion Public Method
    }
}
