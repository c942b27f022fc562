/*
 * Runs a device-flashing session over XModem-style 132-byte frames as a state machine.
 * FlashProgram picks the image's offset range and sends an erase command. Each reply passed to
 * DataReceiveHandler then moves trxState on: it programs the image block by block, reads each
 * block back and compares it, then sends a bank-swap command, with a forced swap if the device
 * reports an error code. Outgoing bytes are left in TransmitBuffer rather than written anywhere.
 * Progress and errors are reported through events raised by the FlashProgress and NoResponse
 * setters.
 */
namespace FlasherCommunicator.WorkFlow
{
    using FlasherCommunicator.FlasherDefinitions;
    using FlasherCommunicator.Interface;
    using FlasherCommunicator.Resources;
    using FlasherCommunicator.Utilities;
    using System;
    using System.Reflection;
    using System.Resources;
    using System.Threading;
    using System.Windows;
    /// <summary>
    /// Base flasher whose command, frame and block state lives in private fields shared by every
    /// step. Subclasses can override the public virtual members, such as
    /// FetchingPanelInformationforProductCode and FlashConnectedPanel.
    /// </summary>
    public abstract class AbstractProcWorkFlow : IProcWorkFlow
    {
        /// <summary>
        /// Status text for the latest reply; it is cleared at the start of each DataReceiveHandler
        /// call.
        /// </summary>
        private string sMsg = string.Empty;
        private FlashCMD flashCmd;
        /// <summary>
        /// Current protocol state; together with flashCmd.Id it decides how the next received bytes
        /// are read.
        /// </summary>
        private FlasherDefinitions.TrxState trxState;
        /// <summary>
        /// Block being programmed; Index counts how many of its bytes have already gone out in
        /// 128-byte frames.
        /// </summary>
        private BlockBuffer txBlockBuf;
        /// <summary>
        /// Read-back copy of the block last programmed, filled 128 bytes per received frame and
        /// compared against txBlockBuf.
        /// </summary>
        private BlockBuffer rxBlockBuf;
        /// <summary>
        /// Counter holds the block number expected in the next received frame.
        /// </summary>
        private XModemFrame rxFrame;
        /// <summary>
        /// Counter holds the block number for the next sent frame; Buffer is reused for every frame
        /// sent.
        /// </summary>
        private XModemFrame txFrame;
        /// <summary>
        /// When positive, READ data frames are counted off 128 bytes at a time and discarded
        /// instead of being copied into rxBlockBuf.
        /// </summary>
        private int iBytesToReadChip;

        private int flashProgress;
        private byte[] transmitBuffer;
        private int noResponse;
        private readonly ResourceManager resourceManager;
        /// <summary>
        /// False while waiting for the first bank-swap status; true once a forced swap has been
        /// started, so the next status ends the session.
        /// </summary>
        private bool isForceBankSwapCalled;
        /// <summary>
        /// Set when a forced swap is sent for an empty device, so that the swap command's ACK ends
        /// the session.
        /// </summary>
        private bool is_empty_panel_flashed = false;

        public IAddressConstants AddressConstants { get; set; }

        /// <summary>
        /// Creates the command, block and frame objects once; their state is reused across every
        /// command in the session.
        /// </summary>
        public AbstractProcWorkFlow()
        {
            this.flashCmd = new FlashCMD();
            this.txBlockBuf = new BlockBuffer();
            this.rxBlockBuf = new BlockBuffer();
            this.rxFrame = new XModemFrame();
            this.txFrame = new XModemFrame();
            this.resourceManager = new ResourceManager("FlasherCommunicator.Resources.StringResource", Assembly.GetExecutingAssembly());
        }
        public virtual FlashCMD FlashCMD
        {
            get { return this.flashCmd; }
        }

        public virtual TrxState TrxState
        {
            get { return this.trxState; }
        }
        public virtual byte[] TransmitBuffer
        {
            get { return this.transmitBuffer; }
            set { this.transmitBuffer = value; }
        }
        /// <summary>
        /// Setting this always raises ProgressChanged, even when the value is unchanged, so each
        /// increment reaches listeners.
        /// </summary>
        public virtual int FlashProgress
        {
            get
            {
                return this.flashProgress;
            }

            set
            {
                this.flashProgress = value;
                this.OnProgressChanged();
            }
        }

