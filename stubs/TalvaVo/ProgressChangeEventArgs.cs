// Stand-in for the host program's TalvaVo.Events library: the progress event that the import raises.
using System;

namespace TalvaVo.Events
{
    public delegate void ProgressChangeEventHandler(object sender, ProgressChangeEventArgs e);

    public class ProgressChangeEventArgs : EventArgs
    {
        public ProgressChangeEventArgs(int maximum)
        {
            Maximum = maximum;
        }

        /// <summary>The value at which the progress is complete.</summary>
        public int Maximum { get; private set; }

        public int ProgressValue { get; set; }

        public string ProgressInfo { get; set; }
    }
}
