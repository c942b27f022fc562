/*
 * Runs a flash-programming session over an IDeviceCommunicator as a state machine held in FState.
 * FlashDevice picks the starting state and calls DataTransmit, which sends that state's command
 * and records in FlasherGlobalDefinitions how many reply bytes to expect. Replies come back
 * through FlasherEventHandler, and states with no reply are advanced through TXCompleteHandler;
 * both check the result, move FState on and call DataTransmit again. When programming goes through
 * a base card, the first reply is decoded by ProcessBaseCardData, ProcessRxMessage and
 * RXDoneEvent, which pick the subsystem index. Pages are written from
 * FlasherGlobalDefinitions.FlashArray and then checked by read-back or by a device CRC, while
 * progress, failures and prompts leave through events and a text log.
 */
using FlasherCommunicator.ChecksumCRC;
using FlasherCommunicator.Command;
using FlasherCommunicator.CommandStructure;
using FlasherCommunicator.FlasherDefinitions;
using FlasherCommunicator.HexFileValidation;
using FlasherCommunicator.Interface;
using FlasherCommunicator.Utilities;
using FlasherLogger.AbstractFlasher;
using FlasherLogger.FactoryFlasher;
using FlasherLogger.FlasherEnums;
using FlasherLogger.FlasherInterface;
using DeviceCommunicator.DeviceInterface;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;

namespace FlasherCommunicator.WorkFlow
{
    /// <summary>
    /// Much of a run's state lives in static members of FlasherGlobalDefinitions and
    /// TProgramControl rather than in this instance, so values left there by another run or by
    /// other code are seen here. InitialiseDeviceCommunicator must be called before FlashDevice,
    /// because every send goes through the stored communicator.
    /// </summary>
    public abstract class AbstractSubsystemWorkFlow : ISubsystemWorkFlow
    {
        /// <summary>
        /// Raised on every assignment to Progress, with empty arguments; handlers read Progress for
        /// the value, which is normally the count of pages sent.
        /// </summary>
        public event EventHandler ProgressChanged;

        /// <summary>
        /// Raised on every assignment to NoResponse; handlers read NoResponse for the code: 1 for
        /// an exception in FlashDevice, 2 for a rejected or unexpected reply, 3 when no programming
        /// route applies.
        /// </summary>
        public event EventHandler DeviceResponse;

        /// <summary>
        /// Raised by the setter of the private DeviceConnectionstatus property.
        /// </summary>
        public event EventHandler ConnectionStatus;

        /// <summary>
        /// Carries a MessageType value such as CUSTOMER_ID_CHECK_ERROR or WRONG_CARD_FITTED for the
        /// listener to show to the user.
        /// </summary>
        public event EventHandler<Enum> MessageBoxResponse;

        AbstractLogger abstractLogger = new FactoryLogger();

        /// <summary>
        /// Reported through Progress rather than NoResponse when the base card answers 0x16, so
        /// ProgressChanged handlers must tell this value apart from a page count.
        /// </summary>
        private const int not_in_commission_error = 101;
        private ILogger fileLogger;
        private IDeviceCommunicator deviceCommunicator;
        private ProcessLoopCardData file_validation = new ProcessLoopCardData();
        private FlashAction faction;
        private string frx_msg;
        private string receivedMessage = string.Empty;
        private string rec_msgcheck = string.Empty;
        /// <summary>
        /// Holds the reply to the product-code query so that CheckFileCompatibility can read fixed
        /// offsets from it.
        /// </summary>
        private readonly byte[] chip_guardata = new byte[256];
        /// <summary>
        /// Copy of the last page written, kept so that VerifySentData can compare it with the
        /// device's read-back.
        /// </summary>
        private readonly byte[] ftx_pagesent = new byte[256];

 
        /// <summary>
        /// Set and cleared as states change; RXDoneEvent reads it to choose how Selected_index is
        /// set.
        /// </summary>
        private bool fFailed;
        /// <summary>
        /// Counts the initialisation steps; DataTransmit sets it to 16 after the burst of 15 zero
        /// bytes, which is what TXCompleteHandler tests.
        /// </summary>
        private int fCounter;

        /// <summary>
        /// CRC of the page most recently sent, rebuilt by TxProgramData and compared with the
        /// two-byte value the device returns in flash_PROGRAM_PAGE_CHECKSUM.
        /// </summary>
        private int crc_checksum;
        /// <summary>
        /// Byte offset into FlashArray of the page being programmed; FoundFirstPageinHexFile
        /// overwrites it through ref before the first page, and FoundNextPageinHexFile moves it on
        /// after each verified page.
        /// </summary>
        private int first_pageaddrs = 0xC000;
        /// <summary>
        /// Once any base-card input arrives, the start and end positions are fixed at 1 and 31,
        /// matching the 31 reply bytes MakeAndSendPacket expects.
        /// </summary>
        private int FStxPos;
        private int FEtxPos;
        private TRxStates serial_io_result;
        private string frx_input = string.Empty;
        private string frx_buff = string.Empty;
        private TRxStates frx_states;
        /// <summary>
        /// Guards the base-card enquiry path in FlasherEventHandler; no shown code resets it, so
        /// only the first such event for an instance goes to ProcessBaseCardData.
        /// </summary>
        private int pCount;
        /// <summary>
        /// Number of pages sent in the current run; FlashDevice zeroes it and TXCompleteHandler
        /// copies it to Progress.
        /// </summary>
        private int FPageSent;

        private int progress;
        private int no_response;
        private string file_name;
        private string log_msg = string.Empty;
        private bool device_connectionstatus;
        /// <summary>
        /// Log directory under the user's roaming application-data folder.
        /// </summary>
        private string dir_name = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Prirator Tools\\FlasherLogger");
        /// <summary>
        /// Loop card number plus 3, used as the base-card subsystem index unless the subsystem name
        /// contains "PSU".
        /// </summary>
        byte loop_driver_index;
        int rec_loop_count;
        
        public TProcessor processor;
 
        /// <summary>
        /// The log header reads static FlasherGlobalDefinitions values at construction time, so the
        /// hex file name, processor and PCB number should be set before an instance is created.
        /// </summary>
        public AbstractSubsystemWorkFlow()
        {
            CreateLog();
        }

       
        /// <summary>
        /// Creates the log.
        /// </summary>
        private void CreateLog()
        {
            if (!Directory.Exists(dir_name))
            {
                // Creates the log folder on first use so the file logger has somewhere to write.
                Directory.CreateDirectory(dir_name);
            }
            file_name = Path.Combine(dir_name, "Logger.txt");
            fileLogger = this.abstractLogger.GetLogType(LogTypes.File);
            // Writes the run header as soon as the logger exists, so each new instance adds a
            // header to the same Logger.txt.
            UpdateHexInfotoFile();
        }

