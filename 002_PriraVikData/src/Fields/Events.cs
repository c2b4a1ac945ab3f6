using System;
using System.Collections.Generic;
using System.ComponentModel;
using PriraVik.Data.Fields.Info;


namespace PriraVik.Data.Fields
{
    /// <summary>
    /// Provides a Progress Changed event for reporting progress from a backgroundWorker
    /// </summary>
    public class FieldManagerProgressChangedEventArgs : ProgressChangedEventArgs
    {
        /// <summary>
        /// Carries a text message beside the percentage so a handler can show status without
        /// decoding userState.
        /// </summary>
        private string _displayMessage;
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="progressPercentage">Progress Percentage to Display</param>
        /// <param name="userState">Object Passed to Event State</param>
        /// <param name="displayMessage">Fixed Display Message to Display if Handling Object wishes to do so</param>
        public FieldManagerProgressChangedEventArgs(int progressPercentage, string displayMessage, object userState)
            : base(progressPercentage, userState)
        {
            _displayMessage = displayMessage;
        }
        /// <summary>
        /// Message to Display
        /// </summary>
        public string DisplayMessage
        {
            get { return _displayMessage; }
            // Settable, so a handler may rewrite the message after the event is raised.
            set { _displayMessage = value; }
        }
    }

    /// <summary>
    /// Provides the Completed event for retrieving a list of all PriraVik Ideal Fields
    /// </summary>
    public class ListIdealFieldsCompletedEventArgs : AsyncCompletedEventArgs
    {
        List<IdealFieldInfo> _result;
        public ListIdealFieldsCompletedEventArgs(
            List<IdealFieldInfo> result,
            Exception e,
            bool canceled,
            object userState) :
            base(e, canceled, userState)
        {
            // The list is kept by reference; changes to it after the event is raised are seen by
            // handlers.
            _result = result;
        }

        public List<IdealFieldInfo> Result
        {
            get
            {
                // Raise an exception if necessary.
                this.RaiseExceptionIfNecessary();

                // If the operation was successful, return the property value.
                return _result;
            }
        }

    }
    /// <summary>
    /// Provides the Completed event for retrieving a list of all PriraVik Real Fields
    /// </summary>
    public class ListRealFieldsCompletedEventArgs : AsyncCompletedEventArgs
    {
        List<RealFieldInfo> _result;
        public ListRealFieldsCompletedEventArgs(
            List<RealFieldInfo> result,
            Exception e,
            bool canceled,
            object userState) :
            base(e, canceled, userState)
        {
            _result = result;
        }

        public List<RealFieldInfo> Result
        {
            get
            {
                // Raise an exception if necessary.
                this.RaiseExceptionIfNecessary();

                // If the operation was successful, return the property value.
                return _result;
            }
        }
    }

    /// <summary>
    /// Provides the Completed event for Finding a match for a Real PriraVik Field
    /// </summary>
    public class FindRealFieldCompletedEventArgs : AsyncCompletedEventArgs
    {
        RealFieldInfo _result;

        public FindRealFieldCompletedEventArgs(RealFieldInfo result,
            Exception e,
            bool canceled,
            object userState) :
            base(e, canceled, userState)
        {
            _result = result;
        }

        public RealFieldInfo  Result
        {
            get
            {
                // Raise an exception if necessary.
                this.RaiseExceptionIfNecessary();

                // If the operation was successful, return the property value.
                return _result;
            }
        }

    }

    /// <summary>
    /// Provides the Completed event for finding a match for a Real PriraVik Custom Field
    /// </summary>
    public class FindRealCustomFieldCompletedEventArgs : AsyncCompletedEventArgs
    {
        RealCustomFieldInfo _result;
        public FindRealCustomFieldCompletedEventArgs(RealCustomFieldInfo result,
            Exception e,
            bool canceled,
            object userState) :
            base(e, canceled, userState)
        {
            _result = result;
        }

        public RealCustomFieldInfo Result
        {
            get
            {
                // Raise an exception if necessary.
                this.RaiseExceptionIfNecessary();

                // If the operation was successful, return the property value.
                return _result;
            }
        }
    }

    /// <summary>
    /// Provides the completed event for creating a new field
    /// </summary>
    public class CreateFieldCompletedEventArgs : AsyncCompletedEventArgs
    {
        RealFieldInfo _result;
        public CreateFieldCompletedEventArgs(RealFieldInfo result,
            Exception e,
            bool canceled,
            object userState) :
            base(e, canceled, userState)
        {
            _result = result;
        }

        public RealFieldInfo Result
        {
            get
            {
                // Raise an exception if necessary.
                this.RaiseExceptionIfNecessary();

                // If the operation was successful, return the property value.
                return _result;
            }
        }
    }

    /// <summary>
    /// Provides the completed event for creating a new custom field
    /// </summary>
    public class CreateCustomFieldCompletedEventArgs : AsyncCompletedEventArgs
    {
        RealCustomFieldInfo _result;
        public CreateCustomFieldCompletedEventArgs(RealCustomFieldInfo result,
            Exception e,
            bool canceled,
            object userState) :
            base(e, canceled, userState)
        {
            _result = result;
        }

        public RealCustomFieldInfo Result
        {
            get
            {
                // Raise an exception if necessary.
                this.RaiseExceptionIfNecessary();

                // If the operation was successful, return the property value.
                return _result;
            }
        }
    }

    /// <summary>
    /// Provides the completed event for Deleting a Field
    /// </summary>
    public class DeleteFieldCompletedEventArgs : AsyncCompletedEventArgs
    {
        public DeleteFieldCompletedEventArgs(
            Exception e,
            bool canceled,
            object userState) :
            base(e, canceled, userState)
        {
          
        }
    }
    /// <summary>
    /// Provides the completed event for deleting a custom field
    /// </summary>
    public class DeleteCustomFieldCompletedEventArgs : AsyncCompletedEventArgs
    {
        public DeleteCustomFieldCompletedEventArgs(
            Exception e,
            bool canceled,
            object userState) :
            base(e, canceled, userState)
        {

        }
    }
    /// <summary>
    /// Provides the completed event for updating field attributes
    /// </summary>
    public class UpdateCustomFieldsCompletedEventArgs : AsyncCompletedEventArgs
    {
        public UpdateCustomFieldsCompletedEventArgs(
            Exception e,
            bool canceled,
            object userState) :
            base(e, canceled, userState)
        {

        }
    }
    /// <summary>
    /// Provides the completed event for updating field attributes
    /// </summary>
    public class UpdateCustomFieldCompletedEventArgs : AsyncCompletedEventArgs
    {
        public UpdateCustomFieldCompletedEventArgs(
            Exception e,
            bool canceled,
            object userState) :
            base(e, canceled, userState)
        {

        }
    }
    /// <summary>
    /// Provides the completed event for Syncing the Ideal Custom Fields with Real DB
    /// </summary>
    public class SyncIdealAndRealCustomFieldsCompletedEventArgs : AsyncCompletedEventArgs
    {
        public SyncIdealAndRealCustomFieldsCompletedEventArgs(
            Exception e,
            bool canceled,
            object userState) :
            base(e, canceled, userState)
        {

        }
    }
}
