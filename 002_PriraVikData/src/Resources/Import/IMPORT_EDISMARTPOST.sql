-- Moves STAGE_EDISMARTPOST into the main tables. An invoice already there (same number, account and date) is
-- not added again, and a package or its charges only when that invoice lacks them.
INSERT INTO INVOICE (FILE_TYPE, MASTER_EDI_NO, BILL_TO_ACCOUNT_NUMBER, INVOICE_NUMBER, INVOICE_DATE, TOTAL_INVOICE_CHARGE,
	InvoiceType, SettlementOption, TotalInvoiceTransactions, ConsolidatedAccountNumber, Curr, GSANum, InvCompCd, BillContact, BillCompany, BillAddress1, BillAddress2,
	BillCity, BillSt, BillPostal, GSTHSTNum, QSTNum, VATNum, PriraVikVAT)
SELECT 'EDI_SMARTPOST', S.MasterEDINo, S.BilltoAccount, S.InvoiceNumber, CAST(S.InvoiceDate AS DATETIME), MAX(CAST(S.InvCharge AS MONEY)),
	MAX(S.Type), MAX(S.Settle), MAX(S.TransCnt), MAX(S.ConsolidatedAcct), MAX(S.Curr), MAX(S.GSANum), MAX(S.InvCompCd), MAX(S.BillContact), MAX(S.BillCompany),
	MAX(S.BillAddress1), MAX(S.BillAddress2), MAX(S.BillCity), MAX(S.BillSt), MAX(S.BillPostal), MAX(S.GSTHSTNum), MAX(S.QSTNum), MAX(S.VATNum), MAX(S.PriraVikVAT)
FROM STAGE_EDISMARTPOST AS S
WHERE NOT EXISTS (SELECT * FROM INVOICE AS I WHERE I.INVOICE_NUMBER = S.InvoiceNumber AND I.BILL_TO_ACCOUNT_NUMBER = S.BilltoAccount AND I.INVOICE_DATE = CAST(S.InvoiceDate AS DATETIME))
GROUP BY S.MasterEDINo, S.BilltoAccount, S.InvoiceNumber, S.InvoiceDate
GO;
INSERT INTO MULTIWEIGHT (INVOICE_DB_ID, MULTIWEIGHT_NUMBER)
SELECT DISTINCT I.INVOICE_DB_ID, S.MultiWt
FROM STAGE_EDISMARTPOST AS S
	JOIN INVOICE AS I ON I.INVOICE_NUMBER = S.InvoiceNumber AND I.BILL_TO_ACCOUNT_NUMBER = S.BilltoAccount AND I.INVOICE_DATE = CAST(S.InvoiceDate AS DATETIME)
WHERE S.MultiWt <> '' AND NOT EXISTS (SELECT * FROM MULTIWEIGHT AS M WHERE M.INVOICE_DB_ID = I.INVOICE_DB_ID AND M.MULTIWEIGHT_NUMBER = S.MultiWt)
GO;
-- Each billing group id of an invoice's SmartPost rows becomes one billing group of it.
INSERT INTO BILLING_GROUP (INVOICE_DB_ID, BILLING_GROUP_ID)
SELECT DISTINCT I.INVOICE_DB_ID, ISNULL(S.BGroupID, '')
FROM STAGE_EDISMARTPOST AS S
	JOIN INVOICE AS I ON I.INVOICE_NUMBER = S.InvoiceNumber AND I.BILL_TO_ACCOUNT_NUMBER = S.BilltoAccount AND I.INVOICE_DATE = CAST(S.InvoiceDate AS DATETIME)