        /// <summary>
        /// Updates the hexinfotofile.
        /// </summary>
        private void UpdateHexInfotoFile()
        {
            // All four lines go to the same file_name path.
            this.fileLogger.RecordLog(LogLevel.Info, "------Flashing Started------", file_name);
            this.fileLogger.RecordLog(LogLevel.Info, "Hex File: " + FlasherGlobalDefinitions.HexFileName, file_name);
            this.fileLogger.RecordLog(LogLevel.Info, "Processor: " + FlasherGlobalDefinitions.Processor.ToString(), file_name);
            this.fileLogger.RecordLog(LogLevel.Info, "PCB No: " + FlasherGlobalDefinitions.PcbNo.ToString(), file_name);
        }
        
        /// <summary>
        /// Initializes the device communicator.
        /// </summary>        
        /// <param name="device_communicator">The device_communicator.</param>
        public void InitialiseDeviceCommunicator(IDeviceCommunicator device_communicator)
        {
            // Stored without a check; a null value only shows up later as an exception during
            // transmission.
            deviceCommunicator = device_communicator;
        }

        /// <summary>
        /// Flashes the device.
        /// </summary>
        /// <param name="loopCardNumber">The loop card number.</param>
        public void FlashDevice(int loopCardNumber = 0)
        {
            // Any exception here, including one from a missing communicator during the first send,
            // is caught and reported as NoResponse 1.
            try
            {
                // Cast to byte: loop card 0 gives index 3 and loop card 1 gives 4; a value of 253
                // would wrap round to 0.
                loop_driver_index = (byte)(loopCardNumber + 3);
                FPageSent = 0;
                bool executeCMND = false;

                // Sets the static base-card flag only when this method is chosen and never clears
                // it here, so once it is set, later calls in the same process also take the
                // base-card route.
                if (FlasherGlobalDefinitions.ProgramMethods == TProgramMethods.program_INDIRECT_INTEGRATED_SUB_SYSTEM)
                {
                    TProgramControl.Program_via_basecard = true;
                }
                // Compares the enum against its zero value, so any programming method other than
                // the zero one turns on the flash setup below.
                if (FlasherGlobalDefinitions.ProgramMethods != 0)
                {
                    executeCMND = true;
                    faction = FlashAction.Flash_Action_Chip_Program;
                }
                if (executeCMND)
                {
                    // Loads the ID code and resets the global flash counters before the first
                    // command leaves.
                    FlasherGlobalDefinitions.TiDArray = FileInformation.IdCode;
                    FlasherGlobalDefinitions.flashCounter = 1;
                    FlasherGlobalDefinitions.fPage1 = true;
                    fCounter = 1;
                }
                // Base-card programming starts with the enquiry, direct programming starts with
                // the zero-byte initialisation, and any other case reports code 3 without sending
                // anything.
                if (TProgramControl.Program_via_basecard)
                {
                    FState = FlashStates.flash_ENQUIRE_BASECARD_HAS_THIS_SUBSYSTEM;
                    DataTransmit();
                }
                else if (TProgramControl.Program_methods_available == 0)
                {
                    FlasherGlobalDefinitions.TiDArray = FileInformation.IdCode;
                    FState = FlashStates.flash_INITIALISATION_STAGE;
                    DataTransmit();
                }
                else
                {
                    NoResponse = 3;
                }
            }
            catch (Exception)
            {
                NoResponse = 1;
            }
        }

