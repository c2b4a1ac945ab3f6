-- Brings FBOData and ChargeCodes in line with PACKAGE: rows of removed packages go, packages not yet there are added.
DELETE FROM ChargeCodes WHERE FBODataId NOT IN (SELECT PACKAGE_DB_ID FROM PACKAGE)
GO;
DELETE FROM FBOData WHERE FBODataId NOT IN (SELECT PACKAGE_DB_ID FROM PACKAGE)
GO;
INSERT INTO ChargeCodes (FBODataId, CodeOrder, ChargeCode, Amount)
SELECT PC.PACKAGE_DB_ID, ROW_NUMBER() OVER (PARTITION BY PC.PACKAGE_DB_ID ORDER BY PC.PACKAGE_CHARGE_DB_ID), PC.CHARGE_DESCRIPTION, PC.CHARGE_AMOUNT
FROM PACKAGE_CHARGES AS PC
WHERE PC.PACKAGE_DB_ID NOT IN (SELECT FBODataId FROM FBOData)
GO;
-- A charge column (Fuel Surcharge, Sales Tax, HST …) is the sum of the package's lines of that charge; the gross
-- address correction is the file's own amount, or else the sum of its Address Correction lines.
INSERT INTO FBOData (FBODataId, AccountNumber, TrackingId, InvoiceNumber, InvoiceDate, OriginalAmountDue, CurrentBalance,
	TransportationCharge, NetChargeAmount, ServiceType, OriginalReference, OriginalReference2, OriginalReference3, OriginalReference4,
	UpdatedReference, UpdatedReference2, UpdatedReference3, UpdatedReference4, MultiweightId, FileType, MasterEDINo, TotalInvoiceCharge,
	SimpleServiceType, Payor, SimplePayor, ShipmentDate, PODDeliveryDateTime, PODSignatureDescription, ActualWeightAmount, ActualWeightUnits, RatedWeightAmount, RatedWeightUnits, NumberOfPieces, ZoneCode,
	RecipientName, RecipientCompany, RecipientAddressLine1, RecipientAddressLine2, RecipientCity, RecipientState, RecipientZipCode, RecipientCountry,
	ShipperName, ShipperCompany, ShipperAddressLine1, ShipperAddressLine2, ShipperCity, ShipperState, ShipperZipCode, ShipperCountry,
	EstimatedWeight, EstimatedWeightUnit, PostalClass, PackageSortDate, BillingGroupId, BillingGroupIdText, TotalPackageBillingGroupId, TotalWeight, TotalWeightUnit,
	PackageIdNumber, ServiceDescription, PackageNetCharge, DestinationZipCode,
	StoreId, GroundTrackingIdPrefix, GroundService, PODServiceAreaCode, BundleNumber, MeterNumber, RMANumber, OriginalRecipientAddressLine1, OriginalRecipientAddressLine2,
	OriginalRecipientCity, OriginalRecipientState, OriginalRecipientZipCode, OriginalRecipientCountry, EntryDate, EntryNumber, CustomsValue, CustomsValueCurrencyCode,
	DeclaredValue, DeclaredValueCurrencyCode, CurrencyConversionDate, CurrencyConversionRate, AddressCorrectionDiscountAmount, AddressCorrectionGrossAmount,
	TDMasterTrackingID, ServicePacking, DimLength, DimWidth, DimHeight, DimUnit, DimDivisor, CostAllocation, AltRecipAdr1, AltRecipAdr2, AltCity, ST5, Postal5, Cntry5,
	CrossRefTrackingIDPrefix, CrossRefTrackingID, ShipmentNotes, RatedMethod, SortHub, ProcessCategory, PackageSize, DeliveryConfirmation, TenderedDate, EPDITransmissionId,
	RebillIndicator, TrackingIdMessage, ExchangeRate, FuelSurchargeFactor, EuropeFirstSurchargeBand, CustomerLevelChargeCount, CallTagAccessCode, RateScale,
	GroundMiscDescription1, GroundMiscDescription2, GroundMiscDescription3, USRegionOriginZip, Region, DeliveryHandlingCode, DeliveryFinalDispositionCode,
	DeliveryExceptionCode, FirstAttemptDateTime, CODCheckAmount, CODCrossReferenceTrackingNumber, PastDueIndicator, ServiceLevelPercentage, RevenueThresholdAmount, CrossRefNo,
	IntlGroundShipNo, ShipperAccount, RecipientAccount, OriginalRecipientName, OriginalCompanyName, AltPickupName, AltCompanyName, Source, Commerce, PreRate, MsgCd2, MsgCd3,
	MsgCd4, MsgCd5, ZoneJump, MasterIDNo, Pickup, OrigID, DestID, GSADefWtFlag, GroundTrackingNumber, RevThresCurr, FRWaiver, Curr2, Count, NonTransSvc, Quantity, Purchaser,
	PurchasedFrom, PurchaseAdr1, PurchaseAdr2, PurchaseCity, ST4, Postal4, Cntry4, ITNNo, SubClass, EFlag, PFlag, Size, SortDate, PRef, SortCd, CustRefID, CustParcelID,
	CkRefNo, Resolution, ReasonCode, RequestAmt, AmtDue, AmtAdjusted, OrigAdjCode, DownloadDate, InvoiceType, SettlementOption, TotalInvoiceTransactions,
	ConsolidatedAccountNumber, Curr, VATNum, PriraVikVAT, GSANum, InvCompCd, BillContact, BillCompany, BillAddress1, BillAddress2, BillCity, BillSt, BillPostal, GSTHSTNum,
	QSTNum, CustomerReferenceBillingGroupId, FuelSurcharge, SalesTax, HST, PST, GST, Excise, Duties, PackageReference, ActualWeight, ActualWeightUnit,
	ConvertedActualWeightAmount, ConvertedRatedWeightAmount)
