/*
 * Carries one camera view change as two readonly totals, zoom and angle, fixed when the
 * constructor runs.
 */
using System;

namespace Zaltabex.CustomEventArgs
{
    public class CameraViewChanged : EventArgs
    {
        public readonly float SummaryZoomChange;
        public readonly float SummaryAngleChange;

        public CameraViewChanged (float SummaryZoomChange, float SummaryAngleChange) : base()
        {
            this.SummaryAngleChange = SummaryAngleChange;
            this.SummaryZoomChange = SummaryZoomChange;
        }
    }
}