        /// <summary>
        /// Datas the transmit.
        /// </summary>
        private void DataTransmit()
        {
            // Clears the reply bookkeeping before each send, so FlasherEventHandler counts only
            // bytes that belong to this command; SendFlashMessage then sets the count to expect.
            string strRawDataPacket;
            byte[] data = new byte[10];
            FlasherGlobalDefinitions.FReplyExpected = false;
            FlasherGlobalDefinitions.FRxMes = string.Empty;
            FlasherGlobalDefinitions.FQtyBytesExpected = 0;
            FlasherGlobalDefinitions.TRxcount = 0;
            switch (FState)
            {
                case FlashStates.flash_ENQUIRE_BASECARD_HAS_THIS_SUBSYSTEM:
                    byte SendAddress = 0x14;
                    // Sends the data as "14" followed by Code in hex; MakeAndSendPacket frames it
                    // and expects 31 reply bytes, and the 2-second sleep blocks the calling
                    // thread.
                    MakeAndSendPacket(SendAddress.ToString("X") + FlasherGlobalDefinitions.Code.ToString("X"));
                    Thread.Sleep(2000);
                    break;
                case FlashStates.flash_INITIALISATION_STAGE_VIA_BASECARD:
                    byte Destination = 0x13;

                    // For a Selected_index of 3, the data string becomes "1303", which MakePacket
                    // frames with id 50 and destination 0; a single reply byte is expected.
                    strRawDataPacket = Destination.ToString("X");

                    strRawDataPacket = strRawDataPacket + TProgramControl.Base_card_subsystem.Selected_index.ToString("X2");
                    byte[] formulatedData = this.MakePacket(50, 0, strRawDataPacket);
                    this.SendFlashMessage(formulatedData, 1, 0);
                    break;
                case FlashStates.flash_USER_SET_BOOT_MODE_ON_PANEL_PERIPHERAL:
                    // This is the only state in which SendFlashMessage honours its delay, so the
                    // 1000 ms wait takes place before the bytes are sent.
                    SendFlashMessage(data = CommandFramer.CMND_USER_SET_BOOT_MODE_ON_PANEL_PERIPHERAL(), 1, 1000);
                    break;
                case FlashStates.flash_INITIALISATION_STAGE:
                    // A single zero byte with no reply expected; the state is moved on by
                    // TXCompleteHandler or by FlasherEventHandler.
                    SendFlashMessage(data = new byte[1], 0, 0);
                    break;
                case FlashStates.flash_INITIALISATION_STAGE_1_15:
                    // Sends 15 more zero bytes 10 ms apart, then sets fCounter to 16 so that the
                    // TXCompleteHandler call below passes its check and moves on to
                    // flash_INITIALISATION_STAGE_16.
                    for (int i = 0; i < 15; i++)
                    {
                        this.SendFlashMessage(new byte[1], 0, 0);
                        Thread.Sleep(10);
                    }
                    fCounter = 16;
                    this.TXCompleteHandler();
                    break;
                case FlashStates.flash_INITIALISATION_STAGE_16:
                    // A single 0xB0 byte; FlasherEventHandler moves on only when the reply's first
                    // byte echoes it.
                    byte bInitByte = 0xB0;
                    data = new byte[] { bInitByte };
                    SendFlashMessage(data, 1, 0);
                    break;
                case FlashStates.flash_SET_BAUD_RATE:
                    byte tBaudRate = 0xB2;
                    data = new byte[] { tBaudRate };
                    SendFlashMessage(data, 1, 0);
                    break;
                case FlashStates.flash_READ_BOOT_VERSION:
                    // Expects 8 reply bytes; FlasherEventHandler moves on once they arrive without
                    // looking at their content.
                    SendFlashMessage(data = CommandFramer.CMND_READ_BOOT_VERSION(), 8, 0);
                    break;
                case FlashStates.flash_CLEAR_STATUS:
                    SendFlashMessage(data = CommandFramer.CMND_PROGRAM_CLEAR_STATUS(), 0, 0);
                    break;
                case FlashStates.flash_WRITE_ID_CHECK:
                    SendFlashMessage(data = CommandFramer.CMND_WRITE_ID_CHECK(), 0, 0);
                    break;
                case FlashStates.flash_CHECK_ID_STATUS:
                    SendFlashMessage(data = CommandFramer.CMND_CHECK_ID_STATUS(), 2, 0);
                    break;
                case FlashStates.flash_CHECK_PRODUCT_CODE:
                    // Expects a full page of data, which is copied into chip_guardata for
                    // CheckFileCompatibility.
                    SendFlashMessage(data = CommandFramer.CMND_CHECK_PRODUCT_CODE(), FlasherGlobalDefinitions.maxPageSize, 0);
                    break;
                case FlashStates.flash_ERASE_BLOCKS:
                    SendFlashMessage(data = CommandFramer.CMND_ERASE_BLOCKS(), 0, 0);
                    break;
                case FlashStates.flash_CHECK_BLOCKS_ERASED:
                    SendFlashMessage(data = CommandFramer.CMND_CHECK_BLOCKS_ERASED(), 2, 0);
                    break;
                case FlashStates.flash_PROGRAM_PAGE:
                    // Writes the page at first_pageaddrs directly through TransmitBytes, so no
                    // reply count is set; TXCompleteHandler then moves the state to
                    // flash_PROGRAM_PAGE_STATUS.
                    TxProgramData(first_pageaddrs);
                    Thread.Sleep(10);
                    break;
                case FlashStates.flash_PROGRAM_PAGE_STATUS:
                    SendFlashMessage(data = CommandFramer.CMND_PROGRAM_PAGE_STATUS(), 2, 0);
                    break;
                case FlashStates.flash_PROGRAM_PAGE_READ_VERIFY:
                    // Requests a read-back of the same page, expecting maxPageSize bytes.
                    TxProgramDataVerify(first_pageaddrs);
                    break;
                case FlashStates.flash_PROGRAM_PAGE_CHECKSUM:
                    // A single 0xFD byte that asks for the device's two-byte page CRC.
                    byte tCheckSumByte = 0xFD;
                    data = new byte[] { tCheckSumByte };
                    SendFlashMessage(data, 2, 0);
                    break;
            }
            // Logs the state whose command was just sent.
            if (Utils.IsLogEnabled)
            {
                this.fileLogger.RecordLog(LogLevel.Info, "Rx: " + FState.ToString(), file_name);
            }
        }

        /// <summary>
        /// Txes the complete handler.
        /// </summary>
        public void TXCompleteHandler()
        {
            // Advances only the states whose commands expect no reply; calls made in any other
            // state do nothing.
            switch (this.FState)
            {
                case FlashStates.flash_INITIALISATION_STAGE:
                    this.FState = FlashStates.flash_INITIALISATION_STAGE_1_15;
                    this.DataTransmit();
                    break;
                case FlashStates.flash_INITIALISATION_STAGE_1_15:
                    // fCounter is already 16 when this is reached from DataTransmit's 1 to 15
                    // case; a call while it is still 1 leaves the state waiting.
                    if (fCounter > 15)
                    {
                        FState = FlashStates.flash_INITIALISATION_STAGE_16;
                        this.DataTransmit();
                    }
                    break;
                case FlashStates.flash_WRITE_ID_CHECK:
                    this.FState = FlashStates.flash_CHECK_ID_STATUS;
                    this.DataTransmit();
                    break;
                case FlashStates.flash_ERASE_BLOCKS:
                    this.FState = FlashStates.flash_CHECK_BLOCKS_ERASED;
                    this.DataTransmit();
                    break;
                case FlashStates.flash_PROGRAM_PAGE:
                    // The count goes up before the status request is sent, so after the first page
                    // Progress becomes 1.
                    this.FPageSent++;
                    this.FState = FlashStates.flash_PROGRAM_PAGE_STATUS;
                    this.DataTransmit();
                    this.Progress = FPageSent;
                    if (Utils.IsLogEnabled)
                    {
                        this.fileLogger.RecordLog(LogLevel.Info, "Packet Count: " + Progress.ToString(), file_name);
                    }
                    break;
            }
        }

