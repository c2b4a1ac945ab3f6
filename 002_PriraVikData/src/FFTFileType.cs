/*
 * Names the kinds of input file told apart, from carrier formats through spreadsheets to Mangled,
 * NoContent, Empty and Unknown outcomes.
 */
namespace PriraVik.Data
{
    public enum FFTFileType
    {
        FBOExpressGround,
        FBOExpressGroundVariant,
        FBOExpressGround2011,
        FBOExpressGroundC3PO,
        FBOExpressGroundJan15,
        FBOSmartPost,
        FFTv3Export,
        FFTv45Export,
        EDIExpressGround,
        EDIExpressGroundC3PO,
        EDIExpressGroundJAN15,
        EDISmartPost,
        EDISmartPostJan15,
        Excel,
        OpenOfficeCalc,
        Mangled,
        NoContent,
        Empty,
        Unknown,
        // The export dialog's names, by its combo items.
        UNKNOWN = Unknown,
        /// <summary>
        /// Each alias shares its target's value, so ToString may return either name and a switch
        /// cannot list both as case labels.
        /// </summary>
        EDI_REPORT = FBOExpressGround,
        FBO_REPORT = FBOSmartPost,
        FSR_REPORT = EDIExpressGround,
        GSR_REPORT = EDISmartPost,
        GSR_EXPORT = FFTv45Export
    }
}
