/*
 * Holds the report settings for one data view column: its grouping, sort direction and order,
 * display position and whether it is summed. ORDER_NOT_SPECIFIED marks any order that has not been
 * set.
 */
using System;
using System.Linq;
using System.Text;
using PriraVik.Data.DataView;

namespace PriraVik.Data.Reporting
{
    [Serializable]
    public class DisplayField
    {
        /// <summary>
        /// Marker for an unset GroupOrder, SortOrder or DisplayOrder; the two non-copy constructors
        /// start all three at this value.
        /// </summary>
        public static int ORDER_NOT_SPECIFIED = int.MaxValue;

        public DataViewColumn Column { get; set; }
        public SortTypes Group { get; set; }
        public int GroupOrder { get; set; }

        /// <summary>
        /// GroupIndex is a zero-based view of the one-based GroupOrder: setting index 0 stores
        /// GroupOrder 1, GroupOrder 3 reads back as index 2, and the marker passes through
        /// unchanged both ways.
        /// </summary>
        public int GroupIndex
        {
            get { return GroupOrder == ORDER_NOT_SPECIFIED ? GroupOrder : GroupOrder - 1; }
            set { GroupOrder = value == ORDER_NOT_SPECIFIED ? value : value + 1; }
        }

        public int SortOrder { get; set; }
        public SortTypes SortType { get; set; }
        public int DisplayOrder { get; set; }
        public bool Sum { get; set; }

        public DisplayField()
        {
            Column = null;
            Group = SortTypes.NONE;
            SortType = SortTypes.NONE;
            GroupOrder = ORDER_NOT_SPECIFIED;
            DisplayOrder = ORDER_NOT_SPECIFIED;
            SortOrder = ORDER_NOT_SPECIFIED;
            Sum = false;
        }

        public DisplayField(DataViewColumn Column)
        {
            this.Column = Column;
            this.Group = SortTypes.NONE;
            this.SortType = SortTypes.NONE;
            this.GroupOrder = ORDER_NOT_SPECIFIED;
            this.DisplayOrder = ORDER_NOT_SPECIFIED;
            this.SortOrder = ORDER_NOT_SPECIFIED;
            this.Sum = false;
        }

        public DisplayField(DisplayField other)
        {
            // Copies every setting field by field; GroupIndex needs no copy because it is derived
            // from GroupOrder.
            this.Column = other.Column;
            this.Group = other.Group;
            this.SortType = other.SortType;
            this.GroupOrder = other.GroupOrder;
            this.DisplayOrder = other.DisplayOrder;
            this.SortOrder = other.SortOrder;
            this.Sum = other.Sum;
        }

        public override string ToString()
        {
            // Needs Column set, which the parameterless constructor does not do; a summed field
            // gets a trailing "+" after its display name.
            return this.Column.DisplayName + " " + (this.Sum ? "+" : "");
        }

        public string DEBUGStr
        {
            get
            {
                StringBuilder ret = new StringBuilder();
                ret.AppendLine(this.Column.DisplayName);
                ret.AppendFormat("\tGrouped: {0} {1}\n", this.Group,
                    this.GroupOrder);
                ret.AppendFormat("\tSort: {0} {1}\n", this.SortType.ToString("G"),
                      this.SortOrder);
                ret.AppendFormat("\tSum: {0}\n", this.Sum);

                return ret.ToString();
            }
        }
    }
}