        /// <summary>
        /// Subsystemses the workflow_ data reception.
        /// </summary>
        /// <param name="dCount">The d count.</param>
        /// <exception cref="System.Exception"></exception>
        public void FlasherEventHandler(int dCount)
        {
            // dCount is the number of new units the caller reports; the bytes themselves are
            // decoded from the hex text in ReceiveMessage.
            try
            {
                byte tAck, tTmp;
                string tMsgCheck;
                int qty = 0;
                byte[] rxbytedata = null;
                bool bRxOK = false;
                int tCount;

                // The first event of a base-card enquiry is handed to the framed-packet parser
                // instead of the byte counting below.
                if (FState == FlashStates.flash_ENQUIRE_BASECARD_HAS_THIS_SUBSYSTEM && this.pCount == 0)
                {
                    this.pCount++;
                    ProcessBaseCardData(dCount);
                    return;
                }
                else
                {
                    fFailed = false;
                    tMsgCheck = string.Empty;
                    rxbytedata = null;

                    // qty adds dCount to frx_msg, which keeps growing across calls and is cleared
                    // only in flash_INITIALISATION_STAGE_VIA_BASECARD, so later replies are
                    // measured against the running total.
                    if (dCount > 0)
                    {
                        if (frx_msg != null)
                        {
                            qty = frx_msg.Length + dCount;
                        }
                        else
                        {
                            qty = dCount;
                        }

                        // Each pass decodes ReceiveMessage again and appends the byte at FRxcount;
                        // for "0602" with FRxcount 0, two expected bytes and a dCount of 2, it
                        // appends 0x06 and then 0x02.
                        for (tCount = 0; tCount < dCount; tCount++)
                        {
                            if (ReceiveMessage != null)
                            {
                                rxbytedata = Utils.StringToByteArray(ReceiveMessage);
                                // Stops appending once FRxMes reaches the expected count or a full
                                // page, or when the decoded message has no byte at FRxcount.
                                if ((FlasherGlobalDefinitions.FRxMes.Length < FlasherGlobalDefinitions.FQtyBytesExpected) && (FlasherGlobalDefinitions.FRxMes.Length < FlasherGlobalDefinitions.maxPageSize))
                                {
                                    if ((FlasherGlobalDefinitions.FRxcount < FlasherGlobalDefinitions.maxPageSize) && (rxbytedata.Length > FlasherGlobalDefinitions.FRxcount))
                                    {
                                        FlasherGlobalDefinitions.FRxMes += (char)rxbytedata[FlasherGlobalDefinitions.FRxcount];
                                        frx_msg += (char)rxbytedata[FlasherGlobalDefinitions.FRxcount];
                                        FlasherGlobalDefinitions.FRxBufferData[FlasherGlobalDefinitions.FRxcount] = rxbytedata[FlasherGlobalDefinitions.FRxcount];
                                        FlasherGlobalDefinitions.FRxcount += 1;
                                    }
                                }
                            }
                        }
                    }

                    // An exact "8004" during the ID check aborts the run with code 2 and a
                    // customer-ID prompt; the test runs before the count check, so the state never
                    // advances.
                    if (this.ReceiveMessage == "8004" && this.FState == FlashStates.flash_CHECK_ID_STATUS)
                    {
                        NoResponse = 2;
                        this.MessageBoxResponseForFlash(MessageType.CUSTOMER_ID_CHECK_ERROR);
                        return;
                    }
                    
                     // Fewer bytes than expected returns early and keeps what has arrived for the
                     // next call.
                     if (qty >= FlasherGlobalDefinitions.FQtyBytesExpected)
                    {
                        // With no reply expected, any event that gets this far reports code 2,
                        // because qty is never below zero.
                        if (FlasherGlobalDefinitions.FQtyBytesExpected != 0)
                        {
                            switch (this.FState)
                            {
                                // A first byte of 0x06 goes on to boot mode, 0x16 reports the
                                // not-in-commission code through Progress, and any other byte
                                // leaves the state unchanged.
                                case FlashStates.flash_INITIALISATION_STAGE_VIA_BASECARD:
                                    frx_msg = string.Empty;
                                    bRxOK = false;
                                    if (rxbytedata != null && rxbytedata[0] == 0x06)
                                    {
                                        bRxOK = true;
                                    }
                                    else if (rxbytedata != null && rxbytedata[0] == 0x16)
                                    {
                                        Progress = not_in_commission_error;
                                    }
                                    
                                    if (bRxOK)
                                    {
                                        fFailed = true;
                                        fCounter = 1;
                                        FState = FlashStates.flash_USER_SET_BOOT_MODE_ON_PANEL_PERIPHERAL;
                                        DataTransmit();
                                    }
                                    break;
                                case FlashStates.flash_USER_SET_BOOT_MODE_ON_PANEL_PERIPHERAL:
                                    // The boot-mode step goes on to the boot version read only
                                    // when the first reply byte is 0x06; otherwise nothing more is
                                    // sent.
                                    if (rxbytedata != null && rxbytedata[0] == 0x06)
                                    {
                                        fFailed = false;
                                        fCounter = 1;
                                        FState = FlashStates.flash_READ_BOOT_VERSION;
                                        DataTransmit();
                                    }
                                    break;
                                case FlashStates.flash_INITIALISATION_STAGE:
                                    FState = FlashStates.flash_INITIALISATION_STAGE_1_15;
                                    DataTransmit();
                                    fFailed = false;
                                    break;
                                case FlashStates.flash_INITIALISATION_STAGE_16:
                                    tAck = rxbytedata[0];
                                    // Proceeds only when the first reply byte echoes the 0xB0 sent
                                    // by DataTransmit; any other byte leaves the state unchanged
                                    // and nothing more is sent.
                                    if (tAck == 0xB0)
                                    {
                                        FState = FlashStates.flash_SET_BAUD_RATE;
                                        FState = FlashStates.flash_READ_BOOT_VERSION;
                                        DataTransmit();
                                        fFailed = false;
                                    }
                                    break;
                                case FlashStates.flash_SET_BAUD_RATE:
                                    tAck = 0x02;
                                    // The reply must start with 0x02 before the boot version is
                                    // requested.
                                    if (rxbytedata[0] == tAck)
                                    {
                                        fFailed = false;
                                        FState = FlashStates.flash_READ_BOOT_VERSION;
                                        DataTransmit();
                                    }
                                    break;
                                case FlashStates.flash_READ_BOOT_VERSION:
                                    // The boot version bytes are not examined; any complete 8-byte
                                    // reply leads to the ID check.
                                    FState = FlashStates.flash_WRITE_ID_CHECK;
                                    fFailed = false;
                                    DataTransmit();
                                    break;
                                case FlashStates.flash_CHECK_ID_STATUS:
                                    // The reply must be exactly two bytes; a second byte of 0x0C
                                    // or 0x6C leads to the product-code check, and any other value
                                    // stops the run without a report.
                                    if (rxbytedata != null && rxbytedata.Length == 2)
                                    {                                        
                                        tAck = rxbytedata[0];
                                        tTmp = rxbytedata[1];
                                        if (tTmp == 0x0C)
                                        {
                                            FState = FlashStates.flash_CHECK_PRODUCT_CODE;
                                            fFailed = false;
                                            DataTransmit();
                                        }
                                        if (tTmp == 0x6C)
                                        {
                                            FState = FlashStates.flash_CHECK_PRODUCT_CODE;
                                            fFailed = false;
                                            DataTransmit();
                                        }
                                    }
                                    break;
                                case FlashStates.flash_CHECK_PRODUCT_CODE:
                                    // Copies all but the last byte of the page-sized reply before
                                    // the compatibility check reads fixed offsets from it.
                                    for (int i = 0; i < FlasherGlobalDefinitions.maxPageSize - 1; i++)
                                    {
                                        this.chip_guardata[i] = FlasherGlobalDefinitions.FRxBufferData[i];
                                    }
                                    if (CheckFileCompatibility())
                                    {
                                        fFailed = false;
                                        FState = FlashStates.flash_ERASE_BLOCKS;
                                        DataTransmit();
                                    }
                                    else
                                    {
                                        // A mismatch ends the run with code 2 and the
                                        // WRONG_CARD_FITTED prompt before any block is erased.
                                        NoResponse = 2;
                                        this.MessageBoxResponseForFlash(MessageType.WRONG_CARD_FITTED);
                                    } 
                                    break;
                                case FlashStates.flash_CHECK_BLOCKS_ERASED:
                                    // Any two-byte reply is taken as erased; if the hex file
                                    // yields no first page, nothing more is sent.
                                    if (rxbytedata != null && rxbytedata.Length == 2)
                                    {
                                        fFailed = false;                                        
                                        if (file_validation.FoundFirstPageinHexFile(ref first_pageaddrs))
                                        {
                                            FState = FlashStates.flash_PROGRAM_PAGE;
                                            DataTransmit();
                                            
                                        }
                                    }
                                    break;
                                case FlashStates.flash_PROGRAM_PAGE_STATUS:
                                    // A two-byte status picks CRC checking or read-back according
                                    // to CrcHardware; any other length resends the status request
                                    // through ProgramFailRetry.
                                    if (rxbytedata != null && rxbytedata.Length == 2)
                                    {
                                        if (FlasherGlobalDefinitions.CrcHardware)
                                        {
                                            FState = FlashStates.flash_PROGRAM_PAGE_CHECKSUM;
                                        }
                                        else
                                        {
                                            FState = FlashStates.flash_PROGRAM_PAGE_READ_VERIFY;
                                        }
                                        this.DataTransmit();
                                        fFailed = false;
                                    }
                                    else
                                    {
                                        ProgramFailRetry();
                                    }
                                    break;
                                case FlashStates.flash_PROGRAM_PAGE_READ_VERIFY:
                                    // The read-back must be exactly one page long and match
                                    // ftx_pagesent byte for byte, otherwise code 2 ends the run.
                                    if (rxbytedata != null && rxbytedata.Length == FlasherGlobalDefinitions.maxPageSize && VerifySentData())
                                    {
                                        // Moves first_pageaddrs on to the next page; when none is
                                        // left, the run is complete and only the success log line
                                        // is written.
                                        if (Utils.FoundNextPageinHexFile(first_pageaddrs, ref first_pageaddrs))
                                        {
                                            FState = FlashStates.flash_PROGRAM_PAGE;
                                            DataTransmit();
                                            fFailed = false;
                                            if (Utils.IsLogEnabled)
                                            {
                                                this.fileLogger.RecordLog(LogLevel.Info, "Packet." + Progress.ToString(), file_name);
                                            }
                                        }
                                        else if (Utils.IsLogEnabled)
                                        {
                                            this.fileLogger.RecordLog(LogLevel.Info, "Flashing Success", file_name);
                                        }
                                    }
                                    else
                                    {
                                        NoResponse = 2;
                                    }
                                    break;
                                case FlashStates.flash_PROGRAM_PAGE_CHECKSUM:
                                    if (rxbytedata != null && rxbytedata.Length == 2)
                                    {
                                        // Little-endian: the reply bytes 0x34 and 0x12 give 0x34 +
                                        // 0x12 * 256 = 0x1234, which must equal the CRC computed
                                        // while sending.
                                        int tRemoteCRC = rxbytedata[0] + (rxbytedata[1] * 256);
                                        if (tRemoteCRC == crc_checksum)
                                        {
                                            if (Utils.FoundNextPageinHexFile(first_pageaddrs, ref first_pageaddrs))
                                            {
                                                FState = FlashStates.flash_PROGRAM_PAGE;
                                                DataTransmit();
                                                fFailed = false;
                                            }
                                            else if (Utils.IsLogEnabled)
                                            {
                                                this.fileLogger.RecordLog(LogLevel.Info, "Flashing Success", file_name);
                                            }
                                        }
                                        else
                                        {
                                            NoResponse = 2;
                                        }
                                    }
                                    else
                                    {
                                        ProgramFailRetry();
                                    }
                                    break;
                            }

                            // Resets the receive index after a complete reply so the next reply is
                            // stored from offset 0; FRxMes is cleared separately by the next
                            // DataTransmit.
                            FlasherGlobalDefinitions.FRxcount = 0;
                            rec_loop_count = 0;
                        }
                        else
                        {
                            NoResponse = 2;
                            return;
                        }
                    }
                    else
                    {
                        return;
                    }
                }
            }
            catch (Exception exe)
            {
                // Rethrows to the caller, so failures in this handler are not turned into
                // NoResponse codes.
                throw exe;
            }
            // Logs the state reached after handling the reply, that is, the state whose command
            // has just been sent.
            if (Utils.IsLogEnabled)
            {
                this.fileLogger.RecordLog(LogLevel.Info, "Tx: " + FState.ToString(), file_name);
            }
        }

