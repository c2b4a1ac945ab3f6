-- Fills STAGE_EDISMARTPOST with one row per package from the main tables, the reverse of Import.IMPORT_EDISMARTPOST.sql.
-- Dates are written as the file has them (mm/dd/yyyy), money as text, the transportation charge into the freight pair, each other charge
-- into the pair that names it (matched on the descriptions the imports store) and a charge that no pair names into the Misc pairs.
-- SmartPost packages put their charges into the parcel charge pairs, the others into the Chrg pairs.
-- The exporter replaces the marker line with its WHERE clause over I (INVOICE) and P (PACKAGE).
INSERT INTO STAGE_EDISMARTPOST (PACKAGE_DB_ID, MasterEDINo, InvoiceNumber, InvoiceDate, InvCharge, BilltoAccount, CoCd, TrackingNumber, Svc, NetChrg, Ref1, Ref2, Ref3, CustDeptNo, MultiWt, Chrg1, FreightAmt, Chrg2, VolDiscAmt, Chrg3, EarnedDiscAmt, Chrg4, AutoDiscAmt, Chrg5, PerfPriceAmt, Chrg6, FuelAmt, Chrg7, ResiAmt, Chrg8, DASAmt, Chrg9, OnCallAmt, Chrg10, DVAmt, Chrg11, SignSvcAmt, Chrg12, SatAmt, Chrg13, AddnHndlgAmt, Chrg14, AdrCorrAmt, Chrg15, GSTAmt, Chrg16, DutyAmt, Chrg17, AdvFeeAmt, Chrg18, OrigVATAmt, Chrg19, Misc1Amt, Chrg20, Misc2Amt, Chrg21, Misc3Amt, Chrg22, SPAdjAmt, PCharge1, PFrtAmt, PCharge2, NonMachAmt, PCharge3, DlvryConfAmt, PCharge4, PFuelAmt, PCharge5, PDutyAmt, PCharge6, PGSTAmt, PCharge7, PHSTAmt, PCharge8, PPSTAmt, PCharge9, PMiscAmt1, PCharge10, PMiscAmt2,
	Payor, ShipDate, Delivery, Time, Signature, OrigWt, BillWt, WtUnit, Pcs,
	RecipientName, RecipientCompany, RecipientAddress1, RecipientAddress2, RecipientCity, ST2, Postal2, Cntry2,
	ShipperName, ShipperCompany, ShipperAddress1, ShipperAddress2, ShipperCity, ST, Postal, Cntry1,
	ZoneCd, EstWt, EstWtUnit, SortDate, BGroupID,
	Type, Settle, TransCnt, ConsolidatedAcct, Curr, GSANum, InvCompCd, BillContact, BillCompany, BillAddress1, BillAddress2, BillCity, BillSt, BillPostal, GSTHSTNum, QSTNum,
	VATNum, PriraVikVAT, GrdPrefix, Rebill, GrdSvc, MsgCd, StoreNo, RMANo, ExchgRate, FuelPct, EUBd, CLCnt, CallTag, DecValue, Customs, CusCurr, EntryNo, BundleNo, Scale,
	Length, Width, Height, DimUnit, Divisor, GrdMisc1, GrdMisc2, GrdMisc3, USOrigin, Region, Hndlg, Final, Exceptn, AttemptDate, AttemptTime, SvcArea, CODAmt, CODTrkgNo, PDue,
	SvcPct, Threshold, OrigRecipAdr1, OrigRecipAdr2, OriginalCity, ST3, Postal3, CrossRefNo, Cntry3, ShipperAccount, RecipientAccount, OriginalRecipientName,
	OriginalCompanyName, AltPickupName, AltCompanyName, AltRecipAdr1, AltRecipAdr2, AltCity, ST5, Postal5, Cntry5, Source, Commerce, PreRate, MsgCd2, MsgCd3, MsgCd4, MsgCd5,
	ZoneJump, MasterIDNo, Pickup, OrigID, DestID, GSADefWtFlag, GroundTrackingNumber, RevThresCurr, FRWaiver, IntlGroundShipNo, Curr2, Count, NonTransSvc, Quantity, Purchaser,
	PurchasedFrom, PurchaseAdr1, PurchaseAdr2, PurchaseCity, ST4, Postal4, Cntry4, ITNNo, SubClass, EFlag, PFlag, Size, PRef, SortCd, CustRefID, CustParcelID, CkRefNo,
	Resolution, ReasonCode, RequestAmt, AmtDue, AmtAdjusted, OrigAdjCode, Category, DelConf, EPDINo)
