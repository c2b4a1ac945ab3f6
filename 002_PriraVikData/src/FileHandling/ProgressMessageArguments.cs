/*
 * Event arguments that carry one Progress value, set by the constructor and still writable
 * afterwards through the public setter.
 */
using System;

namespace PriraVik.Data.FileHandling
{
    public class ProgressMessageArguments : EventArgs
    {
        #region Properties
        public Progress Progress { get; set; }
        #endregion

        #region Constructors
        public ProgressMessageArguments(Progress Progress)
        {
            this.Progress = Progress;
        }
        #endregion
    }
}
