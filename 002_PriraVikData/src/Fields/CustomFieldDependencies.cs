/*
 * Maps which database fields each custom field's SQL set expressions reference, and the reverse,
 * by reading the names written in square brackets. In cached mode the constructor parses every
 * expression once into FFTField entries, each holding the names it depends on and the names that
 * depend on it. Otherwise every query parses the expressions again. Both query directions return
 * objects from the lists given to the constructor. The cache is a snapshot, so later edits to
 * those lists are not seen in cached mode.
 */
using System;
using System.Collections.Generic;
using PriraVik.Data.Fields.Info;
using System.Text.RegularExpressions;
using System.Linq;

namespace PriraVik.Data.Fields
{
    /// <summary>
    /// Deccribes all field dependencies used in Custom Field expressions
    /// </summary>
    public class CustomFieldDependencies:ICustomFieldDependencies
    {

        /// <summary>
        /// Results of GetDependenciesOf are picked from this list, in its order.
        /// </summary>
        List<IdealFieldInfo> _fieldData;
        List<IdealCustomFieldInfo> _customFieldData;
        bool _cachedMode;
        /// <summary>
        /// Only built when _cachedMode is true and null otherwise; holds one entry per database
        /// field, followed by one per custom field.
        /// </summary>
        List<FFTField> _cachedFields;

        /// <summary>
        /// Field Details, and Custom Field Defintion Date required for tracking dependencies
        /// </summary>
        /// <param name="fieldData"></param>
        /// <param name="customFieldData"></param>
        /// <param name="cachedMode">if false, will not cache field dependency data, this results in slower processing,
        /// but lower ram consumption</param>
        public CustomFieldDependencies(List<IdealFieldInfo> fieldData, List<IdealCustomFieldInfo> customFieldData,
            bool cachedMode)
        {
            _fieldData = fieldData;
            _customFieldData = customFieldData;
            _cachedMode=cachedMode;
            // Runs after both lists are assigned, because building the cache reads them.
            if(_cachedMode)
                SaveCachedDependencyData();

        }


        public List<IdealFieldInfo> CurrentFieldData
        {
            get { return _fieldData; }
        }


        public List<IdealCustomFieldInfo> CurrentCustomFieldData
        {
            get { return _customFieldData; }
        }




        public List<IdealCustomFieldInfo> GetFieldsDependentOn(IdealFieldInfo thisField)
        {
            return GetFieldsDependentOn(thisField.FieldName);
        }

        public List<IdealFieldInfo> GetDependenciesOf(IdealCustomFieldInfo thisCustomField)
        {

            List<string> FieldNames;
            if (_cachedMode)
            {
                // The custom field must have been in the list given to the constructor; if it was
                // not, Find yields null and reading FieldDependencies throws.
                FieldNames = _cachedFields.Find((cusField) => cusField.FieldName == thisCustomField.FieldName).FieldDependencies;
       
            }
            else
            {
                FieldNames = new List<string>(0);
                // Bracketed names that match no entry in _fieldData, such as other custom fields,
                // are dropped by the filter below.
                FieldNames=RetrieveFieldNamesFromExpression(thisCustomField.SqlSetExpressions);
            }
            //found the dependencies, just need to translate these field names in to Fields.

            return _fieldData.FindAll((dbFields)=>FieldNames.Contains(dbFields.FieldName));
        }

        /// <summary>
        /// Reverse lookup: returns the custom fields whose expressions reference FieldName, in
        /// _customFieldData order.
        /// </summary>
        private List<IdealCustomFieldInfo> GetFieldsDependentOn(string FieldName)
        {

            List<string> CustomFieldNames;
            if (_cachedMode)
            {
                // As in GetDependenciesOf, FieldName must have had an entry when the cache was
                // built, or Find yields null and this throws.
                CustomFieldNames = _cachedFields.Find((dbField) => dbField.FieldName == FieldName).FieldDependents;
          
            }
            else
            {
                CustomFieldNames = new List<string>(0);
                //have to evaluate on the fly
                foreach (IdealCustomFieldInfo customField in _customFieldData)
                {
                   
                   // Re-parses every custom field's expressions on each call, so the cost grows
                   // with the number of custom fields.
                   if (RetrieveFieldNamesFromExpression(customField.SqlSetExpressions).Contains(FieldName))
                        CustomFieldNames.Add(customField.FieldName);
                }
            }

            return _customFieldData.FindAll((cusFields) => CustomFieldNames.Contains(cusFields.FieldName));
           
        }


