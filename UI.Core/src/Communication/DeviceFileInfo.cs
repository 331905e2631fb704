/*
 * Holds a device file's timestamp and size; IsEmpty is true only when both are zero, so a
 * zero-length file with a nonzero timestamp is not empty.
 */
namespace UI.Core.Communication
{
    public class DeviceFileInfo
    {
        public int TimeStamp { get; set; }
        public int FileSize { get; set; }
        public bool IsEmpty => TimeStamp == 0 && FileSize == 0;

        public DeviceFileInfo(int timeStamp, int fileSize)
        {
            TimeStamp = timeStamp;
            FileSize = fileSize;
        }
    }
}
