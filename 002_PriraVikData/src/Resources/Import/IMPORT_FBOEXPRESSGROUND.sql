-- Moves STAGE_FBOEXPRESSGROUND into the main tables. An invoice already there (same number, account and date) is
-- not added again, and a package or its charges only when that invoice lacks them.
INSERT INTO INVOICE (FILE_TYPE, BILL_TO_ACCOUNT_NUMBER, INVOICE_NUMBER, INVOICE_DATE, ORIGINAL_AMOUNT_DUE, CURRENT_BALANCE)
SELECT 'FBOEXPRESSGROUND', S.BillToAccountNumber, S.InvoiceNumber, CAST(S.InvoiceDate AS DATETIME), MAX(CAST(S.OriginalAmountDue AS MONEY)), MAX(CAST(S.CurrentBalance AS MONEY))
FROM STAGE_FBOEXPRESSGROUND AS S
WHERE NOT EXISTS (SELECT * FROM INVOICE AS I WHERE I.INVOICE_NUMBER = S.InvoiceNumber AND I.BILL_TO_ACCOUNT_NUMBER = S.BillToAccountNumber AND I.INVOICE_DATE = CAST(S.InvoiceDate AS DATETIME))
GROUP BY S.BillToAccountNumber, S.InvoiceNumber, S.InvoiceDate
GO;
INSERT INTO MULTIWEIGHT (INVOICE_DB_ID, MULTIWEIGHT_NUMBER)
SELECT DISTINCT I.INVOICE_DB_ID, S.MultiweightNumber
FROM STAGE_FBOEXPRESSGROUND AS S
	JOIN INVOICE AS I ON I.INVOICE_NUMBER = S.InvoiceNumber AND I.BILL_TO_ACCOUNT_NUMBER = S.BillToAccountNumber AND I.INVOICE_DATE = CAST(S.InvoiceDate AS DATETIME)
WHERE S.MultiweightNumber <> '' AND NOT EXISTS (SELECT * FROM MULTIWEIGHT AS M WHERE M.INVOICE_DB_ID = I.INVOICE_DB_ID AND M.MULTIWEIGHT_NUMBER = S.MultiweightNumber)
GO;
INSERT INTO PACKAGE (INVOICE_DB_ID, MULTIWEIGHT_DB_ID, TRACKING_ID, SERVICE_TYPE, COMPANY, NET_CHARGE_AMOUNT, TRANSPORTATION_CHARGE_AMOUNT, ORIGINAL_CUSTOMER_REFERENCE, ORIGINAL_REFERENCE_2, ORIGINAL_REFERENCE_3_PO_NUMBER, ORIGINAL_DEPARTMENT_REFERENCE, UPDATED_CUSTOMER_REFERENCE, UPDATED_REFERENCE_2, UPDATED_REFERENCE_3_PO_NUMBER, UPDATED_DEPARTMENT_REFERENCE,
	PAYOR, SHIPMENT_DATE, POD_DELIVERY_DATE_TIME, POD_SIGNATURE_DESCRIPTION, ACTUAL_WEIGHT_AMOUNT, ACTUAL_WEIGHT_UNITS, RATED_WEIGHT_AMOUNT, RATED_WEIGHT_UNITS, NUMBER_OF_PIECES, ZONE_CODE,
	RECIPIENT_NAME, RECIPIENT_COMPANY, RECIPIENT_ADDRESS_LINE_1, RECIPIENT_ADDRESS_LINE_2, RECIPIENT_CITY, RECIPIENT_STATE, RECIPIENT_ZIP_CODE, RECIPIENT_COUNTRY,
	SHIPPER_NAME, SHIPPER_COMPANY, SHIPPER_ADDRESS_LINE_1, SHIPPER_ADDRESS_LINE_2, SHIPPER_CITY, SHIPPER_STATE, SHIPPER_ZIP_CODE, SHIPPER_COUNTRY,
	StoreId, GroundTrackingIdPrefix, GroundService, PODServiceAreaCode, BundleNumber, MeterNumber, RMANumber, OriginalRecipientAddressLine1, OriginalRecipientAddressLine2,
	OriginalRecipientCity, OriginalRecipientState, OriginalRecipientZipCode, OriginalRecipientCountry, EntryDate, EntryNumber, CustomsValue, CustomsValueCurrencyCode,
	DeclaredValue, DeclaredValueCurrencyCode, CurrencyConversionDate, CurrencyConversionRate, AddressCorrectionDiscountAmount, AddressCorrectionGrossAmount)
