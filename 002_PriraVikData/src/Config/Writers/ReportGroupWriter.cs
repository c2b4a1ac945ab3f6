/*
 * Writes a report group tree to a stream as indented name–value text under a ReportGroup 1.0
 * header. Write_ReportGroup_1_0 handles everything below the header and recurses into child
 * groups, while blueprints, saved reports, display fields, query groups and parameters each have a
 * method that takes the current indentation level. Every collection is written as a name.Count
 * line, followed for each item by an Index line and the item's fields one level deeper. Objects
 * held elsewhere, such as data views, columns, operators and connections, are written only by
 * name.
 */
using System;
using System.IO;
using PriraVik.Data.Reporting;

namespace PriraVik.Data.Config.Writers
{
    public class ReportGroupWriter : IInstanceWriter<ReportGroup>
    {
        #region IInstanceWriter<ReportGroup> Members

        /// <summary>
        /// Disposing the writer after the flush also closes the stream passed in, so the caller
        /// can't append to it afterwards.
        /// </summary>
        public void Write(ReportGroup instance, System.IO.Stream stream)
        {
            using (StreamWriter writer = new StreamWriter(stream))
            {
                Write_1_0(writer, instance);
                writer.Flush();
            }
        }

        #endregion        

        private void Write_1_0(StreamWriter writer, ReportGroup instance)
        {
            // The root group starts at level 0 and each nesting step adds one. For example, a
            // blueprint's query parameter sits at level 3: group 0, blueprint 1, query group 2,
            // parameter 3.
            ConfigUtils.WriteHeader(writer, "ReportGroup", "1.0");
            Write_ReportGroup_1_0(writer, instance, 0);
        }

        private void Write_ReportGroup_1_0(StreamWriter writer, ReportGroup instance, int indentationLevel)
        {
            ConfigUtils.WriteLine(writer, indentationLevel, "DisplayName", instance.DisplayName);
            ConfigUtils.WriteLine(writer, indentationLevel, "Expanded", instance.Expanded);
            ConfigUtils.WriteLine(writer, indentationLevel, "Locked", instance.Locked);
            ConfigUtils.WriteLine(writer, indentationLevel, "ToolTipDescription", instance.ToolTipDescription);
            // Blueprints are written before child groups. A reader of this layout relies on that
            // order and on each Count matching the number of indexed blocks that follow it.
            ConfigUtils.WriteLine(writer, indentationLevel, "ReportBluePrints.Count", instance.ReportBluePrints.Count);
            for (int i = 0; i < instance.ReportBluePrints.Count; i++)
            {
                ConfigUtils.WriteLine(writer, indentationLevel + 1, "Index", i);
                Write_ReportBluePrint_1_0(writer, instance.ReportBluePrints[i], indentationLevel + 1);
            }
            ConfigUtils.WriteLine(writer, indentationLevel, "ReportGroups.Count", instance.ReportGroups.Count);
            for (int i = 0; i < instance.ReportGroups.Count; i++)
            {
                ConfigUtils.WriteLine(writer, indentationLevel + 1, "Index", i);
                // The recursion has no depth limit and follows ReportGroups as it finds them. A
                // group that is its own descendant therefore recurses until the stack overflows.
                Write_ReportGroup_1_0(writer, instance.ReportGroups[i], indentationLevel + 1);
            }
        }

        private void Write_ReportBluePrint_1_0(StreamWriter writer, ReportBluePrint instance, int indentationLevel)
        {
            ConfigUtils.WriteLine(writer, indentationLevel, "Description", instance.Description);
            ConfigUtils.WriteLine(writer, indentationLevel, "DisplayName", instance.DisplayName);
            ConfigUtils.WriteLine(writer, indentationLevel, "Expanded", instance.Expanded);
            ConfigUtils.WriteLine(writer, indentationLevel, "ExpandGroups", instance.ExpandGroups);
            ConfigUtils.WriteLine(writer, indentationLevel, "ExpandRecords", instance.ExpandRecords);
            ConfigUtils.WriteLine(writer, indentationLevel, "Locked", instance.Locked);
            ConfigUtils.WriteLine(writer, indentationLevel, "ShortDescription", instance.ShortDescription);
            ConfigUtils.WriteLine(writer, indentationLevel, "TotalDisplayType", instance.TotalDisplayType);
            // Only the data view's DisplayName is stored, not the view itself, and DataView must
            // be non-null or this line throws.
            ConfigUtils.WriteLine(writer, indentationLevel, "DataView.DisplayName", instance.DataView.DisplayName);
            ConfigUtils.WriteLine(writer, indentationLevel, "DisplayFields.Count", instance.DisplayFields.Count);
            for (int i = 0; i < instance.DisplayFields.Count; i++)
            {
                ConfigUtils.WriteLine(writer, indentationLevel + 1, "Index", i);
                Write_DisplayField_1_0(writer, instance.DisplayFields[i], indentationLevel + 1);
            }
            ConfigUtils.WriteLine(writer, indentationLevel, "SavedReports.Count", instance.SavedReports.Count);
            for (int i = 0; i < instance.SavedReports.Count; i++)
            {
                ConfigUtils.WriteLine(writer, indentationLevel + 1, "Index", i);
                Write_Report_1_0(writer, instance.SavedReports[i], indentationLevel + 1);
            }
            ConfigUtils.WriteLine(writer, indentationLevel, "Sentences.Count", instance.Sentences.Count);
            for (int i = 0; i < instance.Sentences.Count; i++)
            {
                ConfigUtils.WriteLine(writer, indentationLevel + 1, "Index", i);
                // Sentences are written as query groups, and each one can nest further groups
                // through Write_QueryGroup_1_0.
                Write_QueryGroup_1_0(writer, instance.Sentences[i], indentationLevel + 1);
            }
        }

