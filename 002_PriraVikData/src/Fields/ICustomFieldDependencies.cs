/*
 * Internal by default, it relates custom fields to the fields they use, in both directions, over
 * the current field lists.
 */
using System.Collections.Generic;
using PriraVik.Data.Fields.Info;

namespace PriraVik.Data.Fields
{
    interface ICustomFieldDependencies
    {
        List<IdealCustomFieldInfo> CurrentCustomFieldData { get; }
        List<IdealFieldInfo> CurrentFieldData { get; }

        /// <summary>
        /// Reverse lookup: the custom fields whose formulas use the given field.
        /// </summary>
        List<IdealCustomFieldInfo> GetFieldsDependentOn(IdealFieldInfo thisField);
        List<IdealFieldInfo> GetDependenciesOf(IdealCustomFieldInfo thisCustomField);
    }
}
