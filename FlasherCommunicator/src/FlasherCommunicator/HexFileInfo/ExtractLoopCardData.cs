using System.Collections.Generic;
using FlasherCommunicator.FlasherDefinitions;
using FlasherCommunicator.HexFileValidation;
using FlasherCommunicator.Interface;
using FlasherCommunicator.Utilities;

namespace FlasherCommunicator.HexFileInfo
{
    /// <summary>
    /// Reads the loop card image that ProcessLoopCardData loaded into FlashArray. Its product page,
    /// at the start of the program space, holds: 0x12, the processor, the checksum (low, high),
    /// the chip code at 6, the subsystem code at 8, the DCS at 9, the PCB number (low, high) at 11, 0xCD at 15.
    /// </summary>
    public class ExtractLoopCardData : ISubsystemHexFileInfo
    {
        private readonly ProcessLoopCardData loop_card_data = new ProcessLoopCardData();

        /// <summary>
        /// [0] processor, [1] chip code, [2] recorded checksum, [3] PCB number, [4] DCS, [5] first page,
        /// [6] last page, [7] program method, [8] subsystem code, [9] file, [10] ID code, [11] pages to program,
        /// [12] checksum computed over the program space
        /// </summary>
        public List<object> ReadHexFile()
        {
            byte[] flash = FlasherGlobalDefinitions.FlashArray;
            int product_page = (int)FlasherGlobalDefinitions.TAccessAddress.ProgramSpace;
            FlasherGlobalDefinitions.Processor = (TProcessor)flash[product_page + 1];
            FlasherGlobalDefinitions.Code = flash[product_page + 8];
            FlasherGlobalDefinitions.PcbNo = flash[product_page + 11] + (flash[product_page + 12] * 256);
            FlasherGlobalDefinitions.ProgramMethods = TProgramMethods.program_INDIRECT_INTEGRATED_SUB_SYSTEM;
            loop_card_data.LoadFileIdCode();

            int first_page = 0, last_page = 0, page = 0, pages = 0;
            if (loop_card_data.FoundFirstPageinHexFile(ref first_page))
            {
                page = first_page;
                do
                {
                    pages++;
                }
                while (Utils.FoundNextPageinHexFile(page, ref page));
            }
            loop_card_data.FoundLastPageinHexFile(ref last_page);

            uint checksum = 0;
            for (int index = product_page; index < FlasherGlobalDefinitions.FlashSize; index++)
            {
                if (index != product_page + 2 && index != product_page + 3)
                {
                    checksum += flash[index];
                }
            }
            return new List<object>
            {
                FlasherGlobalDefinitions.Processor,
                flash[product_page + 6],
                (uint)(flash[product_page + 2] + (flash[product_page + 3] << 8)),
                FlasherGlobalDefinitions.PcbNo,
                flash[product_page + 9],
                first_page,
                last_page,
                FlasherGlobalDefinitions.ProgramMethods,
                FlasherGlobalDefinitions.Code,
                FlasherGlobalDefinitions.HexFileName,
                FileInformation.IdCode,
                pages,
                checksum & 0xFFFF
            };
        }
    }
}
