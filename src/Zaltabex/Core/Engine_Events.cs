/*
 * Lets code in this assembly observe camera view changes; the engine passes its raiser to the
 * camera node as the onCameraViewChanged callback.
 */
using System;  
using Zaltabex.CustomEventArgs;


namespace Zaltabex.Core
{
    public partial class Engine
    {
        #region events block
        internal static event EventHandler<CameraViewChanged> CameraViewChanged;
        #endregion

        #region Raising events block
        private void RaiseEvent_CameraViewChanged(CustomEventArgs.CameraViewChanged args)
        {
            // The local copy keeps the null check and the call on the same delegate, even if a
            // subscriber leaves in between.
            EventHandler<CameraViewChanged> handler = CameraViewChanged;
            if (handler != null)
            {
                handler(this, args);
            }
        }
        #endregion
    }
}