        /// <summary>
        /// Programs the fail retry.
        /// </summary>
        private void ProgramFailRetry()
        {
            // The bounds 0 and 10 are both inclusive, so the current state's command is sent 11
            // times in a row without waiting for any reply.
            for (int retry = 0; retry <= 10; retry++)
            {
                this.DataTransmit();
            }
        }

        /// <summary>
        /// Verifies the sent data.
        /// </summary>
        private bool VerifySentData()
        {
            // Checks every byte of the page instead of stopping at the first mismatch; the result
            // is true only if all maxPageSize bytes match.
            bool bVerifyStatus = true;
            for (int counti = 0; counti <= FlasherGlobalDefinitions.maxPageSize - 1; counti++)
            {
                if (ftx_pagesent[counti] != FlasherGlobalDefinitions.FRxBufferData[counti])
                {
                    bVerifyStatus = false;
                }
            }
            return bVerifyStatus;
        }

        /// <summary>
        /// Txes the data program.
        /// </summary>
        /// <param name="fAddrs">The f addrs.</param>
        private void TxProgramData(int fAddrs)
        {
            // The address is sent as a page number: fAddrs 0xC000 gives page 0xC0, middle 0xC0 and
            // high 0x00, so the header is "41C000", that is, the bytes 0x41, 0xC0, 0x00.
            int page = fAddrs / 256;
            int addressMiddle = page % 256;
            int addressHigh = page / 256;
            string tSendAddresses = 0x41.ToString("X") + addressMiddle.ToString("X2") + addressHigh.ToString("X2");
            // The CRC restarts for each page, and CrcInputByte folds in every byte of the page in
            // order.
            crc_checksum = 0;
            int i;
            string str;
            string sPageData;
            byte[] bSendAddress = Utils.StringToByteArray(tSendAddresses);
            // The header and the page data go out in two separate transmits.
            TransmitBytes(bSendAddress);
            sPageData = string.Empty;
            // FlashArray must hold at least fAddrs + maxPageSize bytes; the page is kept in
            // ftx_pagesent, turned into hex text and decoded back to the same bytes for sending.
            for (i = 0; i <= FlasherGlobalDefinitions.maxPageSize - 1; i++)
            {
                ftx_pagesent[i] = FlasherGlobalDefinitions.FlashArray[fAddrs + i];
                str = FlasherGlobalDefinitions.FlashArray[fAddrs + i].ToString("X2");
                CrcMethod.CrcInputByte(ref crc_checksum, ftx_pagesent[i]);
                sPageData = sPageData + str;
            }
            byte[] tPacketSentData = Utils.StringToByteArray(sPageData);
            TransmitBytes(tPacketSentData);
        }