SELECT P.PACKAGE_DB_ID, I.MASTER_EDI_NO, I.INVOICE_NUMBER, CONVERT(VARCHAR(10), I.INVOICE_DATE, 101), CAST(I.TOTAL_INVOICE_CHARGE AS VARCHAR),
	I.BILL_TO_ACCOUNT_NUMBER, CASE P.COMPANY WHEN 'PriraVik SmartPost' THEN '9' WHEN 'PriraVik Ground' THEN 'G' ELSE 'E' END, P.TRACKING_ID,
	P.SERVICE_TYPE, CAST(P.NET_CHARGE_AMOUNT AS VARCHAR), P.ORIGINAL_CUSTOMER_REFERENCE, P.ORIGINAL_REFERENCE_2, P.ORIGINAL_REFERENCE_3_PO_NUMBER,
	P.ORIGINAL_DEPARTMENT_REFERENCE, M.MULTIWEIGHT_NUMBER, CASE WHEN ISNULL(P.COMPANY, '') <> 'PriraVik SmartPost' AND P.TRANSPORTATION_CHARGE_AMOUNT IS NOT NULL THEN ISNULL(C.D1, 'Freight') END,
	CASE WHEN ISNULL(P.COMPANY, '') <> 'PriraVik SmartPost' THEN CAST(P.TRANSPORTATION_CHARGE_AMOUNT AS VARCHAR) END, CASE WHEN ISNULL(P.COMPANY, '') <> 'PriraVik SmartPost' THEN C.D2 END,
	CASE WHEN ISNULL(P.COMPANY, '') <> 'PriraVik SmartPost' THEN C.A2 END, CASE WHEN ISNULL(P.COMPANY, '') <> 'PriraVik SmartPost' THEN C.D3 END,
	CASE WHEN ISNULL(P.COMPANY, '') <> 'PriraVik SmartPost' THEN C.A3 END, CASE WHEN ISNULL(P.COMPANY, '') <> 'PriraVik SmartPost' THEN C.D4 END,
	CASE WHEN ISNULL(P.COMPANY, '') <> 'PriraVik SmartPost' THEN C.A4 END, CASE WHEN ISNULL(P.COMPANY, '') <> 'PriraVik SmartPost' THEN C.D5 END,
	CASE WHEN ISNULL(P.COMPANY, '') <> 'PriraVik SmartPost' THEN C.A5 END, CASE WHEN ISNULL(P.COMPANY, '') <> 'PriraVik SmartPost' THEN C.D6 END,
	CASE WHEN ISNULL(P.COMPANY, '') <> 'PriraVik SmartPost' THEN C.A6 END, CASE WHEN ISNULL(P.COMPANY, '') <> 'PriraVik SmartPost' THEN C.D7 END,
	CASE WHEN ISNULL(P.COMPANY, '') <> 'PriraVik SmartPost' THEN C.A7 END, CASE WHEN ISNULL(P.COMPANY, '') <> 'PriraVik SmartPost' THEN C.D8 END,
	CASE WHEN ISNULL(P.COMPANY, '') <> 'PriraVik SmartPost' THEN C.A8 END, CASE WHEN ISNULL(P.COMPANY, '') <> 'PriraVik SmartPost' THEN C.D9 END,
	CASE WHEN ISNULL(P.COMPANY, '') <> 'PriraVik SmartPost' THEN C.A9 END, CASE WHEN ISNULL(P.COMPANY, '') <> 'PriraVik SmartPost' THEN C.D10 END,
	CASE WHEN ISNULL(P.COMPANY, '') <> 'PriraVik SmartPost' THEN C.A10 END, CASE WHEN ISNULL(P.COMPANY, '') <> 'PriraVik SmartPost' THEN C.D11 END,
	CASE WHEN ISNULL(P.COMPANY, '') <> 'PriraVik SmartPost' THEN C.A11 END, CASE WHEN ISNULL(P.COMPANY, '') <> 'PriraVik SmartPost' THEN C.D12 END,
	CASE WHEN ISNULL(P.COMPANY, '') <> 'PriraVik SmartPost' THEN C.A12 END, CASE WHEN ISNULL(P.COMPANY, '') <> 'PriraVik SmartPost' THEN C.D13 END,
	CASE WHEN ISNULL(P.COMPANY, '') <> 'PriraVik SmartPost' THEN C.A13 END, CASE WHEN ISNULL(P.COMPANY, '') <> 'PriraVik SmartPost' THEN C.D14 END,
	CASE WHEN ISNULL(P.COMPANY, '') <> 'PriraVik SmartPost' THEN C.A14 END, CASE WHEN ISNULL(P.COMPANY, '') <> 'PriraVik SmartPost' THEN C.D15 END,
	CASE WHEN ISNULL(P.COMPANY, '') <> 'PriraVik SmartPost' THEN C.A15 END, CASE WHEN ISNULL(P.COMPANY, '') <> 'PriraVik SmartPost' THEN C.D16 END,
	CASE WHEN ISNULL(P.COMPANY, '') <> 'PriraVik SmartPost' THEN C.A16 END, CASE WHEN ISNULL(P.COMPANY, '') <> 'PriraVik SmartPost' THEN C.D17 END,
	CASE WHEN ISNULL(P.COMPANY, '') <> 'PriraVik SmartPost' THEN C.A17 END, CASE WHEN ISNULL(P.COMPANY, '') <> 'PriraVik SmartPost' THEN C.D18 END,
	CASE WHEN ISNULL(P.COMPANY, '') <> 'PriraVik SmartPost' THEN C.A18 END, CASE WHEN ISNULL(P.COMPANY, '') <> 'PriraVik SmartPost' THEN C.D19 END,
	CASE WHEN ISNULL(P.COMPANY, '') <> 'PriraVik SmartPost' THEN C.A19 END, CASE WHEN ISNULL(P.COMPANY, '') <> 'PriraVik SmartPost' THEN C.D20 END,
	CASE WHEN ISNULL(P.COMPANY, '') <> 'PriraVik SmartPost' THEN C.A20 END, CASE WHEN ISNULL(P.COMPANY, '') <> 'PriraVik SmartPost' THEN C.D21 END,
	CASE WHEN ISNULL(P.COMPANY, '') <> 'PriraVik SmartPost' THEN C.A21 END, CASE WHEN ISNULL(P.COMPANY, '') <> 'PriraVik SmartPost' THEN C.D22 END,
	CASE WHEN ISNULL(P.COMPANY, '') <> 'PriraVik SmartPost' THEN C.A22 END, CASE WHEN P.COMPANY = 'PriraVik SmartPost' AND P.TRANSPORTATION_CHARGE_AMOUNT IS NOT NULL THEN ISNULL(C.D1, 'Parcel Freight') END,
	CASE WHEN P.COMPANY = 'PriraVik SmartPost' THEN CAST(P.TRANSPORTATION_CHARGE_AMOUNT AS VARCHAR) END, CASE WHEN P.COMPANY = 'PriraVik SmartPost' THEN C.D2 END,
	CASE WHEN P.COMPANY = 'PriraVik SmartPost' THEN C.A2 END, CASE WHEN P.COMPANY = 'PriraVik SmartPost' THEN C.D3 END,
	CASE WHEN P.COMPANY = 'PriraVik SmartPost' THEN C.A3 END, CASE WHEN P.COMPANY = 'PriraVik SmartPost' THEN C.D4 END,
	CASE WHEN P.COMPANY = 'PriraVik SmartPost' THEN C.A4 END, CASE WHEN P.COMPANY = 'PriraVik SmartPost' THEN C.D5 END,
	CASE WHEN P.COMPANY = 'PriraVik SmartPost' THEN C.A5 END, CASE WHEN P.COMPANY = 'PriraVik SmartPost' THEN C.D6 END,
	CASE WHEN P.COMPANY = 'PriraVik SmartPost' THEN C.A6 END, CASE WHEN P.COMPANY = 'PriraVik SmartPost' THEN C.D7 END,
	CASE WHEN P.COMPANY = 'PriraVik SmartPost' THEN C.A7 END, CASE WHEN P.COMPANY = 'PriraVik SmartPost' THEN C.D8 END,
	CASE WHEN P.COMPANY = 'PriraVik SmartPost' THEN C.A8 END, CASE WHEN P.COMPANY = 'PriraVik SmartPost' THEN C.D9 END,
	CASE WHEN P.COMPANY = 'PriraVik SmartPost' THEN C.A9 END, CASE WHEN P.COMPANY = 'PriraVik SmartPost' THEN C.D10 END,
	CASE WHEN P.COMPANY = 'PriraVik SmartPost' THEN C.A10 END,
	P.PAYOR, CONVERT(VARCHAR(10), P.SHIPMENT_DATE, 101), CONVERT(VARCHAR(10), P.POD_DELIVERY_DATE_TIME, 101), REPLACE(CONVERT(VARCHAR(5), P.POD_DELIVERY_DATE_TIME, 108), ':', ''), P.POD_SIGNATURE_DESCRIPTION,
	CAST(P.ACTUAL_WEIGHT_AMOUNT AS VARCHAR), CAST(P.RATED_WEIGHT_AMOUNT AS VARCHAR), P.RATED_WEIGHT_UNITS, CAST(P.NUMBER_OF_PIECES AS VARCHAR),
	P.RECIPIENT_NAME, P.RECIPIENT_COMPANY, P.RECIPIENT_ADDRESS_LINE_1, P.RECIPIENT_ADDRESS_LINE_2, P.RECIPIENT_CITY, P.RECIPIENT_STATE, P.RECIPIENT_ZIP_CODE, P.RECIPIENT_COUNTRY,
	P.SHIPPER_NAME, P.SHIPPER_COMPANY, P.SHIPPER_ADDRESS_LINE_1, P.SHIPPER_ADDRESS_LINE_2, P.SHIPPER_CITY, P.SHIPPER_STATE, P.SHIPPER_ZIP_CODE, P.SHIPPER_COUNTRY,
	P.ZONE_CODE, CAST(P.ESTIMATED_WEIGHT AS VARCHAR), P.ESTIMATED_WEIGHT_UNIT, CONVERT(VARCHAR(10), P.PACKAGE_SORT_DATE, 101), B.BILLING_GROUP_ID,
	I.InvoiceType, I.SettlementOption, I.TotalInvoiceTransactions, I.ConsolidatedAccountNumber, I.Curr, I.GSANum, I.InvCompCd, I.BillContact, I.BillCompany, I.BillAddress1,
	I.BillAddress2, I.BillCity, I.BillSt, I.BillPostal, I.GSTHSTNum, I.QSTNum, I.VATNum, I.PriraVikVAT, P.GroundTrackingIdPrefix, P.RebillIndicator, P.GroundService,
	P.TrackingIdMessage, P.StoreId, P.RMANumber, P.ExchangeRate, P.FuelSurchargeFactor, P.EuropeFirstSurchargeBand, P.CustomerLevelChargeCount, P.CallTagAccessCode,
	CAST(P.DeclaredValue AS VARCHAR), CAST(P.CustomsValue AS VARCHAR), P.CustomsValueCurrencyCode, P.EntryNumber, CAST(P.BundleNumber AS VARCHAR), P.RateScale, P.DimLength,
	P.DimWidth, P.DimHeight, P.DimUnit, P.DimDivisor, P.GroundMiscDescription1, P.GroundMiscDescription2, P.GroundMiscDescription3, P.USRegionOriginZip, P.Region,
	P.DeliveryHandlingCode, P.DeliveryFinalDispositionCode, P.DeliveryExceptionCode, CONVERT(VARCHAR(10), P.FirstAttemptDateTime, 101),
	REPLACE(CONVERT(VARCHAR(5), P.FirstAttemptDateTime, 108), ':', ''), P.PODServiceAreaCode, P.CODCheckAmount, P.CODCrossReferenceTrackingNumber, P.PastDueIndicator,
	P.ServiceLevelPercentage, P.RevenueThresholdAmount, P.OriginalRecipientAddressLine1, P.OriginalRecipientAddressLine2, P.OriginalRecipientCity, P.OriginalRecipientState,
	P.OriginalRecipientZipCode, P.CrossRefNo, P.OriginalRecipientCountry, P.ShipperAccount, P.RecipientAccount, P.OriginalRecipientName, P.OriginalCompanyName,
	P.AltPickupName, P.AltCompanyName, P.AltRecipAdr1, P.AltRecipAdr2, P.AltCity, P.ST5, P.Postal5, P.Cntry5, P.Source, P.Commerce, P.PreRate, P.MsgCd2, P.MsgCd3, P.MsgCd4,
	P.MsgCd5, P.ZoneJump, P.MasterIDNo, P.Pickup, P.OrigID, P.DestID, P.GSADefWtFlag, P.GroundTrackingNumber, P.RevThresCurr, P.FRWaiver, P.IntlGroundShipNo, P.Curr2, P.Count,
	P.NonTransSvc, CAST(P.Quantity AS VARCHAR), P.Purchaser, P.PurchasedFrom, P.PurchaseAdr1, P.PurchaseAdr2, P.PurchaseCity, P.ST4, P.Postal4, P.Cntry4, P.ITNNo, P.SubClass,
	P.EFlag, P.PFlag, P.Size, P.PRef, P.SortCd, P.CustRefID, P.CustParcelID, P.CkRefNo, P.Resolution, P.ReasonCode, CAST(P.RequestAmt AS VARCHAR), CAST(P.AmtDue AS VARCHAR),
	CAST(P.AmtAdjusted AS VARCHAR), CAST(P.OrigAdjCode AS VARCHAR), P.ProcessCategory, P.DeliveryConfirmation, P.EPDITransmissionId
