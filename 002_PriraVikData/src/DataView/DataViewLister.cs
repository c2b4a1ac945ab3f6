using System;
using System.Linq;

namespace PriraVik.Data.DataView
{
    /// <summary>
    /// Static registry of the data views on offer; the private constructor stops instances being
    /// made.
    /// </summary>
    public class DataViewLister
    {
        public const string FBO_DATAVIEW_NAME = "Shipment Data";
        public const string FLAT_SHIPMENT_DATA_NAME = "Flat Shipment Data";

        /// <summary>
        /// Single shared instances, so every caller gets the same view objects.
        /// </summary>
        private static readonly IDataView[] dataViews = new IDataView[] {
            new FBODataView(),
            new FlatShipmentData()
        };

        private DataViewLister()
        {
        }

        /// <summary>
        /// Gets a data view instance from the data view lister by the data view name
        /// </summary>
        /// <param name="displayName">the Name of the data view to get</param>
        /// <returns>the DataView or null if it isn't found</returns>
        public static IDataView GetDataViewByDisplayName(string displayName)
        {
            IDataView DataView = null;

            for (int i = 0; i < DataViews.Length; i++)
            {

                // Exact, case-sensitive match on the display name; a null name throws
                // NullReferenceException.
                if (displayName.Equals(DataViews[i].DisplayName))
                {
                    DataView = DataViews[i];
                    break;
                }
            }

            return DataView;
        }

        public static IDataView[] DataViews { get { return dataViews; } }
    }
}