WHERE S.CoCd = '9' AND NOT EXISTS (SELECT * FROM BILLING_GROUP AS B WHERE B.INVOICE_DB_ID = I.INVOICE_DB_ID AND B.BILLING_GROUP_ID = ISNULL(S.BGroupID, ''))
GO;
INSERT INTO PACKAGE (INVOICE_DB_ID, MULTIWEIGHT_DB_ID, BILLING_GROUP_DB_ID, TRACKING_ID, SERVICE_TYPE, COMPANY, NET_CHARGE_AMOUNT, TRANSPORTATION_CHARGE_AMOUNT, ORIGINAL_CUSTOMER_REFERENCE, ORIGINAL_REFERENCE_2, ORIGINAL_REFERENCE_3_PO_NUMBER, ORIGINAL_DEPARTMENT_REFERENCE,
	PAYOR, SHIPMENT_DATE, POD_DELIVERY_DATE_TIME, POD_SIGNATURE_DESCRIPTION, ACTUAL_WEIGHT_AMOUNT, ACTUAL_WEIGHT_UNITS, RATED_WEIGHT_AMOUNT, RATED_WEIGHT_UNITS, NUMBER_OF_PIECES,
	RECIPIENT_NAME, RECIPIENT_COMPANY, RECIPIENT_ADDRESS_LINE_1, RECIPIENT_ADDRESS_LINE_2, RECIPIENT_CITY, RECIPIENT_STATE, RECIPIENT_ZIP_CODE, RECIPIENT_COUNTRY,
	SHIPPER_NAME, SHIPPER_COMPANY, SHIPPER_ADDRESS_LINE_1, SHIPPER_ADDRESS_LINE_2, SHIPPER_CITY, SHIPPER_STATE, SHIPPER_ZIP_CODE, SHIPPER_COUNTRY,
	ZONE_CODE, ESTIMATED_WEIGHT, ESTIMATED_WEIGHT_UNIT, PACKAGE_SORT_DATE,
	GroundTrackingIdPrefix, RebillIndicator, GroundService, TrackingIdMessage, StoreId, RMANumber, ExchangeRate, FuelSurchargeFactor, EuropeFirstSurchargeBand,
	CustomerLevelChargeCount, CallTagAccessCode, DeclaredValue, CustomsValue, CustomsValueCurrencyCode, EntryNumber, BundleNumber, RateScale, DimLength, DimWidth, DimHeight,
	DimUnit, DimDivisor, GroundMiscDescription1, GroundMiscDescription2, GroundMiscDescription3, USRegionOriginZip, Region, DeliveryHandlingCode, DeliveryFinalDispositionCode,
	DeliveryExceptionCode, FirstAttemptDateTime, PODServiceAreaCode, CODCheckAmount, CODCrossReferenceTrackingNumber, PastDueIndicator, ServiceLevelPercentage,
	RevenueThresholdAmount, OriginalRecipientAddressLine1, OriginalRecipientAddressLine2, OriginalRecipientCity, OriginalRecipientState, OriginalRecipientZipCode, CrossRefNo,
	AddressCorrectionGrossAmount, OriginalRecipientCountry, ShipperAccount, RecipientAccount, OriginalRecipientName, OriginalCompanyName, AltPickupName, AltCompanyName,
	AltRecipAdr1, AltRecipAdr2, AltCity, ST5, Postal5, Cntry5, Source, Commerce, PreRate, MsgCd2, MsgCd3, MsgCd4, MsgCd5, ZoneJump, MasterIDNo, Pickup, OrigID, DestID,
	GSADefWtFlag, GroundTrackingNumber, RevThresCurr, FRWaiver, IntlGroundShipNo, Curr2, Count, NonTransSvc, Quantity, Purchaser, PurchasedFrom, PurchaseAdr1, PurchaseAdr2,
	PurchaseCity, ST4, Postal4, Cntry4, ITNNo, SubClass, EFlag, PFlag, Size, SortDate, PRef, SortCd, CustRefID, CustParcelID, CkRefNo, Resolution, ReasonCode, RequestAmt,
	AmtDue, AmtAdjusted, OrigAdjCode, ProcessCategory, DeliveryConfirmation, EPDITransmissionId)