        public event EventHandler ProgressChanged;
        public event EventHandler DeviceResponse;
        public event EventHandler<Enum> MessageBoxResponse;

        /// <summary>
        /// Error channel: any assignment raises DeviceResponse, so writing an ErrorCode here is how
        /// failures are reported.
        /// </summary>
        public int NoResponse
        {
            get
            {
                return this.noResponse;
            }

            set
            {
                this.noResponse = value;
                this.NoDeviceResponse();
            }
        }
        public bool IsFlashing { get;  set; }

        /// <summary>
        /// Entry point of programming. It sets HexImageBuffer.Idx_Start and Idx_end as offsets into
        /// BytBuffer by image type, then sends erase. The erase ACK in DataReceiveHandler starts
        /// the first ProgramBlock. An invalid image reports ErrHexFile and sends nothing.
        /// </summary>
        public virtual void FlashProgram()
        {
            if (HexImageType.E_HEX_IMG_INVALID != HexImageBuffer.Type)
            {
                if (HexImageType.E_HEX_IMG_BOOTLOADER == HexImageBuffer.Type)
                {
                    // Offsets are relative to EndAddress, because ProgramBlock adds EndAddress
                    // back when it forms the device address.
                    HexImageBuffer.Idx_Start =  (AddressConstants.BlLowAddress - AddressConstants.BlHighAddress) + 1 - (AddressConstants.EndAddress);
                    HexImageBuffer.Idx_end =(AddressConstants.BlLowAddress) - (AddressConstants.EndAddress);
                }

                /* Check application validity */
                if (HexImageType.E_HEX_IMG_APPLICATION == HexImageBuffer.Type)
                {
                    HexImageBuffer.Idx_Start = 0;
                    // The EndAddress terms cancel, leaving EndLowAddress - BlHighAddress - 1. For
                    // example, if that difference is 0x8000, the range covers offsets 0 to 0x7FFF.
                    HexImageBuffer.Idx_end = (uint)(AddressConstants.EndAddress + (AddressConstants.EndLowAddress - AddressConstants.BlHighAddress) - 1) - AddressConstants.EndAddress;

                    // Packs major into the high byte and minor into the low byte: major 2 and
                    // minor 5 give 0x0205.
                    uint uiPanelAppVersion = (uint)((PanelAppInfo.major_sw_rev << 8) + PanelAppInfo.minor_sw_rev);
                    uint uiPanelAppProtocol = PanelAppInfo.protocols_support;

                    // When either field reads as all ones (0xFFFF or 0xFF), valid is set to true.
                    if (uiPanelAppVersion == 0xFFFF || uiPanelAppProtocol == 0xFF)
                    {
                        PanelAppInfo.valid = true;
                    }
                }
                if (HexImageType.E_HEX_IMG_COMBINED == HexImageBuffer.Type)
                {
                    HexImageBuffer.Idx_Start = 0;
                    HexImageBuffer.Idx_end = (AddressConstants.BlLowAddress) - (AddressConstants.EndAddress);
                }

                if (HexImageType.E_HEX_IMG_INVALID != HexImageBuffer.Type)
                {
                    // Clears the flag left by an earlier run, so the new run does not end after
                    // its first block.
                    this.txBlockBuf.LastSec = false;
                    HexImageBuffer.Index = HexImageBuffer.Idx_Start;
                    this.EraseCMDND();
                }
            }
            else
            {
                this.NoResponse = (int)ErrorCode.ErrHexFile;
            }
        }

        /// <summary>
        /// Sends erase with both parameters zero through BuildFlashCMD, so no address rebasing is
        /// applied.
        /// </summary>
        private void EraseCMDND()
        {
            this.BuildFlashCMD((uint)FlashCommand.ERASE_CMD_0x03_ND, 0, 0);
            this.SendFlashCMD();
        }

