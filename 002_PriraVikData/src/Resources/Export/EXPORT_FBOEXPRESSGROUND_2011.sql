-- Fills STAGE_FBOEXPRESSGROUND_2011 with one row per package from the main tables, the reverse of Import.IMPORT_FBOEXPRESSGROUND_2011.sql.
-- Dates are written as the file has them (yyyymmdd), money as text, a package's charges in order into the charge pairs.
-- Only the packages this layout carries are taken (not SmartPost).
-- The exporter replaces the marker line with its WHERE clause over I (INVOICE) and P (PACKAGE).
INSERT INTO STAGE_FBOEXPRESSGROUND_2011 (PACKAGE_DB_ID, BillToAccountNumber, InvoiceDate, InvoiceNumber, OriginalAmountDue, CurrentBalance, ExpressOrGroundTrackingID, TransportationChargeAmount, NetChargeAmount, ServiceType, OriginalCustomerReference, OriginalRefNumber2, OriginalRefNumber3PONumber, OriginalDepartmentReferenceDescription, UpdatedCustomerReference, UpdatedRefNumber2, UpdatedRefNumber3PONumber, UpdatedDepartmentReferenceDescription, MultiweightNumber, TrackingIDChargeDescription0, TrackingIDChargeAmount0, TrackingIDChargeDescription1, TrackingIDChargeAmount1, TrackingIDChargeDescription2, TrackingIDChargeAmount2, TrackingIDChargeDescription3, TrackingIDChargeAmount3, TrackingIDChargeDescription4, TrackingIDChargeAmount4, TrackingIDChargeDescription5, TrackingIDChargeAmount5, TrackingIDChargeDescription6, TrackingIDChargeAmount6, TrackingIDChargeDescription7, TrackingIDChargeAmount7, TrackingIDChargeDescription8, TrackingIDChargeAmount8, TrackingIDChargeDescription9, TrackingIDChargeAmount9, TrackingIDChargeDescription10, TrackingIDChargeAmount10, TrackingIDChargeDescription11, TrackingIDChargeAmount11, TrackingIDChargeDescription12, TrackingIDChargeAmount12, TrackingIDChargeDescription13, TrackingIDChargeAmount13, TrackingIDChargeDescription14, TrackingIDChargeAmount14, TrackingIDChargeDescription15, TrackingIDChargeAmount15, TrackingIDChargeDescription16, TrackingIDChargeAmount16, TrackingIDChargeDescription17, TrackingIDChargeAmount17, TrackingIDChargeDescription18, TrackingIDChargeAmount18, TrackingIDChargeDescription19, TrackingIDChargeAmount19, TrackingIDChargeDescription20, TrackingIDChargeAmount20, TrackingIDChargeDescription21, TrackingIDChargeAmount21, TrackingIDChargeDescription22, TrackingIDChargeAmount22, TrackingIDChargeDescription23, TrackingIDChargeAmount23, TrackingIDChargeDescription24, TrackingIDChargeAmount24,
	Payor, ShipmentDate, PODDeliveryDate, PODDeliveryTime, PODSignatureDescription, ActualWeightAmount, ActualWeightUnits, RatedWeightAmount, RatedWeightUnits, NumberofPieces, ZoneCode,
	RecipientName, RecipientCompany, RecipientAddressLine1, RecipientAddressLine2, RecipientCity, RecipientState, RecipientZipCode, RecipientCountry,
	ShipperName, ShipperCompany, ShipperAddressLine1, ShipperAddressLine2, ShipperCity, ShipperState, ShipperZipCode, ShipperCountry,
	StoreID, GroundTrackingIDPrefix, GroundService, PODServiceAreaCode, BundleNumber, MeterNumber, RMANumber, OriginalRecipientAddressLine1, OriginalRecipientAddressLine2,
	OriginalRecipientCity, OriginalRecipientState, OriginalRecipientZipCode, OriginalRecipientCountry, EntryDate, EntryNumber, CustomsValue, CustomsValueCurrencyCode,
	DeclaredValue, DeclaredValueCurrencyCode, CurrencyConversionDate, CurrencyConversionRate, GroundTrackingIDAddressCorrectionDiscountChargeAmount,
	GroundTrackingIDAddressCorrectionGrossChargeAmount, TDMasterTrackingID, ServicePacking, DimLength, DimWidth, DimHeight, DimUnit, DimDivisor, CostAllocation,
	AlternateAddressLine1, AlternateAddressLine2, AlternateCity, AlternateState, AlternateZip, AlternateCountryCode, CrossRefTrackingIDPrefix, CrossRefTrackingID,
	ShipmentNotes, RatedMethod)