        /// <summary>
        /// The first two loops create an entry for every name. Dependencies are linked only after
        /// that, so that the Find for Master can reach any field regardless of list order.
        /// </summary>
        void SaveCachedDependencyData()
        {
            _cachedFields = new List<FFTField>(0);
            foreach (IdealFieldInfo dbField in _fieldData)
            {
                _cachedFields.Add(new DatabaseField(dbField.FieldName));
            }
            foreach (IdealCustomFieldInfo cusField in _customFieldData)
            {

                _cachedFields.Add(new CustomField(cusField.FieldName,cusField.SqlSetExpressions));
            }

            // Only custom fields have expressions. A bracketed name may match another custom
            // field, and then that custom field records a dependent too.
            foreach(CustomField cusField in _cachedFields.FindAll((thisField)=>thisField is CustomField))
            {
                //get all DB Captured Dependencies
                List<string> allDepends = new List<string>(0);
                allDepends.AddRange(RetrieveFieldNamesFromExpression(cusField.SqlSetExpressions));
                foreach (string ColumnName in allDepends)
                {
                    if (!cusField.FieldDependencies.Contains(ColumnName))
                    {
                        //field dependency not added yet

                        cusField.FieldDependencies.Add(ColumnName);
                        //since this is a Dependency, it must exist.
                        FFTField Master = _cachedFields.Find((dField) => dField.FieldName == ColumnName);
                        // Master is null if the bracketed name is in neither field list, and then
                        // there is no entry to record the dependent on.
                        if (Master != null && !Master.FieldDependents.Contains(cusField.FieldName))
                            Master.FieldDependents.Add(cusField.FieldName);
                    }
                }
            }
        }

        List<string> RetrieveFieldNamesFromExpression(List<string> setSqlExpression)
        {
            //add captured fields
            List<string> capturedFields = new List<string>(0);
            List<string> allDepends = new List<string>(0);
            // Matches "[", then any characters other than "]", then "]". For "[Price] * [Qty]" it
            // yields Price and Qty, and for "[]" it yields an empty name.
            Regex queryExpression = new Regex("\\[[^]]*\\]", RegexOptions.None);
            foreach (string subExpression in setSqlExpression)
            {
                foreach (Match mat in queryExpression.Matches(subExpression))
                {
                    // Removes every bracket in the match, so "[[a]" becomes "a".
                    capturedFields.Add(mat.Value.Replace("[", string.Empty).Replace("]", string.Empty));
                }
            }

            //ensure only distinct values are counted
            allDepends.AddRange(capturedFields.Distinct());
            // Distinct keeps the first-seen order; a name repeated across sub-expressions is
            // listed once.
            return allDepends;
        }

        #region CachedMode classes

        /// <summary>
        /// Cache entry keyed by name; the dependency and dependent lists start empty and are filled
        /// by SaveCachedDependencyData.
        /// </summary>
        class FFTField
        {
            string _fieldName;
            List<string> _fieldDependencies;
            List<string> _fieldDependents;

            public FFTField(string fieldName)
            {
                _fieldName = fieldName;
                _fieldDependencies = new List<string>(0);
                _fieldDependents = new List<string>(0);
            }

            public string FieldName
            {
                get { return _fieldName; }
            }

            public List<string> FieldDependencies
            {
                get { return _fieldDependencies; }
            }

            public List<string> FieldDependents
            {
                get { return _fieldDependents; }
            }

        }

        class CustomField : FFTField
        {


            private List<string> _sqlSetExpressions;

            public CustomField(string customFieldName, List<string> setSqlExpressions)
                : base(customFieldName)
            {
                // Keeps the caller's list, not a copy, but it is only read while the cache is
                // being built.
                _sqlSetExpressions = setSqlExpressions;
            }

           public List<string> SqlSetExpressions
            {
                get { return _sqlSetExpressions; }
            }

        }

        /// <summary>
        /// Adds nothing to FFTField; it differs only in type, so the `is CustomField` filter skips
        /// it.
        /// </summary>
        class DatabaseField : FFTField
        {
            public DatabaseField(string fieldName)
                : base(fieldName)
            {

            }

        }


        #endregion
    }
}
