using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Storage;

namespace DoubleVision
{
    /// <summary>
    /// Asks the guide for a storage device and watches it. It raises DeviceSelectorCanceled when
    /// no device is chosen and DeviceDisconnected once when the device goes away; after either,
    /// a Prompt or Force response prompts again.
    /// </summary>
    public class StorageDeviceManager : GameComponent
    {
        bool showDeviceSelector;
        bool deviceWasConnected;

        public StorageDevice Device { get; private set; }

        bool DeviceIsConnected
        {
            get { return Device != null && Device.IsConnected; }
        }

        public event EventHandler<StorageDeviceEventArgs> DeviceSelectorCanceled;
        public event EventHandler<StorageDeviceEventArgs> DeviceDisconnected;

        public StorageDeviceManager(Game game)
            : base(game)
        {
        }

        /// <summary>
        /// The selector is shown on the next Update.
        /// </summary>
        public void PromptForDevice()
        {
            showDeviceSelector = true;
        }

        public override void Update(GameTime gameTime)
        {
            if (deviceWasConnected && !DeviceIsConnected)
            {
                Raise(DeviceDisconnected);
            }
            else if (showDeviceSelector)
            {
                showDeviceSelector = false;
                Guide.BeginShowStorageDeviceSelector(DeviceSelected, null);
            }

            deviceWasConnected = DeviceIsConnected;

            base.Update(gameTime);
        }

        void DeviceSelected(IAsyncResult result)
        {
            Device = Guide.EndShowStorageDeviceSelector(result);

            if (Device == null)
            {
                Raise(DeviceSelectorCanceled);
            }
        }

        void Raise(EventHandler<StorageDeviceEventArgs> handler)
        {
            StorageDeviceEventArgs args = new StorageDeviceEventArgs();
            if (handler != null)
            {
                handler(this, args);
            }

            if (args.EventResponse != StorageDeviceSelectorEventResponse.None)
            {
                PromptForDevice();
            }
        }
    }
}