SELECT I.INVOICE_DB_ID,
	M.MULTIWEIGHT_DB_ID,
	S.ExpressOrGroundTrackingID,
	S.ServiceType,
	CASE WHEN S.GroundTrackingIDPrefix <> '' THEN 'PriraVik Ground' ELSE 'PriraVik Express' END,
	CAST(S.NetChargeAmount AS MONEY),
	CAST(S.TransportationChargeAmount AS MONEY),
	S.OriginalCustomerReference,
	S.OriginalRefNumber2,
	S.OriginalRefNumber3PONumber,
	S.OriginalDepartmentReferenceDescription,
	S.UpdatedCustomerReference,
	S.UpdatedRefNumber2,
	S.UpdatedRefNumber3PONumber,
	S.UpdatedDepartmentReferenceDescription,
	S.Payor, CAST(NULLIF(S.ShipmentDate, '') AS DATETIME),
	DATEADD(MINUTE, ISNULL(CAST(NULLIF(S.PODDeliveryTime, '') AS INT) / 100 * 60 + CAST(NULLIF(S.PODDeliveryTime, '') AS INT) % 100, 0), CAST(NULLIF(S.PODDeliveryDate, '') AS DATETIME)),
	S.PODSignatureDescription, CAST(NULLIF(S.ActualWeightAmount, '') AS FLOAT), S.ActualWeightUnits, CAST(NULLIF(S.RatedWeightAmount, '') AS FLOAT), S.RatedWeightUnits, CAST(NULLIF(S.NumberofPieces, '') AS INT), S.ZoneCode,
	S.RecipientName, S.RecipientCompany, S.RecipientAddressLine1, S.RecipientAddressLine2, S.RecipientCity, S.RecipientState, S.RecipientZipCode, S.RecipientCountry,
	S.ShipperName, S.ShipperCompany, S.ShipperAddressLine1, S.ShipperAddressLine2, S.ShipperCity, S.ShipperState, S.ShipperZipCode, S.ShipperCountry,
	S.StoreID, S.GroundTrackingIDPrefix, S.GroundService, S.PODServiceAreaCode, CAST(NULLIF(S.BundleNumber, '') AS INT), S.MeterNumber, S.RMANumber,
	S.OriginalRecipientAddressLine1, S.OriginalRecipientAddressLine2, S.OriginalRecipientCity, S.OriginalRecipientState, S.OriginalRecipientZipCode,
	S.OriginalRecipientCountry, CAST(NULLIF(S.EntryDate, '') AS DATETIME), S.EntryNumber, CAST(NULLIF(S.CustomsValue, '') AS MONEY), S.CustomsValueCurrencyCode,
	CAST(NULLIF(S.DeclaredValue, '') AS MONEY), S.DeclaredValueCurrencyCode, CAST(NULLIF(S.CurrencyConversionDate, '') AS DATETIME),
	CAST(NULLIF(S.CurrencyConversionRate, '') AS DECIMAL(18, 6)), CAST(NULLIF(S.GroundTrackingIDAddressCorrectionDiscountChargeAmount, '') AS MONEY),
	CAST(NULLIF(S.GroundTrackingIDAddressCorrectionGrossChargeAmount, '') AS MONEY)
FROM STAGE_FBOEXPRESSGROUND AS S
	JOIN INVOICE AS I ON I.INVOICE_NUMBER = S.InvoiceNumber AND I.BILL_TO_ACCOUNT_NUMBER = S.BillToAccountNumber AND I.INVOICE_DATE = CAST(S.InvoiceDate AS DATETIME)
	LEFT OUTER JOIN MULTIWEIGHT AS M ON M.INVOICE_DB_ID = I.INVOICE_DB_ID AND M.MULTIWEIGHT_NUMBER = S.MultiweightNumber