SELECT P.PACKAGE_DB_ID, I.BILL_TO_ACCOUNT_NUMBER, CONVERT(VARCHAR(8), I.INVOICE_DATE, 112), I.INVOICE_NUMBER, CAST(I.ORIGINAL_AMOUNT_DUE AS VARCHAR),
	CAST(I.CURRENT_BALANCE AS VARCHAR), P.TRACKING_ID, CAST(P.TRANSPORTATION_CHARGE_AMOUNT AS VARCHAR), CAST(P.NET_CHARGE_AMOUNT AS VARCHAR),
	P.SERVICE_TYPE, P.ORIGINAL_CUSTOMER_REFERENCE, P.ORIGINAL_REFERENCE_2, P.ORIGINAL_REFERENCE_3_PO_NUMBER, P.ORIGINAL_DEPARTMENT_REFERENCE,
	P.UPDATED_CUSTOMER_REFERENCE, P.UPDATED_REFERENCE_2, P.UPDATED_REFERENCE_3_PO_NUMBER, P.UPDATED_DEPARTMENT_REFERENCE, M.MULTIWEIGHT_NUMBER, C.D1, C.A1,
	C.D2, C.A2, C.D3, C.A3, C.D4, C.A4, C.D5, C.A5, C.D6, C.A6, C.D7, C.A7, C.D8, C.A8, C.D9, C.A9, C.D10, C.A10, C.D11, C.A11, C.D12, C.A12, C.D13, C.A13,
	C.D14, C.A14, C.D15, C.A15, C.D16, C.A16, C.D17, C.A17, C.D18, C.A18, C.D19, C.A19, C.D20, C.A20, C.D21, C.A21, C.D22, C.A22, C.D23, C.A23, C.D24,
	C.A24, C.D25, C.A25,
	P.PAYOR, CONVERT(VARCHAR(8), P.SHIPMENT_DATE, 112), CONVERT(VARCHAR(8), P.POD_DELIVERY_DATE_TIME, 112), REPLACE(CONVERT(VARCHAR(5), P.POD_DELIVERY_DATE_TIME, 108), ':', ''), P.POD_SIGNATURE_DESCRIPTION,
	CAST(P.ACTUAL_WEIGHT_AMOUNT AS VARCHAR), P.ACTUAL_WEIGHT_UNITS, CAST(P.RATED_WEIGHT_AMOUNT AS VARCHAR), P.RATED_WEIGHT_UNITS, CAST(P.NUMBER_OF_PIECES AS VARCHAR), P.ZONE_CODE,
	P.RECIPIENT_NAME, P.RECIPIENT_COMPANY, P.RECIPIENT_ADDRESS_LINE_1, P.RECIPIENT_ADDRESS_LINE_2, P.RECIPIENT_CITY, P.RECIPIENT_STATE, P.RECIPIENT_ZIP_CODE, P.RECIPIENT_COUNTRY,
	P.SHIPPER_NAME, P.SHIPPER_COMPANY, P.SHIPPER_ADDRESS_LINE_1, P.SHIPPER_ADDRESS_LINE_2, P.SHIPPER_CITY, P.SHIPPER_STATE, P.SHIPPER_ZIP_CODE, P.SHIPPER_COUNTRY,
	P.StoreId, P.GroundTrackingIdPrefix, P.GroundService, P.PODServiceAreaCode, CAST(P.BundleNumber AS VARCHAR), P.MeterNumber, P.RMANumber, P.OriginalRecipientAddressLine1,
	P.OriginalRecipientAddressLine2, P.OriginalRecipientCity, P.OriginalRecipientState, P.OriginalRecipientZipCode, P.OriginalRecipientCountry,
	CONVERT(VARCHAR(8), P.EntryDate, 112), P.EntryNumber, CAST(P.CustomsValue AS VARCHAR), P.CustomsValueCurrencyCode, CAST(P.DeclaredValue AS VARCHAR),
	P.DeclaredValueCurrencyCode, CONVERT(VARCHAR(8), P.CurrencyConversionDate, 112), CAST(P.CurrencyConversionRate AS VARCHAR),
	CAST(P.AddressCorrectionDiscountAmount AS VARCHAR), CAST(P.AddressCorrectionGrossAmount AS VARCHAR), P.TDMasterTrackingID, P.ServicePacking, P.DimLength, P.DimWidth,
	P.DimHeight, P.DimUnit, P.DimDivisor, P.CostAllocation, P.AltRecipAdr1, P.AltRecipAdr2, P.AltCity, P.ST5, P.Postal5, P.Cntry5, P.CrossRefTrackingIDPrefix,
	P.CrossRefTrackingID, P.ShipmentNotes, P.RatedMethod
FROM INVOICE AS I
	JOIN PACKAGE AS P ON P.INVOICE_DB_ID = I.INVOICE_DB_ID AND ISNULL(P.COMPANY, '') <> 'PriraVik SmartPost'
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
		MAX(CASE WHEN R.N = 22 THEN R.CHARGE_DESCRIPTION END) AS D22, MAX(CASE WHEN R.N = 22 THEN CAST(R.CHARGE_AMOUNT AS VARCHAR) END) AS A22,
		MAX(CASE WHEN R.N = 23 THEN R.CHARGE_DESCRIPTION END) AS D23, MAX(CASE WHEN R.N = 23 THEN CAST(R.CHARGE_AMOUNT AS VARCHAR) END) AS A23,
		MAX(CASE WHEN R.N = 24 THEN R.CHARGE_DESCRIPTION END) AS D24, MAX(CASE WHEN R.N = 24 THEN CAST(R.CHARGE_AMOUNT AS VARCHAR) END) AS A24,
		MAX(CASE WHEN R.N = 25 THEN R.CHARGE_DESCRIPTION END) AS D25, MAX(CASE WHEN R.N = 25 THEN CAST(R.CHARGE_AMOUNT AS VARCHAR) END) AS A25
	FROM (SELECT PACKAGE_DB_ID, CHARGE_DESCRIPTION, CHARGE_AMOUNT, ROW_NUMBER() OVER (PARTITION BY PACKAGE_DB_ID ORDER BY PACKAGE_CHARGE_DB_ID) AS N FROM PACKAGE_CHARGES) AS R
	GROUP BY R.PACKAGE_DB_ID) AS C ON C.PACKAGE_DB_ID = P.PACKAGE_DB_ID
--[ADD WHERE CLAUSE HERE]
GO;