        /// <summary>
        /// Txes the data program verify.
        /// </summary>
        /// <param name="fAddrs">The f addrs.</param>
        private void TxProgramDataVerify(int fAddrs)
        {
            int page = fAddrs / 256;
            int addressMiddle = page % 256;
            int addressHigh = page / 256;
            // Uses the same page-number addressing as TxProgramData with a 0xFF lead byte, so
            // 0xC000 gives FF C0 00; the 100 ms delay has no effect because SendFlashMessage
            // sleeps only in the boot-mode state.
            string tSendAddresses = 0xFF.ToString("X") + addressMiddle.ToString("X2") + addressHigh.ToString("X2");
            byte[] bSendAddress = Utils.StringToByteArray(tSendAddresses);
            SendFlashMessage(bSendAddress, FlasherGlobalDefinitions.maxPageSize, 100);
        }

        /// <summary>
        /// Sends the flash message.
        /// </summary>
        /// <param name="bytes">The bytes.</param>
        /// <param name="qtyreplyBytes">The QTYREPLY bytes.</param>
        /// <param name="msDelay">The ms delay.</param>
        private void SendFlashMessage(byte[] bytes, int qtyreplyBytes, int msDelay)
        {
            // The expected count is set before transmitting, so it is in place when
            // FlasherEventHandler handles the reply.
            FlasherGlobalDefinitions.FQtyBytesExpected = qtyreplyBytes;
            FlasherGlobalDefinitions.FReplyExpected = qtyreplyBytes > 0;
            if ((msDelay > 0) && (FState == FlashStates.flash_USER_SET_BOOT_MODE_ON_PANEL_PERIPHERAL))
            {
                Thread.Sleep(msDelay);
            }
            TransmitBytes(bytes);
        }
        
        /// <summary>
        /// Transmits the bytes.
        /// </summary>
        /// <param name="bytes">The bytes.</param>
        private void TransmitBytes(byte[] bytes)
        {
            deviceCommunicator.Transmit(bytes);
        }

        /// <summary>
        /// Forms the packet.
        /// </summary>
        /// <param name="packet_id">The packet_id.</param>
        /// <param name="memory_access">The memory_access.</param>
        /// <param name="destination">The destination.</param>
        /// <param name="data">The data.</param>
        public static byte[] FormPacket(byte packet_id, byte memory_access, int destination, string data)
        {
            // packet_id is written with "X" and no padding, so it needs a value of at least 0x10
            // to give two hex digits; a smaller id makes the string an odd length.
            int destination_low, destination_high;            
            byte crc_low = 0;
            byte crc_high = 0;
            destination_low = destination % 256;
            // The destination is split into little-endian bytes: 0x0201 gives low 0x01 and high
            // 0x02, written as "0102".
            destination_high = (destination >> 8) & 0xff;

            if (memory_access != 0)
            {
                // A nonzero memory_access adds one byte between the id and the destination;
                // MakePacket always passes 0, which leaves it out.
                data = packet_id.ToString("X") + memory_access.ToString("X2") + destination_low.ToString("X2") + destination_high.ToString("X2") + data;               
            }
            else
            {
                data = packet_id.ToString("X") + destination_low.ToString("X2") + destination_high.ToString("X2") + data;
            }

            // The CRC is computed over the assembled hex text and its character count, and the low
            // byte is appended before the high byte.
            CrcMethod.CRCCalculateHexString(data, data.Length, ref crc_low, ref crc_high);
            data = data + crc_low.ToString("X2") + crc_high.ToString("X2");

            // Framed by FE and FD; for example, id 50, destination 0 and data "1303" give the text
            // "FE3200001303", then the two CRC bytes, then "FD", before it is decoded to bytes.
            data = 0xFE.ToString("X") + data + 0xFD.ToString("X");
            return Utils.StringToByteArray(data);
        }

        /// <summary>
        /// Makes the packet.
        /// </summary>
        /// <param name="packet_id">The packet_id.</param>
        /// <param name="dest">The dest.</param>
        /// <param name="data">The data.</param>       
        private byte[] MakePacket(byte packet_id, int dest, string data)
        {
            return FormPacket(packet_id, 0, dest, data);
            
        }

        /// <summary>
        /// Makes and sends the packet.
        /// </summary>
        /// <param name="data">The data.</param>
        public void MakeAndSendPacket(string data)
        {
           // Passes 1 as the destination, so the packet text starts "320100", and sets 31 expected
           // bytes without setting FReplyExpected.
           byte[] outputByte = this.MakePacket(50, 1, data);
           FlasherGlobalDefinitions.FQtyBytesExpected = 31;
           this.TransmitBytes(outputByte);
        }
        
