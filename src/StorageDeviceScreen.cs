using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace DoubleVision {
    /// <summary>
    /// Phases a screen goes through while appearing, shown, disappearing and fully off.
    /// </summary>
    public enum ScreenState {
        TransitionOn,
        Active,
        TransitionOff,
        Hidden,
    }

    /// <summary>
    /// Tells the storage device selector what to do after an event handler has run.
    /// </summary>
    public enum StorageDeviceSelectorEventResponse {
        /// <summary>
        /// No storage device was found, or the no device response csan be used.
        /// </summary>
        None,

        /// <summary>
        /// An action event handler prompted the user for a new storage device.
        /// </summary>
        Prompt,

        /// <summary>
        /// An action event handler requested that a new storage device be forecfully selected.
        /// </summary>
        Force
    }
}