SELECT P.PACKAGE_DB_ID, I.BILL_TO_ACCOUNT_NUMBER, P.TRACKING_ID, I.INVOICE_NUMBER, I.INVOICE_DATE, I.ORIGINAL_AMOUNT_DUE, I.CURRENT_BALANCE,
	P.TRANSPORTATION_CHARGE_AMOUNT, P.NET_CHARGE_AMOUNT, P.SERVICE_TYPE, P.ORIGINAL_CUSTOMER_REFERENCE, P.ORIGINAL_REFERENCE_2, P.ORIGINAL_REFERENCE_3_PO_NUMBER, P.ORIGINAL_DEPARTMENT_REFERENCE,
	P.UPDATED_CUSTOMER_REFERENCE, P.UPDATED_REFERENCE_2, P.UPDATED_REFERENCE_3_PO_NUMBER, P.UPDATED_DEPARTMENT_REFERENCE, P.MULTIWEIGHT_DB_ID, I.FILE_TYPE, I.MASTER_EDI_NO, I.TOTAL_INVOICE_CHARGE,
	P.COMPANY, P.PAYOR, P.PAYOR, P.SHIPMENT_DATE, P.POD_DELIVERY_DATE_TIME, P.POD_SIGNATURE_DESCRIPTION, P.ACTUAL_WEIGHT_AMOUNT, P.ACTUAL_WEIGHT_UNITS, P.RATED_WEIGHT_AMOUNT, P.RATED_WEIGHT_UNITS, P.NUMBER_OF_PIECES, P.ZONE_CODE,
	P.RECIPIENT_NAME, P.RECIPIENT_COMPANY, P.RECIPIENT_ADDRESS_LINE_1, P.RECIPIENT_ADDRESS_LINE_2, P.RECIPIENT_CITY, P.RECIPIENT_STATE, P.RECIPIENT_ZIP_CODE, P.RECIPIENT_COUNTRY,
	P.SHIPPER_NAME, P.SHIPPER_COMPANY, P.SHIPPER_ADDRESS_LINE_1, P.SHIPPER_ADDRESS_LINE_2, P.SHIPPER_CITY, P.SHIPPER_STATE, P.SHIPPER_ZIP_CODE, P.SHIPPER_COUNTRY,
	P.ESTIMATED_WEIGHT, P.ESTIMATED_WEIGHT_UNIT, P.POSTAL_CLASS, P.PACKAGE_SORT_DATE, B.BILLING_GROUP_ID, B.BILLING_GROUP_ID_TEXT, B.TOTAL_PACKAGES, B.TOTAL_WEIGHT, B.TOTAL_WEIGHT_UNIT,
	CASE WHEN P.COMPANY = 'PriraVik SmartPost' THEN P.TRACKING_ID END, CASE WHEN P.COMPANY = 'PriraVik SmartPost' THEN P.SERVICE_TYPE END,
	CASE WHEN P.COMPANY = 'PriraVik SmartPost' THEN P.NET_CHARGE_AMOUNT END, CASE WHEN P.COMPANY = 'PriraVik SmartPost' THEN P.RECIPIENT_ZIP_CODE END,
	P.StoreId, P.GroundTrackingIdPrefix, P.GroundService, P.PODServiceAreaCode, P.BundleNumber, P.MeterNumber, P.RMANumber, P.OriginalRecipientAddressLine1,
	P.OriginalRecipientAddressLine2, P.OriginalRecipientCity, P.OriginalRecipientState, P.OriginalRecipientZipCode, P.OriginalRecipientCountry, P.EntryDate, P.EntryNumber,
	P.CustomsValue, P.CustomsValueCurrencyCode, P.DeclaredValue, P.DeclaredValueCurrencyCode, P.CurrencyConversionDate, P.CurrencyConversionRate,
	P.AddressCorrectionDiscountAmount, ISNULL(P.AddressCorrectionGrossAmount, C.AddressCorrection), P.TDMasterTrackingID, P.ServicePacking, P.DimLength, P.DimWidth,
	P.DimHeight, P.DimUnit, P.DimDivisor, P.CostAllocation, P.AltRecipAdr1, P.AltRecipAdr2, P.AltCity, P.ST5, P.Postal5, P.Cntry5, P.CrossRefTrackingIDPrefix,
	P.CrossRefTrackingID, P.ShipmentNotes, P.RatedMethod, P.SortHub, P.ProcessCategory, P.PackageSize, P.DeliveryConfirmation, P.TenderedDate, P.EPDITransmissionId,
	P.RebillIndicator, P.TrackingIdMessage, P.ExchangeRate, P.FuelSurchargeFactor, P.EuropeFirstSurchargeBand, P.CustomerLevelChargeCount, P.CallTagAccessCode, P.RateScale,
	P.GroundMiscDescription1, P.GroundMiscDescription2, P.GroundMiscDescription3, P.USRegionOriginZip, P.Region, P.DeliveryHandlingCode, P.DeliveryFinalDispositionCode,
	P.DeliveryExceptionCode, P.FirstAttemptDateTime, P.CODCheckAmount, P.CODCrossReferenceTrackingNumber, P.PastDueIndicator, P.ServiceLevelPercentage,
	P.RevenueThresholdAmount, P.CrossRefNo, P.IntlGroundShipNo, P.ShipperAccount, P.RecipientAccount, P.OriginalRecipientName, P.OriginalCompanyName, P.AltPickupName,
	P.AltCompanyName, P.Source, P.Commerce, P.PreRate, P.MsgCd2, P.MsgCd3, P.MsgCd4, P.MsgCd5, P.ZoneJump, P.MasterIDNo, P.Pickup, P.OrigID, P.DestID, P.GSADefWtFlag,
	P.GroundTrackingNumber, P.RevThresCurr, P.FRWaiver, P.Curr2, P.Count, P.NonTransSvc, P.Quantity, P.Purchaser, P.PurchasedFrom, P.PurchaseAdr1, P.PurchaseAdr2,
	P.PurchaseCity, P.ST4, P.Postal4, P.Cntry4, P.ITNNo, P.SubClass, P.EFlag, P.PFlag, P.Size, P.SortDate, P.PRef, P.SortCd, P.CustRefID, P.CustParcelID, P.CkRefNo,
	P.Resolution, P.ReasonCode, P.RequestAmt, P.AmtDue, P.AmtAdjusted, P.OrigAdjCode, I.DownloadDate, I.InvoiceType, I.SettlementOption, I.TotalInvoiceTransactions,
	I.ConsolidatedAccountNumber, I.Curr, I.VATNum, I.PriraVikVAT, I.GSANum, I.InvCompCd, I.BillContact, I.BillCompany, I.BillAddress1, I.BillAddress2, I.BillCity, I.BillSt,
	I.BillPostal, I.GSTHSTNum, I.QSTNum, B.CustomerReferenceBillingGroupId, C.FuelSurcharge, C.SalesTax, C.HST, C.PST, C.GST, C.Excise, C.Duties,
	CASE WHEN P.COMPANY = 'PriraVik SmartPost' THEN P.ORIGINAL_CUSTOMER_REFERENCE END, CASE WHEN P.COMPANY = 'PriraVik SmartPost' THEN P.ACTUAL_WEIGHT_AMOUNT END,
	CASE WHEN P.COMPANY = 'PriraVik SmartPost' THEN P.ACTUAL_WEIGHT_UNITS END,
	CASE WHEN P.ACTUAL_WEIGHT_UNITS = 'K' THEN P.ACTUAL_WEIGHT_AMOUNT * 2.20462 ELSE P.ACTUAL_WEIGHT_AMOUNT END,
	CASE WHEN P.RATED_WEIGHT_UNITS = 'K' THEN P.RATED_WEIGHT_AMOUNT * 2.20462 ELSE P.RATED_WEIGHT_AMOUNT END