SELECT I.INVOICE_DB_ID,
	M.MULTIWEIGHT_DB_ID,
	B.BILLING_GROUP_DB_ID,
	S.TrackingNumber,
	S.Svc,
	CASE S.CoCd WHEN '9' THEN 'PriraVik SmartPost' WHEN 'G' THEN 'PriraVik Ground' ELSE 'PriraVik Express' END,
	CAST(S.NetChrg AS MONEY),
	CAST(CASE S.CoCd WHEN '9' THEN S.PFrtAmt ELSE S.FreightAmt END AS MONEY),
	S.Ref1,
	S.Ref2,
	S.Ref3,
	S.CustDeptNo,
	S.Payor, CAST(NULLIF(S.ShipDate, '') AS DATETIME),
	DATEADD(MINUTE, ISNULL(CAST(NULLIF(S.Time, '') AS INT) / 100 * 60 + CAST(NULLIF(S.Time, '') AS INT) % 100, 0), CAST(COALESCE(NULLIF(S.DlvryDate, ''), NULLIF(S.Delivery, '')) AS DATETIME)),
	S.Signature, CAST(NULLIF(S.OrigWt, '') AS FLOAT), S.WtUnit, CAST(NULLIF(S.BillWt, '') AS FLOAT), S.WtUnit, CAST(NULLIF(S.Pcs, '') AS INT),
	S.RecipientName, S.RecipientCompany, S.RecipientAddress1, S.RecipientAddress2, S.RecipientCity, S.ST2, S.Postal2, S.Cntry2,
	S.ShipperName, S.ShipperCompany, S.ShipperAddress1, S.ShipperAddress2, S.ShipperCity, S.ST, S.Postal, S.Cntry1,
	S.ZoneCd, CAST(NULLIF(S.EstWt, '') AS FLOAT), S.EstWtUnit, CAST(NULLIF(S.SortDate, '') AS DATETIME),
	S.GrdPrefix, S.Rebill, S.GrdSvc, S.MsgCd, S.StoreNo, S.RMANo, S.ExchgRate, S.FuelPct, S.EUBd, S.CLCnt, S.CallTag, CAST(NULLIF(S.DecValue, '') AS MONEY),
	CAST(NULLIF(S.Customs, '') AS MONEY), S.CusCurr, S.EntryNo, CAST(NULLIF(S.BundleNo, '') AS INT), S.Scale, S.Length, S.Width, S.Height, S.DimUnit, S.Divisor, S.GrdMisc1,
	S.GrdMisc2, S.GrdMisc3, S.USOrigin, S.Region, S.Hndlg, S.Final, S.Exceptn,
	DATEADD(MINUTE, ISNULL(CAST(NULLIF(S.AttemptTime, '') AS INT) / 100 * 60 + CAST(NULLIF(S.AttemptTime, '') AS INT) % 100, 0), CAST(NULLIF(S.AttemptDate, '') AS DATETIME)),
	S.SvcArea, S.CODAmt, S.CODTrkgNo, S.PDue, S.SvcPct, S.Threshold, S.OrigRecipAdr1, S.OrigRecipAdr2, S.OriginalCity, S.ST3, S.Postal3, S.CrossRefNo,
	CAST(NULLIF(S.AdrCorrAmt, '') AS MONEY), S.Cntry3, S.ShipperAccount, S.RecipientAccount, S.OriginalRecipientName, S.OriginalCompanyName, S.AltPickupName, S.AltCompanyName,
	S.AltRecipAdr1, S.AltRecipAdr2, S.AltCity, S.ST5, S.Postal5, S.Cntry5, S.Source, S.Commerce, S.PreRate, S.MsgCd2, S.MsgCd3, S.MsgCd4, S.MsgCd5, S.ZoneJump, S.MasterIDNo,
	S.Pickup, S.OrigID, S.DestID, S.GSADefWtFlag, S.GroundTrackingNumber, S.RevThresCurr, S.FRWaiver, S.IntlGroundShipNo, S.Curr2, S.Count, S.NonTransSvc,
	CAST(NULLIF(S.Quantity, '') AS INT), S.Purchaser, S.PurchasedFrom, S.PurchaseAdr1, S.PurchaseAdr2, S.PurchaseCity, S.ST4, S.Postal4, S.Cntry4, S.ITNNo, S.SubClass,
	S.EFlag, S.PFlag, S.Size, S.SortDate, S.PRef, S.SortCd, S.CustRefID, S.CustParcelID, S.CkRefNo, S.Resolution, S.ReasonCode, CAST(NULLIF(S.RequestAmt, '') AS MONEY),
	CAST(NULLIF(S.AmtDue, '') AS MONEY), CAST(NULLIF(S.AmtAdjusted, '') AS MONEY), CAST(NULLIF(S.OrigAdjCode, '') AS MONEY), S.Category, S.DelConf, S.EPDINo
