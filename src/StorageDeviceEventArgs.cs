using System;

namespace DoubleVision
{
    /// <summary>
    /// The handler sets EventResponse to tell the StorageDeviceManager what to do next.
    /// </summary>
    public class StorageDeviceEventArgs : EventArgs
    {
        public StorageDeviceSelectorEventResponse EventResponse { get; set; }
    }
}