        /// <summary>
        /// Processes the base card data.
        /// </summary>
        /// <param name="count">The count.</param>
        private void ProcessBaseCardData(int count)
        {
            // ReceiveMessage holds hex text; it is appended to frx_buff and then decoded by
            // ProcessRxMessage.
            frx_input = ReceiveMessage;
            if (!string.IsNullOrEmpty(frx_input))
            {
                frx_buff += frx_input;
                FStxPos = 1;
                FEtxPos = 31;
            }
            // The decode runs as soon as input arrives and the buffer is emptied whatever the
            // result, so a reply split across two events is not joined.
            if ((FStxPos > 0) && (FEtxPos > FStxPos))
            {
                this.frx_states = this.ProcessRxMessage(ref this.frx_buff, FStxPos, FEtxPos);
                frx_buff = "";
                this.RXDoneEvent(this.frx_states);
            }
            // Drops the buffer once it passes 100 characters so it cannot keep growing.
            if (frx_buff.Length > 100)
            {
                frx_buff = "";
            }            
            frx_input = "";
        }

        /// <summary>
        /// Processes the rx message.
        /// </summary>
        /// <param name="rx_buff">The rx_buff.</param>
        /// <param name="stx_posn">The stx_posn.</param>
        /// <param name="etx_posn">The etx_posn.</param>       
        public TRxStates ProcessRxMessage(ref string rx_buff, int stx_posn, int etx_posn)
        {
            TRxStates tResult = TRxStates.packet_CORRUPT;
            try
            {
                byte temp;
                string str = "";
                // A zero start position or an end position before the start gives packet_CORRUPT
                // at once.
                if ((stx_posn == 0) || (etx_posn < stx_posn))
                {
                    return tResult;
                }
                int i;
                bool flag = false;
                rx_buff = Utils.HexStringToString(rx_buff);
                // With positions 1 and 31 this reads decoded indexes 1 to 29, skipping the first
                // character; a buffer shorter than 30 characters throws, which the catch turns
                // into packet_CORRUPT.
                for (i = stx_posn; i < (etx_posn - 1); i++)
                {
                    temp = (byte)rx_buff[i];
                    // The value 250 marks that the next character is offset by 250, so 250
                    // followed by 3 gives 253; two 250 markers in a row make the packet corrupt.
                    if (temp == 250)
                    {
                        if (flag)
                        {
                            return tResult;
                        }
                        flag = true;
                    }
                    else
                    {
                        if (flag)
                        {
                            str += ((char)(temp + 250)).ToString();
                        }
                        else
                        {
                            str += ((char)temp).ToString();
                        }
                        flag = false;
                    }
                }
                // Fewer than five decoded characters cannot hold the header and CRC, so the packet
                // counts as corrupt.
                if (str.Length < 5)
                {
                    return tResult;
                }
                // Encoding.ASCII replaces characters above 127 with '?', so rawdata[0] (packet id)
                // and rawdata[3] (address) are reliable only for values below 128.
                byte[] rawdata = Encoding.ASCII.GetBytes(str);
                FlasherGlobalDefinitions.TCommsPacketRecadrs = rawdata[3];
                FlasherGlobalDefinitions.TCommsPacketRecadrsPacID = rawdata[0];
                // The last two characters are the CRC, low then high, matching the order
                // FormPacket appends them; the CRC is recomputed over everything before them.
                byte ah = (byte)str[str.Length - 1];
                byte al = (byte)str[str.Length - 2];
                byte crch = 0;
                byte crcl = 0;
                CrcMethod.CRCCalculate(str, str.Length - 2, ref crcl, ref crch);
                str.Remove(1, 3);
                // Stored before the CRC comparison, so the data is still published when the packet
                // turns out corrupt.
                FlasherGlobalDefinitions.TCommsPacketRecData = str;
                if ((al == crcl) && (ah == crch))
                {
                    tResult = TRxStates.packet_INTACT;
                }
            }
            catch (Exception e)
            {
            }           
            // Any exception inside the try, such as an index past the end of a short buffer,
            // leaves the result at packet_CORRUPT.
            return tResult;
        }