FROM STAGE_EDISMARTPOST AS S
	JOIN INVOICE AS I ON I.INVOICE_NUMBER = S.InvoiceNumber AND I.BILL_TO_ACCOUNT_NUMBER = S.BilltoAccount AND I.INVOICE_DATE = CAST(S.InvoiceDate AS DATETIME)
	LEFT OUTER JOIN MULTIWEIGHT AS M ON M.INVOICE_DB_ID = I.INVOICE_DB_ID AND M.MULTIWEIGHT_NUMBER = S.MultiWt
	LEFT OUTER JOIN BILLING_GROUP AS B ON B.INVOICE_DB_ID = I.INVOICE_DB_ID AND B.BILLING_GROUP_ID = ISNULL(S.BGroupID, '') AND S.CoCd = '9'
WHERE NOT EXISTS (SELECT * FROM PACKAGE AS P WHERE P.INVOICE_DB_ID = I.INVOICE_DB_ID AND P.TRACKING_ID = S.TrackingNumber)
GO;
-- Each description/amount pair of a row with a description becomes a charge of its package.
INSERT INTO PACKAGE_CHARGES (PACKAGE_DB_ID, CHARGE_DESCRIPTION, CHARGE_AMOUNT)
SELECT P.PACKAGE_DB_ID, C.CHARGE_DESCRIPTION, CAST(C.CHARGE_AMOUNT AS MONEY)
FROM (
SELECT BilltoAccount, InvoiceNumber, InvoiceDate, TrackingNumber AS TRACKING_ID, Chrg1 AS CHARGE_DESCRIPTION, FreightAmt AS CHARGE_AMOUNT FROM STAGE_EDISMARTPOST
UNION ALL SELECT BilltoAccount, InvoiceNumber, InvoiceDate, TrackingNumber AS TRACKING_ID, Chrg2 AS CHARGE_DESCRIPTION, VolDiscAmt AS CHARGE_AMOUNT FROM STAGE_EDISMARTPOST
UNION ALL SELECT BilltoAccount, InvoiceNumber, InvoiceDate, TrackingNumber AS TRACKING_ID, Chrg3 AS CHARGE_DESCRIPTION, EarnedDiscAmt AS CHARGE_AMOUNT FROM STAGE_EDISMARTPOST
UNION ALL SELECT BilltoAccount, InvoiceNumber, InvoiceDate, TrackingNumber AS TRACKING_ID, Chrg4 AS CHARGE_DESCRIPTION, AutoDiscAmt AS CHARGE_AMOUNT FROM STAGE_EDISMARTPOST
UNION ALL SELECT BilltoAccount, InvoiceNumber, InvoiceDate, TrackingNumber AS TRACKING_ID, Chrg5 AS CHARGE_DESCRIPTION, PerfPriceAmt AS CHARGE_AMOUNT FROM STAGE_EDISMARTPOST
UNION ALL SELECT BilltoAccount, InvoiceNumber, InvoiceDate, TrackingNumber AS TRACKING_ID, Chrg6 AS CHARGE_DESCRIPTION, FuelAmt AS CHARGE_AMOUNT FROM STAGE_EDISMARTPOST
UNION ALL SELECT BilltoAccount, InvoiceNumber, InvoiceDate, TrackingNumber AS TRACKING_ID, Chrg7 AS CHARGE_DESCRIPTION, ResiAmt AS CHARGE_AMOUNT FROM STAGE_EDISMARTPOST
UNION ALL SELECT BilltoAccount, InvoiceNumber, InvoiceDate, TrackingNumber AS TRACKING_ID, Chrg8 AS CHARGE_DESCRIPTION, DASAmt AS CHARGE_AMOUNT FROM STAGE_EDISMARTPOST
UNION ALL SELECT BilltoAccount, InvoiceNumber, InvoiceDate, TrackingNumber AS TRACKING_ID, Chrg9 AS CHARGE_DESCRIPTION, OnCallAmt AS CHARGE_AMOUNT FROM STAGE_EDISMARTPOST
UNION ALL SELECT BilltoAccount, InvoiceNumber, InvoiceDate, TrackingNumber AS TRACKING_ID, Chrg10 AS CHARGE_DESCRIPTION, DVAmt AS CHARGE_AMOUNT FROM STAGE_EDISMARTPOST
UNION ALL SELECT BilltoAccount, InvoiceNumber, InvoiceDate, TrackingNumber AS TRACKING_ID, Chrg11 AS CHARGE_DESCRIPTION, SignSvcAmt AS CHARGE_AMOUNT FROM STAGE_EDISMARTPOST
UNION ALL SELECT BilltoAccount, InvoiceNumber, InvoiceDate, TrackingNumber AS TRACKING_ID, Chrg12 AS CHARGE_DESCRIPTION, SatAmt AS CHARGE_AMOUNT FROM STAGE_EDISMARTPOST
UNION ALL SELECT BilltoAccount, InvoiceNumber, InvoiceDate, TrackingNumber AS TRACKING_ID, Chrg13 AS CHARGE_DESCRIPTION, AddnHndlgAmt AS CHARGE_AMOUNT FROM STAGE_EDISMARTPOST
UNION ALL SELECT BilltoAccount, InvoiceNumber, InvoiceDate, TrackingNumber AS TRACKING_ID, Chrg14 AS CHARGE_DESCRIPTION, AdrCorrAmt AS CHARGE_AMOUNT FROM STAGE_EDISMARTPOST
UNION ALL SELECT BilltoAccount, InvoiceNumber, InvoiceDate, TrackingNumber AS TRACKING_ID, Chrg15 AS CHARGE_DESCRIPTION, GSTAmt AS CHARGE_AMOUNT FROM STAGE_EDISMARTPOST
UNION ALL SELECT BilltoAccount, InvoiceNumber, InvoiceDate, TrackingNumber AS TRACKING_ID, Chrg16 AS CHARGE_DESCRIPTION, DutyAmt AS CHARGE_AMOUNT FROM STAGE_EDISMARTPOST
UNION ALL SELECT BilltoAccount, InvoiceNumber, InvoiceDate, TrackingNumber AS TRACKING_ID, Chrg17 AS CHARGE_DESCRIPTION, AdvFeeAmt AS CHARGE_AMOUNT FROM STAGE_EDISMARTPOST
UNION ALL SELECT BilltoAccount, InvoiceNumber, InvoiceDate, TrackingNumber AS TRACKING_ID, Chrg18 AS CHARGE_DESCRIPTION, OrigVATAmt AS CHARGE_AMOUNT FROM STAGE_EDISMARTPOST
UNION ALL SELECT BilltoAccount, InvoiceNumber, InvoiceDate, TrackingNumber AS TRACKING_ID, Chrg19 AS CHARGE_DESCRIPTION, Misc1Amt AS CHARGE_AMOUNT FROM STAGE_EDISMARTPOST
UNION ALL SELECT BilltoAccount, InvoiceNumber, InvoiceDate, TrackingNumber AS TRACKING_ID, Chrg20 AS CHARGE_DESCRIPTION, Misc2Amt AS CHARGE_AMOUNT FROM STAGE_EDISMARTPOST
UNION ALL SELECT BilltoAccount, InvoiceNumber, InvoiceDate, TrackingNumber AS TRACKING_ID, Chrg21 AS CHARGE_DESCRIPTION, Misc3Amt AS CHARGE_AMOUNT FROM STAGE_EDISMARTPOST
UNION ALL SELECT BilltoAccount, InvoiceNumber, InvoiceDate, TrackingNumber AS TRACKING_ID, Chrg22 AS CHARGE_DESCRIPTION, SPAdjAmt AS CHARGE_AMOUNT FROM STAGE_EDISMARTPOST
UNION ALL SELECT BilltoAccount, InvoiceNumber, InvoiceDate, TrackingNumber AS TRACKING_ID, PCharge1 AS CHARGE_DESCRIPTION, PFrtAmt AS CHARGE_AMOUNT FROM STAGE_EDISMARTPOST
UNION ALL SELECT BilltoAccount, InvoiceNumber, InvoiceDate, TrackingNumber AS TRACKING_ID, PCharge2 AS CHARGE_DESCRIPTION, NonMachAmt AS CHARGE_AMOUNT FROM STAGE_EDISMARTPOST
UNION ALL SELECT BilltoAccount, InvoiceNumber, InvoiceDate, TrackingNumber AS TRACKING_ID, PCharge3 AS CHARGE_DESCRIPTION, DlvryConfAmt AS CHARGE_AMOUNT FROM STAGE_EDISMARTPOST
UNION ALL SELECT BilltoAccount, InvoiceNumber, InvoiceDate, TrackingNumber AS TRACKING_ID, PCharge4 AS CHARGE_DESCRIPTION, PFuelAmt AS CHARGE_AMOUNT FROM STAGE_EDISMARTPOST
UNION ALL SELECT BilltoAccount, InvoiceNumber, InvoiceDate, TrackingNumber AS TRACKING_ID, PCharge5 AS CHARGE_DESCRIPTION, PDutyAmt AS CHARGE_AMOUNT FROM STAGE_EDISMARTPOST
UNION ALL SELECT BilltoAccount, InvoiceNumber, InvoiceDate, TrackingNumber AS TRACKING_ID, PCharge6 AS CHARGE_DESCRIPTION, PGSTAmt AS CHARGE_AMOUNT FROM STAGE_EDISMARTPOST
UNION ALL SELECT BilltoAccount, InvoiceNumber, InvoiceDate, TrackingNumber AS TRACKING_ID, PCharge7 AS CHARGE_DESCRIPTION, PHSTAmt AS CHARGE_AMOUNT FROM STAGE_EDISMARTPOST
UNION ALL SELECT BilltoAccount, InvoiceNumber, InvoiceDate, TrackingNumber AS TRACKING_ID, PCharge8 AS CHARGE_DESCRIPTION, PPSTAmt AS CHARGE_AMOUNT FROM STAGE_EDISMARTPOST
UNION ALL SELECT BilltoAccount, InvoiceNumber, InvoiceDate, TrackingNumber AS TRACKING_ID, PCharge9 AS CHARGE_DESCRIPTION, PMiscAmt1 AS CHARGE_AMOUNT FROM STAGE_EDISMARTPOST
UNION ALL SELECT BilltoAccount, InvoiceNumber, InvoiceDate, TrackingNumber AS TRACKING_ID, PCharge10 AS CHARGE_DESCRIPTION, PMiscAmt2 AS CHARGE_AMOUNT FROM STAGE_EDISMARTPOST
) AS C
	JOIN INVOICE AS I ON I.INVOICE_NUMBER = C.InvoiceNumber AND I.BILL_TO_ACCOUNT_NUMBER = C.BilltoAccount AND I.INVOICE_DATE = CAST(C.InvoiceDate AS DATETIME)
	JOIN PACKAGE AS P ON P.INVOICE_DB_ID = I.INVOICE_DB_ID AND P.TRACKING_ID = C.TRACKING_ID
WHERE C.CHARGE_DESCRIPTION <> '' AND NOT EXISTS (SELECT * FROM PACKAGE_CHARGES AS PC WHERE PC.PACKAGE_DB_ID = P.PACKAGE_DB_ID)
GO;
-- A billing group's charges are its packages' charges summed per description.
INSERT INTO BILLING_GROUP_CHARGES (BILLING_GROUP_DB_ID, CHARGE_DESCRIPTION, CHARGE_AMOUNT)
SELECT P.BILLING_GROUP_DB_ID, PC.CHARGE_DESCRIPTION, SUM(PC.CHARGE_AMOUNT)
FROM PACKAGE AS P
	JOIN PACKAGE_CHARGES AS PC ON PC.PACKAGE_DB_ID = P.PACKAGE_DB_ID
WHERE P.BILLING_GROUP_DB_ID IS NOT NULL
	AND NOT EXISTS (SELECT * FROM BILLING_GROUP_CHARGES AS BC WHERE BC.BILLING_GROUP_DB_ID = P.BILLING_GROUP_DB_ID)
GROUP BY P.BILLING_GROUP_DB_ID, PC.CHARGE_DESCRIPTION
GO;