        public virtual void FlashConnectedPanel()
        {
            
        }
        /// <summary>
        /// Skips forward over blocks whose bytes all equal defaultFlashVerifyData and sends PROG
        /// for the first block that holds data. If only blank blocks remain, it sends nothing and
        /// sets E_RX_CMD_SWAP_BANK, so the swap command goes out on the next received data.
        /// </summary>
        public virtual void ProgramBlock()
        {
            this.txBlockBuf.Address = 0;
            this.txBlockBuf.Bytes = 0;
            this.txBlockBuf.Index = 0;
           
            byte[] SrcArray= new byte[MemLimit.DEFAULT_BLOCK_BUF_BYTES];
            bool isEmptyBlock = true;
            do
            {
                // Each pass copies one whole block starting at Index, so each block starts at a
                // multiple of the block size counted from Idx_Start.
                this.CopyArrayStartIndex(SrcArray, HexImageBuffer.BytBuffer, (int)HexImageBuffer.Index, (int)MemLimit.DEFAULT_BLOCK_BUF_BYTES);
                for (int iCnt = 0; iCnt < MemLimit.DEFAULT_BLOCK_BUF_BYTES; iCnt++)
                {
                    if (FlasherGlobalDefinitions.defaultFlashVerifyData != SrcArray[iCnt])
                    {
                        isEmptyBlock = false;
                        break;
                    }
                }

                if (isEmptyBlock)
                {
                    // A blank block is skipped by advancing Index one block size; the loop stops
                    // at the first data block or once Index passes Idx_end.
                    HexImageBuffer.Index += MemLimit.DEFAULT_BLOCK_BUF_BYTES;
                }
            }
            while ((true == isEmptyBlock) && (HexImageBuffer.Index < HexImageBuffer.Idx_end + 1));

            if (!isEmptyBlock)
            {
                this.txBlockBuf.buffer = SrcArray;
                // Turns the offset back into a device address; BuildFlashCMDProg later subtracts
                // EndLowAddress from it.
                this.txBlockBuf.Address = AddressConstants.EndAddress + HexImageBuffer.Index;
                this.txBlockBuf.Bytes = MemLimit.DEFAULT_BLOCK_BUF_BYTES;

                // Sends only the command frame; the data frames follow one per ACK in
                // DataReceiveHandler's PROG case.
                this.BuildFlashCMDProg((uint)FlashCommand.PROG_CMD_0x01, this.txBlockBuf.Address, this.txBlockBuf.Bytes);

                this.SendFlashCMD();
                // Index already points at the next block, so the following ProgramBlock call
                // resumes there.
                HexImageBuffer.Index += MemLimit.DEFAULT_BLOCK_BUF_BYTES;

            }
            else
            {
                this.trxState = TrxState.E_RX_CMD_SWAP_BANK;
            }

            // The last-block flag is copied into rxBlockBuf at read-back, where it decides between
            // a bank swap and the next block.
            if (HexImageBuffer.Index > HexImageBuffer.Idx_end)
            {
                this.txBlockBuf.LastSec = true;
            }
          
        }
        /// <summary>
        /// Dispatches first on trxState and then on the command last sent. Each call usually leaves
        /// the next bytes to send in TransmitBuffer and a new state.
        /// </summary>
        public virtual void DataReceiveHandler(byte[] buffer, int numOfBytes)
        {
            this.sMsg = string.Empty;
            switch (this.trxState)
            {          
                case TrxState.E_RX_WAIT_FOR_ACK:
                    // An empty reply is ignored and the state is left unchanged.
                    if (0 == numOfBytes)
                    {
                        this.sMsg = "RX length error!";
                        return;
                    }

                    // 0x18 is the XModem CAN byte: the device aborted, so the session stops with
                    // ErrCommun.
                    if (0x18 == buffer[0])
                    {
                        this.sMsg = "CANCEL received!";
                        this.NoResponse = (int)ErrorCode.ErrCommun;
                        this.trxState = TrxState.E_RX_IDLE;
                        return;
                    }
                    // 0x15 is the XModem NAK byte. Reloading the last frame, with counters
                    // untouched, makes the same frame go out again.
                    if (0x15 == buffer[0])
                    {
                        this.transmitBuffer = txFrame.Buffer;//Resend the same data
                        return;
                    }
                    switch (this.flashCmd.Id)
                    {
                        // Each ACK sends the next 128-byte slice, and once Index reaches Bytes a
                        // READ of the same block begins. With Bytes 256: the command ACK sends
                        // bytes 0-127 (Index 128), the next ACK sends 128-255 (Index 256), and the
                        // third ACK sends READ.
                        case (uint)FlashCommand.PROG_CMD_0x01:
                            if (0 == this.txBlockBuf.Bytes)
                            {
                                this.sMsg = "Prog command issued with blank block!";
                            }
                            if (this.txBlockBuf.Index >= this.txBlockBuf.Bytes)
                            {
                                this.rxBlockBuf.Address = this.txBlockBuf.Address;
                                this.rxBlockBuf.Bytes = this.txBlockBuf.Bytes;
                                this.rxBlockBuf.LastSec = this.txBlockBuf.LastSec;
                                // A fresh buffer sized to the block receives the read-back, so
                                // stale data from the previous block cannot pass verification.
                                this.rxBlockBuf.buffer = new byte[this.txBlockBuf.Bytes];

                                this.rxBlockBuf.Index = 0;
                                this.BuildFlashCMDProg((uint)FlashCommand.READ_CMD_0x02, this.rxBlockBuf.Address, this.rxBlockBuf.Bytes);
                                this.SendFlashCMD();
                                this.FlashProgress = this.FlashProgress + 1;
                                return;
                            }
                            else
                            {
                                byte[] recBuffer = CopyBlockArray(this.txBlockBuf.buffer, (int)this.txBlockBuf.Index, 128);                             
                                // The remaining byte count is passed; XmodemTxFrame caps it at
                                // 128.
                                this.XmodemTxFrame(recBuffer, (this.txBlockBuf.Bytes - this.txBlockBuf.Index));                                
                                this.txBlockBuf.Index += 128;
                                return;                                
                            }
                        case (uint)FlashCommand.READ_CMD_0x02:
                            this.trxState = TrxState.E_RX_WAIT_FOR_DATA;
                            break;
                        // The erase ACK starts programming at the index FlashProgram set.
                        case (uint)FlashCommand.ERASE_CMD_0x03_ND:
                            this.trxState = TrxState.E_RX_IDLE;
                            this.ProgramBlock();
                            break;

                        case (uint)FlashCommand.BLNKCHK_CMD_0x04_ND:
                            this.trxState = TrxState.E_RX_WAIT_FOR_DATA;
                            break;

                        // A checksum reply carrying a valid frame hands the frame to the
                        // product-code hook. It then sets E_RX_CMD_FLSH_PRGM, so the next received
                        // data runs FlashProgram.
                        case (uint)FlashCommand.CHKSUM_CMD_0x0B:
                            if (buffer.Length > 1)
                            {
                                if (true == this.XmodemRxFrame(buffer, numOfBytes))
                                {
                                    this.FetchingPanelInformationforProductCode(buffer);
                                    this.trxState = TrxState.E_RX_CMD_FLSH_PRGM;
                                    break;
                                }
                            }
                            break;
                        // For an empty-panel forced swap the ACK finishes the session; otherwise a
                        // status frame is awaited.
                        case (uint)FlashCommand.Cmd1_ForceBankSwap_ND:
                            if(is_empty_panel_flashed)
                            {
                                is_empty_panel_flashed = false;
                                trxState = TrxState.E_RX_IDLE;
                                FlashProgress++;
                            }
                            else
                            {
                                this.trxState = TrxState.E_RX_WAIT_FOR_DATA;
                            }                           
                            break;
                        default:
                            this.sMsg = "unexpected ACK received";
                            break;
                    }
                    break;

                case TrxState.E_RX_WAIT_FOR_DATA:
                    switch (this.flashCmd.Id)
                    {
                        // Each valid frame is ACKed inside XmodemRxFrame. Payload bytes 3-130 are
                        // appended to rxBlockBuf until the whole block is in, then the block is
                        // compared with what was sent.
                        case (uint)FlashCommand.READ_CMD_0x02:
                            if (true == this.XmodemRxFrame(buffer, numOfBytes))
                            {
                                if (this.iBytesToReadChip > 0)
                                {
                                    // With 300 bytes to read, successive frames leave 172, then
                                    // 44, then 0, and the state goes to idle.
                                    if (iBytesToReadChip > 128)
                                    {
                                        iBytesToReadChip = iBytesToReadChip - 128;
                                        return;
                                    }
                                    else
                                    {
                                        iBytesToReadChip = 0;
                                        this.trxState = TrxState.E_RX_IDLE;
                                    }
                                }
                                else
                                {
                                    this.CopyRecBuffer(this.rxBlockBuf.buffer, CopyBlockArray(this.rxFrame.Buffer, 3, 128), 128, this.rxBlockBuf.Index);
                                    this.rxBlockBuf.Index += 128;
                                    if (this.rxBlockBuf.Index >= this.rxBlockBuf.Bytes)
                                    {
                                        if (VerifyBlockBuffer())
                                        {
                                            if (true == this.rxBlockBuf.LastSec)
                                            {
                                                this.trxState = TrxState.E_RX_CMD_SWAP_BANK;
                                            }
                                            else
                                            {
                                                // The next block is programmed when further data
                                                // arrives in this state, not immediately.
                                                this.trxState = TrxState.E_RX_NEXT_PGM_BLOCK;
                                            }
                                        }
                                        else
                                        {
                                            this.sMsg = "Block verification failed!";
                                            this.NoResponse = (int)ErrorCode.ErrCommun;
                                            this.trxState = TrxState.E_RX_IDLE;
                                        }
                                    }
                                }
                            }
                            break;
                        case (uint)FlashCommand.ERASE_CMD_0x03_ND: break;
                        case (uint)FlashCommand.BLNKCHK_CMD_0x04_ND:
                            if (this.XmodemRxFrame(buffer, numOfBytes))
                            {
                                // Buffer[3] is the first payload byte of the blank-check reply.
                                if (0x00 == this.rxFrame.Buffer[3])
                                {
                                    this.sMsg = "The low bank of code flash is blank.";
                                }
                                else if (0xFF == this.rxFrame.Buffer[3])
                                {
                                    this.sMsg = "The low bank of code flash is not blank.";
                                }
                                else
                                {
                                    this.sMsg = "Blank check failed!";
                                }
                            }
                            // Idle is set whether or not the frame was valid.
                            this.trxState = TrxState.E_RX_IDLE;
                            break;
                        case (uint)FlashCommand.CHKSUM_CMD_0x0B:
                            if (true == this.XmodemRxFrame(buffer, numOfBytes))
                            {
                                // After a valid checksum frame, waits 20 ms and sends the checksum
                                // command again with parameter 1; its ACK is handled by the case
                                // above.
                                Thread.Sleep(20);
                                this.BuildFlashCMD((uint)FlashCommand.CHKSUM_CMD_0x0B, 1, 0);
                                this.SendFlashCMD();
                            }
                            else
                            {
                                this.trxState = TrxState.E_RX_IDLE;
                            }
                            break;
                        // The first status with Success ends the session; any other code arms the
                        // forced-swap state. After a forced swap, the next status ends the session
                        // whatever its code. An invalid frame leaves the state as it is.
                        case (uint)FlashCommand.Cmd1_ForceBankSwap_ND:
                            if (true == this.XmodemRxFrame(buffer, numOfBytes))
                            {
                                int iBankSwapAppErrorCode = this.rxFrame.Buffer[3]; 
                                if(!isForceBankSwapCalled)
                                {
                                    if (iBankSwapAppErrorCode == (int)ErrorCode.Success)
                                    {
                                        FlashProgress++;
                                        this.trxState = TrxState.E_RX_IDLE;
                                    }
                                    else
                                    {
                                        this.trxState = TrxState.E_RX_FORCE_CMD_SWAP_BANK;
                                        isForceBankSwapCalled = true;
                                       
                                    }
                                    // This break leaves only the inner switch, which skips the
                                    // shared break below.
                                    break;
                                }
                                else
                                {
                                    this.trxState = TrxState.E_RX_IDLE;
                                    isForceBankSwapCalled = false;
                                    FlashProgress++;
                                    
                                }
                            }
                            break;
                    }
                    break;
                // The content of the incoming bytes is ignored here; their arrival only triggers
                // the next block.
                case TrxState.E_RX_NEXT_PGM_BLOCK:
                    this.ProgramBlock();
                    break;

                // The swap command sets E_RX_WAIT_FOR_ACK, and the line after it overrides that to
                // E_RX_WAIT_FOR_DATA. So the reply is parsed as a status frame in the
                // Cmd1_ForceBankSwap_ND data case rather than as an ACK.
                case TrxState.E_RX_CMD_SWAP_BANK:
                    IsFlashing = true;
                    this.PrepareSwapBankCommand(0);
                    this.trxState = TrxState.E_RX_WAIT_FOR_DATA;
                    break;

                case TrxState.E_RX_CMD_FLSH_PRGM:
                    this.FlashProgram();
                    break;

                case TrxState.E_RX_FORCE_CMD_SWAP_BANK:
                    // Reads the error code from the status frame kept in rxFrame; the bytes passed
                    // in this call are not examined.
                    int iBankSwapCommandErrorCode = this.rxFrame.Buffer[3];
                    switch (iBankSwapCommandErrorCode)
                    {
                        // Code 1 and DEVICE_IS_EMPTY both send the swap with parameter 170. The
                        // empty case also sets the flag, so the following ACK finishes the
                        // session, and raises the EMPTY_PANEL message.
                        case 1:
                            this.PrepareSwapBankCommand(170);
                            break;
                        case (int)BankSwapApplicationErrorCode.DEVICE_IS_EMPTY:
                            this.PrepareSwapBankCommand(170);
                            is_empty_panel_flashed = true;
                            // Invoke runs the message raise on the UI thread and waits for it, so
                            // handlers finish before this method continues.
                            if (!Application.Current.Dispatcher.CheckAccess())
                            {
                                Application.Current.Dispatcher.Invoke(new Action(() => {
                                    MessageBoxResponseForFlash(MessageType.EMPTY_PANEL); }));
                            }
                            else
                            {
                                MessageBoxResponseForFlash(MessageType.EMPTY_PANEL);
                            }
                            break;
                        case (int)BankSwapApplicationErrorCode.PI_APP_ERR_ID_MISMATCH:
                           
                            this.CheckIfForceBankSwapCanBeAppliedForIDMismatch();                            
                            break;

                        // Other codes send nothing and leave the state unchanged.
                        default:
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// Runs the ID-mismatch decision on the UI thread and waits for it, so any dialog raised
        /// through MessageBoxResponse finishes first.
        /// </summary>
        private void CheckIfForceBankSwapCanBeAppliedForIDMismatch()
        {
            if (!Application.Current.Dispatcher.CheckAccess())
            {
                Application.Current.Dispatcher.Invoke(new Action(() => { SwapBankOperationForIDMismatch(); }));
            }
            else
            {
               SwapBankOperationForIDMismatch();
            }
        }

        /// <summary>
        /// A developer copy raises DEVELOPER_ID_CHECK_ERROR and reads MessageBoxResult, which a
        /// handler may have set during the synchronous raise. If true, it forces the swap and
        /// resets the result for next time; otherwise the session fails with ErrCommun. A customer
        /// copy always fails after its message.
        /// </summary>
        private void SwapBankOperationForIDMismatch()
        {
            if (false == Utils.IsCustomerCopy)
            {
                MessageBoxResponseForFlash(MessageType.DEVELOPER_ID_CHECK_ERROR);
                if (MessageBoxResult)
                {
                    this.PrepareSwapBankCommand(170);
                    MessageBoxResult = false;
                }
                else
                {
                    this.NoResponse = (int)ErrorCode.ErrCommun;
                    this.trxState = TrxState.E_RX_IDLE;

                }
            }
            else
            {
                MessageBoxResponseForFlash(MessageType.CUSTOMER_ID_CHECK_ERROR);
                this.NoResponse = (int)ErrorCode.ErrCommun;
                this.trxState = TrxState.E_RX_IDLE;
            }
        }

        /// <summary>
        /// The bank-swap command carries its parameter unshifted in slot 1, so only its low byte is
        /// sent.
        /// </summary>
        private void PrepareSwapBankCommand(uint commandParameter)
        {
            this.BuildFlashCMD((uint)FlashCommand.Cmd1_ForceBankSwap_ND, commandParameter, 0);
            this.SendFlashCMD();
        }
        public virtual void FetchingPanelInformationforProductCode(byte[] buffer)
        {

        }

        /// <summary>
        /// Copies length bytes from the start of sarray into darray at offset.
        /// </summary>
        public void CopyRecBuffer(byte[] darray, byte[] sarray, uint length, uint offset)
        {
            Array.Copy(sarray, 0, darray, offset, length);
        }

        /// <summary>
        /// Compares the first txBlockBuf.Bytes bytes and stops at the first mismatch.
        /// </summary>
        private bool VerifyBlockBuffer()
        {
            uint iCnt;
            bool result = true;
            for (iCnt = 0; iCnt < this.txBlockBuf.Bytes; iCnt++)
            {
                if (this.txBlockBuf.buffer[iCnt] != this.rxBlockBuf.buffer[iCnt])
                {
                    result = false;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Returns a new array holding length bytes of SrcArray starting at index.
        /// </summary>
        public static byte[] CopyBlockArray(byte[] SrcArray, int index, int length)
        {
            byte[] DestArray = new byte[length];
            Array.Copy(SrcArray, index, DestArray, 0, length);
            return DestArray;
        }

        public void CopyArrayStartIndex(byte[] Darray, byte[] Sarray, int startIndex, int length)
        {
            Array.Copy(Sarray, startIndex, Darray, 0, length);
        }
        /// <summary>
        /// Rebases the address by subtracting EndLowAddress and splits both parameters big-endian
        /// into slots 1-4 and 5-8, one byte per slot. A rebased 0x00012345 becomes 00 01 23 45.
        /// </summary>
        public virtual void BuildFlashCMDProg(uint cmdId, uint Param1, uint Param2)
        {
            try
            {
                Param1 -= (uint)AddressConstants.EndLowAddress;
                this.flashCmd.Id = cmdId;
                this.flashCmd.Buffer[0] = cmdId;
                this.flashCmd.Buffer[4] = ((Param1 & 0x000000FF));
                this.flashCmd.Buffer[3] = ((Param1 & 0x0000FF00) >> 8);
                this.flashCmd.Buffer[2] = ((Param1 & 0x00FF0000) >> 16);
                this.flashCmd.Buffer[1] = ((Param1 & 0xFF000000) >> 24);
                this.flashCmd.Buffer[8] = ((Param2 & 0x000000FF));
                this.flashCmd.Buffer[7] = ((Param2 & 0x0000FF00) >> 8);
                this.flashCmd.Buffer[6] = ((Param2 & 0x00FF0000) >> 16);
                this.flashCmd.Buffer[5] = ((Param2 & 0xFF000000) >> 24);
            }
            catch (Exception ex)
            {               
            }
        }
        /// <summary>
        /// Stores the parameters whole in slots 1 and 2; SendFlashCMD keeps only their low bytes.
        /// </summary>
        public virtual void BuildFlashCMD(uint cmdId, uint Param1, uint Param2)
        {
            this.flashCmd.Id = cmdId;
            this.flashCmd.Buffer[0] = cmdId;
            this.flashCmd.Buffer[1] = Param1;
            this.flashCmd.Buffer[2] = Param2;
        }
        /// <summary>
        /// Resets both frame counters, so each command starts XModem numbering at 0 and the
        /// device's replies are expected from 0. It packs the command into 16 bytes, frames it, and
        /// waits for an ACK.
        /// </summary>
        public virtual void SendFlashCMD()
        {
            byte[] data = new byte[16];
            this.rxFrame.Counter = 0;
            this.txFrame.Counter = 0;
            // Each uint slot is truncated to its low byte, so a slot holding 0x12345678 sends
            // 0x78; this is why BuildFlashCMDProg splits values one byte per slot.
            data = this.ConvertToByteArray(this.flashCmd.Buffer, data, 0);
            this.XmodemTxFrame(data, 16);
            this.trxState = TrxState.E_RX_WAIT_FOR_ACK;
          
        }
        private byte[] ConvertToByteArray(uint[] array, byte[] arr, int start)
        {
            int j = 0;
            for (int i = start; i < array.Length; i++)
            {
                arr[j++] = (byte)array[i];
            }
            return arr;
        }
        /// <summary>
        /// Builds a frame of SOH, block number, its complement, 128 payload bytes and a one-byte
        /// checksum at index 131. Shorter input fills only the front of the payload.
        /// </summary>
        public virtual void XmodemTxFrame(byte[] buffer, uint num_of_bytes)
        {
            try
            {
                uint check_sum = 0;
                if (num_of_bytes > 128)
                {
                    num_of_bytes = 128;
                }
                this.txFrame.Buffer[0] = Utility.SOH;
                this.txFrame.Buffer[1] = (byte)this.txFrame.Counter;
                // Counter 1 gives bytes 01 FE.
                this.txFrame.Buffer[2] = (byte)((~this.txFrame.Counter) & 0xFF);
                this.txFrame.Counter++;
                Array.Copy(buffer, 0, this.txFrame.Buffer, 3, (int)num_of_bytes);
                for (uint iCnt=3; iCnt < (128 + 3); iCnt++)
                {
                    check_sum += this.txFrame.Buffer[iCnt];
                }
                // The checksum is the low 8 bits of the payload sum: a sum of 0x1234 stores 0x34.
                this.txFrame.Buffer[131] = (byte)check_sum;
                // TransmitBuffer refers to the frame array itself, which is what the NAK resend
                // path hands out again.
                transmitBuffer = txFrame.Buffer;
               
            }
            catch (Exception ex)
            {                
            }
          
        }
        /// <summary>
        /// Accepts only a reply of exactly XMODEM_MSG_LENGTH bytes; a frame that passes the check
        /// is ACKed immediately.
        /// </summary>
        public virtual bool XmodemRxFrame(byte[] buffer, int num_of_bytes)
        {
            bool receiveStatus = false;
            if (XmodemFrameLength.XMODEM_MSG_LENGTH == num_of_bytes)
            {
                Array.Copy(buffer, this.rxFrame.Buffer, num_of_bytes);
                if (this.XmodemCheckFrame() == 0)
                {
                    this.XModemAck();
                    receiveStatus = true;
                }
            }
            return receiveStatus;
        }
        public virtual uint XmodemCheckFrame()
        {
            byte check_sum = 0;
            // The complement is taken on an int after promotion, and the mask keeps its low 8
            // bits, so 0x01 pairs with 0xFE.
            if (Utility.SOH != this.rxFrame.Buffer[0] || this.rxFrame.Buffer[1] != ((~this.rxFrame.Buffer[2]) & 0xFF))
            {
                return (uint)ErrorCode.ErrDeviceReq;
            }
            // Checksum only the payload
            for (byte iCnt = 3; iCnt <= (128 + 2); iCnt++)
            {
                check_sum += this.rxFrame.Buffer[iCnt];
            }
            if (check_sum != this.rxFrame.Buffer[131])
            {
                return (uint)ErrorCode.ErrDeviceReq;
            }
            // The counter advances only when a frame passes, so a repeated or skipped block number
            // is rejected each time.
            if (this.rxFrame.Counter != this.rxFrame.Buffer[1])
            {
                return (uint)ErrorCode.Err_Counter_Mismatch;
            }
            this.rxFrame.Counter++;
            return (uint)ErrorCode.Success;
        }
        public virtual void XModemAck()
        {
            // The ACK byte replaces whatever TransmitBuffer held before.
            transmitBuffer = new byte[] { 0x06 };

        }
        public virtual void OnProgressChanged()
        {
            // Raised only when there is a subscriber.
            if (ProgressChanged != null)
            {
                ProgressChanged(this, new EventArgs());
            }
        }
        public virtual void NoDeviceResponse()
        {
            if (DeviceResponse != null)
            {
                DeviceResponse(this, new EventArgs());
            }
        }
        public bool MessageBoxResult { get; set; }
        /// <summary>
        /// Raised synchronously, so a handler can set MessageBoxResult before the caller reads it.
        /// </summary>
        public virtual void MessageBoxResponseForFlash(Enum message_type)
        {
            if (MessageBoxResponse != null)
            {
                MessageBoxResponse(this, message_type);
            }
        }

       
       
    }


}
