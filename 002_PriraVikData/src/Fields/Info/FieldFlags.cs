using System;

namespace PriraVik.Data.Fields.Info
{
    [Flags]
    public enum FieldFlags : long
    {
        /// <summary>
        /// None is bit 0, not zero, so testing it with HasFlag or a mask is a real bit test, unlike
        /// a zero value.
        /// </summary>
        None = 1L << 0,
        Standard = 1L << 1,
        Generated = 1L << 2,
        Custom = 1L << 3,
        IsEnabled = 1L << 4,            // may be offered for use in a formula
        IsPublicField = 1L << 5,        // shown to the user
        IsUserConfigurable = 1L << 6,   // the user may pick it in reports and custom fields
        /// <summary>
        /// A query option, not a field property: list the real fields as the database describes
        /// them, without relating them to the ideal fields. FieldManager ignores it when filtering.
        /// </summary>
        SkipRelationship = 1L << 7,

        //                                                  R = Usable in Report, A = Usable in Audit
        ForDisplay = 1L << 9,                               //R A
        ForConditions = 1L << 10,                           //R A
        ForFormulaUse = 1L << 11,                           //R A
        ForDeletion = 1L << 12,                             //R A

        /// <summary>
        /// Bits 13 to 16 are unused, leaving room for new function flags.
        /// </summary>
        FBO_ExpressGround = 1L << 17,    //0x00020000  //R A
        FBO_SmartPost = 1L << 18,        //0x00040000  //R A
        EDI_CSV = 1L << 19,              //0x00080000        
        EDI_CSV_Selectable = 1L << 20,   //0x00100000  //R A

        //Composite values used to aggregate the above values
        StandardFieldFunctions = ForDisplay | ForConditions | ForFormulaUse,
        GeneratedFieldFunctions = ForDisplay,
        CustomFieldFunctions = ForDisplay | ForConditions | ForDeletion,

        AllFileTypes = FBO_ExpressGround | FBO_SmartPost | EDI_CSV | EDI_CSV_Selectable,

        DefaultGeneratedFieldFlags = Generated | GeneratedFieldFunctions | AllFileTypes,
        DefaultCustomFieldFlags = Custom | CustomFieldFunctions | AllFileTypes | IsPublicField | IsUserConfigurable,
        
        /// <summary>
        /// All omits None, so None | All still differs from All.
        /// </summary>
        All = Standard | Generated | Custom | ForDisplay | ForConditions | ForFormulaUse | ForDeletion | AllFileTypes

    }
}
