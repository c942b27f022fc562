namespace FlasherCommunicator.CommandStructure
{
    /// <summary>
    /// How the subsystem is programmed, and what the base card answered about it
    /// </summary>
    public static class TProgramControl
    {
        public static bool Program_via_basecard;
        public static int Program_methods_available;
        public static TBaseCardSubsystem Base_card_subsystem = new TBaseCardSubsystem();

        /// <summary>
        /// The subsystem as the base card describes it
        /// </summary>
        public class TBaseCardSubsystem
        {
            public bool Found;
            public byte First_index;
            public byte Qty;
            public int Basecard_pcb_no;
            public byte Other_details;
            public string Name = string.Empty;
            public bool Slave_enable_header;
            public bool Auto_boot_support;
            public byte Selected_index;
        }
    }
}
