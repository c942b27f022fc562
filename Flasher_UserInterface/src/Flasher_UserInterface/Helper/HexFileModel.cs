/*
 * Holds a hex file's name, time text and path as plain properties that raise no change
 * notification.
 */
namespace Flasher_UserInterface.Helper
{
    public class HexFileModel : ViewModelBase
    {
        public string HexFile { get; set; }
        public string Time { get; set; }

        public string HexPathName { get; set; }
    }
}