        private void Write_QueryGroup_1_0(StreamWriter writer, QueryGroup instance, int indentationLevel)
        {
            // The same method writes a query group and its sub-groups, so JoinOp, Parameters and
            // SubGroups appear at every depth of the nesting.
            ConfigUtils.WriteLine(writer, indentationLevel, "JoinOp", instance.JoinOp);
            ConfigUtils.WriteLine(writer, indentationLevel, "Parameters.Count", instance.Parameters.Count);
            for (int i = 0; i < instance.Parameters.Count; i++)
            {
                ConfigUtils.WriteLine(writer, indentationLevel + 1, "Index", i);
                Write_QueryParameter_1_0(writer, instance.Parameters[i], indentationLevel + 1);
            }
            ConfigUtils.WriteLine(writer, indentationLevel, "SubGroups.Count", instance.SubGroups.Count);
            for (int i = 0; i < instance.SubGroups.Count; i++)
            {
                ConfigUtils.WriteLine(writer, indentationLevel + 1, "Index", i);
                Write_QueryGroup_1_0(writer, instance.SubGroups[i], indentationLevel + 1);
            }
        }

        private void Write_QueryParameter_1_0(StreamWriter writer, QueryParameter instance, int indentationLevel)
        {
            ConfigUtils.WriteLine(writer, indentationLevel, "DisplayLabel", instance.DisplayLabel);
            ConfigUtils.WriteLine(writer, indentationLevel, "DontUseDefaultValues", instance.DontUseDefaultValues);
            ConfigUtils.WriteLine(writer, indentationLevel, "JoinOp", instance.JoinOp);
            ConfigUtils.WriteLine(writer, indentationLevel, "LateInput", instance.LateInput);
            // The operator and column are recorded only by DisplayName and SqlName. Op, Column and
            // Value are each dereferenced without a check, so all three must be non-null.
            ConfigUtils.WriteLine(writer, indentationLevel, "Operator.DisplayName", instance.Op.DisplayName);
            ConfigUtils.WriteLine(writer, indentationLevel, "Column.SqlName", instance.Column.SqlName);
            // The value's runtime type is written by its full type name beside its SQL text, so
            // the two lines together describe the value.
            ConfigUtils.WriteLine(writer, indentationLevel, "Value.GetType().ToString()", instance.Value.GetType().ToString());
            ConfigUtils.WriteLine(writer, indentationLevel, "Value.ToSqlString()", instance.Value.ToSqlString());
        }

        private void Write_DisplayField_1_0(StreamWriter writer, DisplayField instance, int indentationLevel)
        {
            ConfigUtils.WriteLine(writer, indentationLevel, "DisplayOrder", instance.DisplayOrder);
            ConfigUtils.WriteLine(writer, indentationLevel, "Group", instance.Group);
            ConfigUtils.WriteLine(writer, indentationLevel, "GroupOrder", instance.GroupOrder);
            ConfigUtils.WriteLine(writer, indentationLevel, "SortOrder", instance.SortOrder);
            ConfigUtils.WriteLine(writer, indentationLevel, "SortType", instance.SortType);
            ConfigUtils.WriteLine(writer, indentationLevel, "Sum", instance.Sum);
            // A display field names its column by table and column SQL names. Column.ParentTable
            // must be set or this line throws.
            ConfigUtils.WriteLine(writer, indentationLevel, "Column.ParentTable.SqlName", instance.Column.ParentTable.SqlName);
            ConfigUtils.WriteLine(writer, indentationLevel, "Column.SqlName", instance.Column.SqlName);
        }

        private void Write_Report_1_0(StreamWriter writer, Report instance, int indentationLevel)
        {
            ConfigUtils.WriteLine(writer, indentationLevel, "CompanyFlag", instance.CompanyFlag);
            ConfigUtils.WriteLine(writer, indentationLevel, "DisplayName", instance.DisplayName);
            ConfigUtils.WriteLine(writer, indentationLevel, "Locked", instance.Locked);
            ConfigUtils.WriteLine(writer, indentationLevel, "MAXRECORDS", instance.MAXRECORDS);
            // Connection is the only reference checked for null here. A missing one is written as
            // the literal text null rather than skipped, so every report block keeps the same line
            // count.
            if (instance.Connection != null)
                ConfigUtils.WriteLine(writer, indentationLevel, "Connection.FriendlyName", instance.Connection.FriendlyName);
            else
                ConfigUtils.WriteLine(writer, indentationLevel, "Connection.FriendlyName", "null");
            ConfigUtils.WriteLine(writer, indentationLevel, "DataView.DisplayName", instance.DataView.DisplayName);
            ConfigUtils.WriteLine(writer, indentationLevel, "DisplayFields.Count", instance.DisplayFields.Count);
            for (int i = 0; i < instance.DisplayFields.Count; i++)
            {
                ConfigUtils.WriteLine(writer, indentationLevel + 1, "Index", i);
                // Reports reuse the display field and query group writers that blueprints use, so
                // both share one layout for those items.
                Write_DisplayField_1_0(writer, instance.DisplayFields[i], indentationLevel + 1);
            }
            ConfigUtils.WriteLine(writer, indentationLevel, "Sentences.Count", instance.Sentences.Count);
            for (int i = 0; i < instance.Sentences.Count; i++)
            {
                ConfigUtils.WriteLine(writer, indentationLevel + 1, "Index", i);
                Write_QueryGroup_1_0(writer, instance.Sentences[i], indentationLevel + 1);
            }
        }
    }
}