WHERE NOT EXISTS (SELECT * FROM PACKAGE AS P WHERE P.INVOICE_DB_ID = I.INVOICE_DB_ID AND P.TRACKING_ID = S.ExpressOrGroundTrackingID)
GO;
-- Each description/amount pair of a row with a description becomes a charge of its package.
INSERT INTO PACKAGE_CHARGES (PACKAGE_DB_ID, CHARGE_DESCRIPTION, CHARGE_AMOUNT)
SELECT P.PACKAGE_DB_ID, C.CHARGE_DESCRIPTION, CAST(C.CHARGE_AMOUNT AS MONEY)
FROM (
SELECT BillToAccountNumber, InvoiceNumber, InvoiceDate, ExpressOrGroundTrackingID AS TRACKING_ID, TrackingIDChargeDescription0 AS CHARGE_DESCRIPTION, TrackingIDChargeAmount0 AS CHARGE_AMOUNT FROM STAGE_FBOEXPRESSGROUND
UNION ALL SELECT BillToAccountNumber, InvoiceNumber, InvoiceDate, ExpressOrGroundTrackingID AS TRACKING_ID, TrackingIDChargeDescription1 AS CHARGE_DESCRIPTION, TrackingIDChargeAmount1 AS CHARGE_AMOUNT FROM STAGE_FBOEXPRESSGROUND
UNION ALL SELECT BillToAccountNumber, InvoiceNumber, InvoiceDate, ExpressOrGroundTrackingID AS TRACKING_ID, TrackingIDChargeDescription2 AS CHARGE_DESCRIPTION, TrackingIDChargeAmount2 AS CHARGE_AMOUNT FROM STAGE_FBOEXPRESSGROUND
UNION ALL SELECT BillToAccountNumber, InvoiceNumber, InvoiceDate, ExpressOrGroundTrackingID AS TRACKING_ID, TrackingIDChargeDescription3 AS CHARGE_DESCRIPTION, TrackingIDChargeAmount3 AS CHARGE_AMOUNT FROM STAGE_FBOEXPRESSGROUND
UNION ALL SELECT BillToAccountNumber, InvoiceNumber, InvoiceDate, ExpressOrGroundTrackingID AS TRACKING_ID, TrackingIDChargeDescription4 AS CHARGE_DESCRIPTION, TrackingIDChargeAmount4 AS CHARGE_AMOUNT FROM STAGE_FBOEXPRESSGROUND
UNION ALL SELECT BillToAccountNumber, InvoiceNumber, InvoiceDate, ExpressOrGroundTrackingID AS TRACKING_ID, TrackingIDChargeDescription5 AS CHARGE_DESCRIPTION, TrackingIDChargeAmount5 AS CHARGE_AMOUNT FROM STAGE_FBOEXPRESSGROUND
UNION ALL SELECT BillToAccountNumber, InvoiceNumber, InvoiceDate, ExpressOrGroundTrackingID AS TRACKING_ID, TrackingIDChargeDescription6 AS CHARGE_DESCRIPTION, TrackingIDChargeAmount6 AS CHARGE_AMOUNT FROM STAGE_FBOEXPRESSGROUND
UNION ALL SELECT BillToAccountNumber, InvoiceNumber, InvoiceDate, ExpressOrGroundTrackingID AS TRACKING_ID, TrackingIDChargeDescription7 AS CHARGE_DESCRIPTION, TrackingIDChargeAmount7 AS CHARGE_AMOUNT FROM STAGE_FBOEXPRESSGROUND
UNION ALL SELECT BillToAccountNumber, InvoiceNumber, InvoiceDate, ExpressOrGroundTrackingID AS TRACKING_ID, TrackingIDChargeDescription8 AS CHARGE_DESCRIPTION, TrackingIDChargeAmount8 AS CHARGE_AMOUNT FROM STAGE_FBOEXPRESSGROUND
UNION ALL SELECT BillToAccountNumber, InvoiceNumber, InvoiceDate, ExpressOrGroundTrackingID AS TRACKING_ID, TrackingIDChargeDescription9 AS CHARGE_DESCRIPTION, TrackingIDChargeAmount9 AS CHARGE_AMOUNT FROM STAGE_FBOEXPRESSGROUND
UNION ALL SELECT BillToAccountNumber, InvoiceNumber, InvoiceDate, ExpressOrGroundTrackingID AS TRACKING_ID, TrackingIDChargeDescription10 AS CHARGE_DESCRIPTION, TrackingIDChargeAmount10 AS CHARGE_AMOUNT FROM STAGE_FBOEXPRESSGROUND
UNION ALL SELECT BillToAccountNumber, InvoiceNumber, InvoiceDate, ExpressOrGroundTrackingID AS TRACKING_ID, TrackingIDChargeDescription11 AS CHARGE_DESCRIPTION, TrackingIDChargeAmount11 AS CHARGE_AMOUNT FROM STAGE_FBOEXPRESSGROUND
UNION ALL SELECT BillToAccountNumber, InvoiceNumber, InvoiceDate, ExpressOrGroundTrackingID AS TRACKING_ID, TrackingIDChargeDescription12 AS CHARGE_DESCRIPTION, TrackingIDChargeAmount12 AS CHARGE_AMOUNT FROM STAGE_FBOEXPRESSGROUND
UNION ALL SELECT BillToAccountNumber, InvoiceNumber, InvoiceDate, ExpressOrGroundTrackingID AS TRACKING_ID, TrackingIDChargeDescription13 AS CHARGE_DESCRIPTION, TrackingIDChargeAmount13 AS CHARGE_AMOUNT FROM STAGE_FBOEXPRESSGROUND
UNION ALL SELECT BillToAccountNumber, InvoiceNumber, InvoiceDate, ExpressOrGroundTrackingID AS TRACKING_ID, TrackingIDChargeDescription14 AS CHARGE_DESCRIPTION, TrackingIDChargeAmount14 AS CHARGE_AMOUNT FROM STAGE_FBOEXPRESSGROUND
UNION ALL SELECT BillToAccountNumber, InvoiceNumber, InvoiceDate, ExpressOrGroundTrackingID AS TRACKING_ID, TrackingIDChargeDescription15 AS CHARGE_DESCRIPTION, TrackingIDChargeAmount15 AS CHARGE_AMOUNT FROM STAGE_FBOEXPRESSGROUND
UNION ALL SELECT BillToAccountNumber, InvoiceNumber, InvoiceDate, ExpressOrGroundTrackingID AS TRACKING_ID, TrackingIDChargeDescription16 AS CHARGE_DESCRIPTION, TrackingIDChargeAmount16 AS CHARGE_AMOUNT FROM STAGE_FBOEXPRESSGROUND
UNION ALL SELECT BillToAccountNumber, InvoiceNumber, InvoiceDate, ExpressOrGroundTrackingID AS TRACKING_ID, TrackingIDChargeDescription17 AS CHARGE_DESCRIPTION, TrackingIDChargeAmount17 AS CHARGE_AMOUNT FROM STAGE_FBOEXPRESSGROUND
UNION ALL SELECT BillToAccountNumber, InvoiceNumber, InvoiceDate, ExpressOrGroundTrackingID AS TRACKING_ID, TrackingIDChargeDescription18 AS CHARGE_DESCRIPTION, TrackingIDChargeAmount18 AS CHARGE_AMOUNT FROM STAGE_FBOEXPRESSGROUND
UNION ALL SELECT BillToAccountNumber, InvoiceNumber, InvoiceDate, ExpressOrGroundTrackingID AS TRACKING_ID, TrackingIDChargeDescription19 AS CHARGE_DESCRIPTION, TrackingIDChargeAmount19 AS CHARGE_AMOUNT FROM STAGE_FBOEXPRESSGROUND
UNION ALL SELECT BillToAccountNumber, InvoiceNumber, InvoiceDate, ExpressOrGroundTrackingID AS TRACKING_ID, TrackingIDChargeDescription20 AS CHARGE_DESCRIPTION, TrackingIDChargeAmount20 AS CHARGE_AMOUNT FROM STAGE_FBOEXPRESSGROUND
UNION ALL SELECT BillToAccountNumber, InvoiceNumber, InvoiceDate, ExpressOrGroundTrackingID AS TRACKING_ID, TrackingIDChargeDescription21 AS CHARGE_DESCRIPTION, TrackingIDChargeAmount21 AS CHARGE_AMOUNT FROM STAGE_FBOEXPRESSGROUND
UNION ALL SELECT BillToAccountNumber, InvoiceNumber, InvoiceDate, ExpressOrGroundTrackingID AS TRACKING_ID, TrackingIDChargeDescription22 AS CHARGE_DESCRIPTION, TrackingIDChargeAmount22 AS CHARGE_AMOUNT FROM STAGE_FBOEXPRESSGROUND
UNION ALL SELECT BillToAccountNumber, InvoiceNumber, InvoiceDate, ExpressOrGroundTrackingID AS TRACKING_ID, TrackingIDChargeDescription23 AS CHARGE_DESCRIPTION, TrackingIDChargeAmount23 AS CHARGE_AMOUNT FROM STAGE_FBOEXPRESSGROUND
UNION ALL SELECT BillToAccountNumber, InvoiceNumber, InvoiceDate, ExpressOrGroundTrackingID AS TRACKING_ID, TrackingIDChargeDescription24 AS CHARGE_DESCRIPTION, TrackingIDChargeAmount24 AS CHARGE_AMOUNT FROM STAGE_FBOEXPRESSGROUND
) AS C
	JOIN INVOICE AS I ON I.INVOICE_NUMBER = C.InvoiceNumber AND I.BILL_TO_ACCOUNT_NUMBER = C.BillToAccountNumber AND I.INVOICE_DATE = CAST(C.InvoiceDate AS DATETIME)
	JOIN PACKAGE AS P ON P.INVOICE_DB_ID = I.INVOICE_DB_ID AND P.TRACKING_ID = C.TRACKING_ID
WHERE C.CHARGE_DESCRIPTION <> '' AND NOT EXISTS (SELECT * FROM PACKAGE_CHARGES AS PC WHERE PC.PACKAGE_DB_ID = P.PACKAGE_DB_ID)
GO;