        /// <summary>
        /// RXes the done event.
        /// </summary>
        /// <param name="rxStates">The rx states.</param>
        private void RXDoneEvent(TRxStates rxStates)
        {
            // Both ids stay 0 for a corrupt packet, so neither branch below matches, yet the code
            // still goes on with whatever Base_card_subsystem already holds.
            int lRecAdrsPacID = 0;
            int lRecAdrs = 0;
            this.serial_io_result = rxStates; 
            fFailed = true;
            if (rxStates == TRxStates.packet_INTACT)
            {
                lRecAdrsPacID = FlasherGlobalDefinitions.TCommsPacketRecadrsPacID;
                lRecAdrs = FlasherGlobalDefinitions.TCommsPacketRecadrs;
            }

            if ((lRecAdrsPacID == 0x7D0) && (FState == FlashStates.flash_ENQUIRE_BASECARD_HAS_THIS_SUBSYSTEM))
            {
                FState = FlashStates.flash_INITIALISATION_STAGE_VIA_BASECARD;
                fFailed = false;
                DataTransmit();
            }
            // A reply with id 0x33 from address 0x14 fills in the subsystem details; decoded
            // characters 5 and 6 form the PCB number little-endian, so 0x1C and 0x04 give 28 +
            // 1024 = 1052.
            if ((lRecAdrsPacID == 0x33) && (lRecAdrs == 0x14))
            {
                byte tTmp = (byte)FlasherGlobalDefinitions.TCommsPacketRecData[2];
                TProgramControl.Base_card_subsystem.Found = true;
                TProgramControl.Base_card_subsystem.First_index = (byte)FlasherGlobalDefinitions.TCommsPacketRecData[3];
                TProgramControl.Base_card_subsystem.Qty = (byte)FlasherGlobalDefinitions.TCommsPacketRecData[4];
                TProgramControl.Base_card_subsystem.Basecard_pcb_no = (byte)FlasherGlobalDefinitions.TCommsPacketRecData[5] + ((byte)FlasherGlobalDefinitions.TCommsPacketRecData[6] * 256);
                TProgramControl.Base_card_subsystem.Other_details = (byte)FlasherGlobalDefinitions.TCommsPacketRecData[7];
            }
            // Found is worked out again from Qty, so a reply that reports zero subsystems clears
            // the flag set just above.
            TProgramControl.Base_card_subsystem.Found = TProgramControl.Base_card_subsystem.Qty > 0;
            if (TProgramControl.Base_card_subsystem.Found)
            {
                char c;
                int i;
                bool brk = false;

                TProgramControl.Base_card_subsystem.Name = "";
                // Reads the name from characters 8 to 27 and stops adding at the first zero
                // character; shorter data throws, and the exception reaches FlasherEventHandler's
                // rethrow.
                for (i = 1; i <= 20; i++)
                {
                    c = FlasherGlobalDefinitions.TCommsPacketRecData[7 + i];
                    if (c == 0)
                    {
                        brk = true;
                    }
                    if (!brk)
                    {
                        TProgramControl.Base_card_subsystem.Name += c.ToString();
                    }
                }                
                fFailed = false;
                TProgramControl.Base_card_subsystem.Slave_enable_header = (TProgramControl.Base_card_subsystem.Other_details & 0x01) != 0;
                TProgramControl.Base_card_subsystem.Auto_boot_support = (TProgramControl.Base_card_subsystem.Other_details & 0x01) != 0;
                // When bit 0 of Other_details is set, fFailed becomes true and the else branch
                // below runs, which always uses loop_driver_index.
                if (TProgramControl.Base_card_subsystem.Slave_enable_header)
                {
                    fFailed = true;
                }
                else
                { 
                    fFailed = false;
                }

                // Both branches send the base-card initialisation; they differ only in
                // Selected_index, which is 7 for a name containing "PSU" when bit 0 is clear and
                // the state is not already flash_INITIALISATION_STAGE_VIA_BASECARD, otherwise the
                // loop driver index (3 for loop card 0).
                if ((fFailed == false) && (FState != FlashStates.flash_INITIALISATION_STAGE_VIA_BASECARD))
                {
                    if (TProgramControl.Base_card_subsystem.Name.Contains("PSU"))
                    {
                        TProgramControl.Base_card_subsystem.Selected_index = 7;
                    }
                    else
                    {
                        TProgramControl.Base_card_subsystem.Selected_index = loop_driver_index;
                    }
                    FState = FlashStates.flash_INITIALISATION_STAGE_VIA_BASECARD;
                    DataTransmit();
                }
                else
                {
                    TProgramControl.Base_card_subsystem.Selected_index = loop_driver_index;
                    FState = FlashStates.flash_INITIALISATION_STAGE_VIA_BASECARD;
                    DataTransmit();
                }
            }
        }

        #region Properties
        /// <summary>
        /// Public, so outside code can read or change the current step between events.
        /// </summary>
        public FlashStates FState
        {
            get;
            set;
        }
        /// <summary>
        /// The caller must store the received hex text here before calling FlasherEventHandler,
        /// which decodes it again on each pass.
        /// </summary>
        public string ReceiveMessage
        {
            get
            {
                return receivedMessage;
            }
            set
            {
                this.receivedMessage = value;
            }
        }

        /// <summary>
        /// Every assignment raises ProgressChanged, even when the value is unchanged or is the
        /// not-in-commission code.
        /// </summary>
        public int Progress
        {
            get
            {
                return progress;
            }
            set
            {
                progress = value;
                OnProgressChanged();
            }
        }

        /// <summary>
        /// Every assignment raises DeviceResponse, so setting a code here both records the failure
        /// and notifies listeners.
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
                NoDeviceResponse();
            }
        }

        /// <summary>
        /// Setting this raises ConnectionStatus through DevConnectionStatus.
        /// </summary>
        private bool DeviceConnectionstatus
        {
            get
            {
                return device_connectionstatus;
            }
            set
            {
                device_connectionstatus = value;
                DevConnectionStatus();
            }
        }
        #endregion

        /// <summary>
        /// Called when [progress changed].
        /// </summary>
        protected virtual void OnProgressChanged()
        {
            // With no subscribers the null-conditional call does nothing.
            ProgressChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Called when [no device response].
        /// </summary>
        protected virtual void NoDeviceResponse()
        {
            // Listeners read NoResponse from the sender to find out which failure occurred.
            DeviceResponse?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Called when [connection status changed].
        /// </summary>
        protected virtual void DevConnectionStatus()
        {
            // Raised with empty arguments; listeners read the state themselves.
            ConnectionStatus?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Checks the file compatibility.
        /// </summary>
        private bool CheckFileCompatibility()
        {
            bool bCompatible = false;
            byte bChipCode = 0x00;
            int fpgaPcbNo = 0;

            // The chip code is read only when byte 0 is 0x12 and byte 15 is 0xCD; otherwise it
            // stays 0 and the card is accepted without further checks.
            if ((chip_guardata[0] == 0x12) && (chip_guardata[15] == 0xcd))
            {
                bChipCode = chip_guardata[6];
            }

            if (bChipCode == 0)
            {
                bCompatible = true;
                return bCompatible;
            }

            byte fpgaDcs = chip_guardata[9];
            // The FPGA PCB number is little-endian in bytes 11 and 12: 0x49 and 0x04 give 73 +
            // 1024 = 1097.
            fpgaPcbNo = chip_guardata[11] + (chip_guardata[12] * 256);
    
            // Chip code 6 forces the PCB number to 1052 whatever bytes 11 and 12 hold.
            if (bChipCode == 6)
            {
                fpgaPcbNo = 1052;
            }

            // Only the target PCB numbers 1052, 1097, 1098 and 1189 can pass, and only when they
            // equal the number read from the chip; for example, target 1097 with chip bytes 0x49,
            // 0x04 is compatible.
            if ((FlasherGlobalDefinitions.PcbNo == 1052) || (FlasherGlobalDefinitions.PcbNo >= 1097 && FlasherGlobalDefinitions.PcbNo <= 1098) || (FlasherGlobalDefinitions.PcbNo == 1189))
            {
                if (fpgaPcbNo == FlasherGlobalDefinitions.PcbNo)
                {
                    bCompatible = true;
                }
            }
            else
            {
                bCompatible = false;
            }

            return bCompatible;
        }

        /// <summary>
        /// Called when [message box response for flash].
        /// </summary>
        /// <param name="message_type"></param>
        public virtual void MessageBoxResponseForFlash(Enum message_type)
        {            
            // Virtual, so a derived workflow can replace the prompt; the default raises
            // MessageBoxResponse with the given message type.
            MessageBoxResponse?.Invoke(this, message_type);
        }
    }
}
