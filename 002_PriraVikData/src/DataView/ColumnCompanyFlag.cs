using System;

namespace PriraVik.Data.DataView
{
    /// <summary>
    /// One bit per file family, combined to mark which data views a column appears in.
    /// </summary>
    [Flags]
    public enum ColumnCompanyFlag
    {
        None = 0,
                                                    //       Top Table     Next Table    Next Table    Next Table    Next Table    Next Table    Next Table

        FBO_EXPRESSGROUND       = 1 << 0,           //       Express       Ground        DomEc
        FBO_SMARTPOST           = 1 << 1,           //       SmartPost     SmartPostEt
        EDI_EXPRESSGROUND       = 1 << 2,           //       EdiExpress    EdiGround
        EDI_SMARTPOST           = 1 << 3,           //       EdiSmartPost

        FBO = ColumnCompanyFlag.FBO_EXPRESSGROUND | ColumnCompanyFlag.FBO_SMARTPOST,
        EDI = ColumnCompanyFlag.EDI_EXPRESSGROUND | ColumnCompanyFlag.EDI_SMARTPOST,
        /// <summary>
        /// Covers bits 0 to 3; raise the shift when a new single flag is added, or ALL will miss
        /// it.
        /// </summary>
        ALL = (1 << 4) - 1,

        // Names the tool's report dialogs use.
        FBOExpressGround = FBO_EXPRESSGROUND,
        FBOEXPRESSGROUND = FBO_EXPRESSGROUND,
        FBOSmartpost = FBO_SMARTPOST,
        FBOSMARTPOST = FBO_SMARTPOST,
        EDIExpressAndGround = EDI_EXPRESSGROUND,
        EDI_EXPRESS_GROUND = EDI_EXPRESSGROUND,
        FBOEXPRESSGROUNDSMARTPOST = FBO,
        All = ALL,
        PriraVik = ALL
    }
}