FROM PACKAGE AS P
	JOIN INVOICE AS I ON I.INVOICE_DB_ID = P.INVOICE_DB_ID
	LEFT OUTER JOIN BILLING_GROUP AS B ON B.BILLING_GROUP_DB_ID = P.BILLING_GROUP_DB_ID
	LEFT OUTER JOIN (SELECT PACKAGE_DB_ID,
		SUM(CASE WHEN CHARGE_DESCRIPTION = 'Fuel Surcharge' THEN CHARGE_AMOUNT END) AS FuelSurcharge,
		SUM(CASE WHEN CHARGE_DESCRIPTION = 'Sales Tax' THEN CHARGE_AMOUNT END) AS SalesTax,
		SUM(CASE WHEN CHARGE_DESCRIPTION = 'HST' THEN CHARGE_AMOUNT END) AS HST,
		SUM(CASE WHEN CHARGE_DESCRIPTION = 'PST' THEN CHARGE_AMOUNT END) AS PST,
		SUM(CASE WHEN CHARGE_DESCRIPTION = 'GST' THEN CHARGE_AMOUNT END) AS GST,
		SUM(CASE WHEN CHARGE_DESCRIPTION = 'Excise' THEN CHARGE_AMOUNT END) AS Excise,
		SUM(CASE WHEN CHARGE_DESCRIPTION = 'Duties' THEN CHARGE_AMOUNT END) AS Duties,
		SUM(CASE WHEN CHARGE_DESCRIPTION = 'Address Correction' THEN CHARGE_AMOUNT END) AS AddressCorrection
	FROM PACKAGE_CHARGES GROUP BY PACKAGE_DB_ID) AS C ON C.PACKAGE_DB_ID = P.PACKAGE_DB_ID
WHERE P.PACKAGE_DB_ID NOT IN (SELECT FBODataId FROM FBOData)
GO;
