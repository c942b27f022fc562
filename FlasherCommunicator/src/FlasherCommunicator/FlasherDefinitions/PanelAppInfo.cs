/*
 * Holds panel application details in process-wide static fields that every caller shares and that
 * keep their values until overwritten.
 */
namespace FlasherCommunicator.FlasherDefinitions
{
    public static class PanelAppInfo
    {
        /// <summary>
        /// Defaults to false until some caller sets it.
        /// </summary>
        public static bool valid;
        public static byte product_code;
        public static byte protocols_support;
        public static byte program_flag_1;
        public static byte program_flag_2;
        public static ushort pcb_no;  //pcb_no[0] & pcb_no[1] 
        public static byte minor_sw_rev;
        public static byte major_sw_rev;
    }
}