FROM INVOICE AS I
	JOIN PACKAGE AS P ON P.INVOICE_DB_ID = I.INVOICE_DB_ID
	LEFT OUTER JOIN BILLING_GROUP AS B ON B.BILLING_GROUP_DB_ID = P.BILLING_GROUP_DB_ID
	LEFT OUTER JOIN MULTIWEIGHT AS M ON M.MULTIWEIGHT_DB_ID = P.MULTIWEIGHT_DB_ID
	LEFT OUTER JOIN (SELECT R.PACKAGE_DB_ID,
		MAX(CASE WHEN R.N = 1 THEN R.CHARGE_DESCRIPTION END) AS D1, MAX(CASE WHEN R.N = 1 THEN CAST(R.CHARGE_AMOUNT AS VARCHAR) END) AS A1,
		MAX(CASE WHEN R.N = 2 THEN R.CHARGE_DESCRIPTION END) AS D2, MAX(CASE WHEN R.N = 2 THEN CAST(R.CHARGE_AMOUNT AS VARCHAR) END) AS A2,
		MAX(CASE WHEN R.N = 3 THEN R.CHARGE_DESCRIPTION END) AS D3, MAX(CASE WHEN R.N = 3 THEN CAST(R.CHARGE_AMOUNT AS VARCHAR) END) AS A3,
		MAX(CASE WHEN R.N = 4 THEN R.CHARGE_DESCRIPTION END) AS D4, MAX(CASE WHEN R.N = 4 THEN CAST(R.CHARGE_AMOUNT AS VARCHAR) END) AS A4,
		MAX(CASE WHEN R.N = 5 THEN R.CHARGE_DESCRIPTION END) AS D5, MAX(CASE WHEN R.N = 5 THEN CAST(R.CHARGE_AMOUNT AS VARCHAR) END) AS A5,
		MAX(CASE WHEN R.N = 6 THEN R.CHARGE_DESCRIPTION END) AS D6, MAX(CASE WHEN R.N = 6 THEN CAST(R.CHARGE_AMOUNT AS VARCHAR) END) AS A6,
		MAX(CASE WHEN R.N = 7 THEN R.CHARGE_DESCRIPTION END) AS D7, MAX(CASE WHEN R.N = 7 THEN CAST(R.CHARGE_AMOUNT AS VARCHAR) END) AS A7,
		MAX(CASE WHEN R.N = 8 THEN R.CHARGE_DESCRIPTION END) AS D8, MAX(CASE WHEN R.N = 8 THEN CAST(R.CHARGE_AMOUNT AS VARCHAR) END) AS A8,
		MAX(CASE WHEN R.N = 9 THEN R.CHARGE_DESCRIPTION END) AS D9, MAX(CASE WHEN R.N = 9 THEN CAST(R.CHARGE_AMOUNT AS VARCHAR) END) AS A9,
		MAX(CASE WHEN R.N = 10 THEN R.CHARGE_DESCRIPTION END) AS D10, MAX(CASE WHEN R.N = 10 THEN CAST(R.CHARGE_AMOUNT AS VARCHAR) END) AS A10,
		MAX(CASE WHEN R.N = 11 THEN R.CHARGE_DESCRIPTION END) AS D11, MAX(CASE WHEN R.N = 11 THEN CAST(R.CHARGE_AMOUNT AS VARCHAR) END) AS A11,
		MAX(CASE WHEN R.N = 12 THEN R.CHARGE_DESCRIPTION END) AS D12, MAX(CASE WHEN R.N = 12 THEN CAST(R.CHARGE_AMOUNT AS VARCHAR) END) AS A12,
		MAX(CASE WHEN R.N = 13 THEN R.CHARGE_DESCRIPTION END) AS D13, MAX(CASE WHEN R.N = 13 THEN CAST(R.CHARGE_AMOUNT AS VARCHAR) END) AS A13,
		MAX(CASE WHEN R.N = 14 THEN R.CHARGE_DESCRIPTION END) AS D14, MAX(CASE WHEN R.N = 14 THEN CAST(R.CHARGE_AMOUNT AS VARCHAR) END) AS A14,
		MAX(CASE WHEN R.N = 15 THEN R.CHARGE_DESCRIPTION END) AS D15, MAX(CASE WHEN R.N = 15 THEN CAST(R.CHARGE_AMOUNT AS VARCHAR) END) AS A15,
		MAX(CASE WHEN R.N = 16 THEN R.CHARGE_DESCRIPTION END) AS D16, MAX(CASE WHEN R.N = 16 THEN CAST(R.CHARGE_AMOUNT AS VARCHAR) END) AS A16,
		MAX(CASE WHEN R.N = 17 THEN R.CHARGE_DESCRIPTION END) AS D17, MAX(CASE WHEN R.N = 17 THEN CAST(R.CHARGE_AMOUNT AS VARCHAR) END) AS A17,
		MAX(CASE WHEN R.N = 18 THEN R.CHARGE_DESCRIPTION END) AS D18, MAX(CASE WHEN R.N = 18 THEN CAST(R.CHARGE_AMOUNT AS VARCHAR) END) AS A18,
		MAX(CASE WHEN R.N = 19 THEN R.CHARGE_DESCRIPTION END) AS D19, MAX(CASE WHEN R.N = 19 THEN CAST(R.CHARGE_AMOUNT AS VARCHAR) END) AS A19,
		MAX(CASE WHEN R.N = 20 THEN R.CHARGE_DESCRIPTION END) AS D20, MAX(CASE WHEN R.N = 20 THEN CAST(R.CHARGE_AMOUNT AS VARCHAR) END) AS A20,
		MAX(CASE WHEN R.N = 21 THEN R.CHARGE_DESCRIPTION END) AS D21, MAX(CASE WHEN R.N = 21 THEN CAST(R.CHARGE_AMOUNT AS VARCHAR) END) AS A21,
		MAX(CASE WHEN R.N = 22 THEN R.CHARGE_DESCRIPTION END) AS D22, MAX(CASE WHEN R.N = 22 THEN CAST(R.CHARGE_AMOUNT AS VARCHAR) END) AS A22
	FROM (SELECT Q.PACKAGE_DB_ID, Q.CHARGE_DESCRIPTION, Q.CHARGE_AMOUNT,
		CASE WHEN Q.K > 0 THEN Q.K ELSE Q.M + ROW_NUMBER() OVER (PARTITION BY Q.PACKAGE_DB_ID, Q.K ORDER BY Q.PACKAGE_CHARGE_DB_ID) END AS N
		FROM (SELECT PC.PACKAGE_DB_ID, PC.PACKAGE_CHARGE_DB_ID, PC.CHARGE_DESCRIPTION, PC.CHARGE_AMOUNT, CASE WHEN PP.COMPANY = 'PriraVik SmartPost' THEN 8 ELSE 18 END AS M,
			CASE WHEN PP.COMPANY = 'PriraVik SmartPost' THEN CASE PC.CHARGE_DESCRIPTION WHEN 'Freight' THEN 1 WHEN 'Parcel Freight' THEN 1 WHEN 'Transportation Charge' THEN 1
				WHEN 'Non-Machinable' THEN 2 WHEN 'Delivery Confirmation' THEN 3 WHEN 'Fuel Surcharge' THEN 4 WHEN 'Duties' THEN 5 WHEN 'GST' THEN 6 WHEN 'HST' THEN 7
				WHEN 'PST' THEN 8 ELSE 0 END
			ELSE CASE PC.CHARGE_DESCRIPTION WHEN 'Freight' THEN 1 WHEN 'Parcel Freight' THEN 1 WHEN 'Transportation Charge' THEN 1 WHEN 'Volume Discount' THEN 2
				WHEN 'Fuel Surcharge' THEN 6 WHEN 'Residential Delivery' THEN 7 WHEN 'Declared Value' THEN 10 WHEN 'Address Correction' THEN 14 WHEN 'GST' THEN 15
				WHEN 'Duties' THEN 16 ELSE 0 END END AS K
			FROM PACKAGE_CHARGES AS PC JOIN PACKAGE AS PP ON PP.PACKAGE_DB_ID = PC.PACKAGE_DB_ID) AS Q) AS R
	GROUP BY R.PACKAGE_DB_ID) AS C ON C.PACKAGE_DB_ID = P.PACKAGE_DB_ID
--[ADD WHERE CLAUSE HERE]
GO;
