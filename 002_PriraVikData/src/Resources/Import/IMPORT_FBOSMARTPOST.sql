-- Moves STAGE_FBOSMARTPOST into the main tables. An invoice already there (same number, account and date) is
-- not added again, and a package or its charges only when that invoice lacks them.
INSERT INTO INVOICE (FILE_TYPE, BILL_TO_ACCOUNT_NUMBER, INVOICE_NUMBER, INVOICE_DATE, ORIGINAL_AMOUNT_DUE, CURRENT_BALANCE,
	DownloadDate,
	DownloadDate,
	DownloadDate)
SELECT 'FBOSMARTPOST', S.BillToAccountNumber, S.InvoiceNumber, CAST(S.InvoiceDate AS DATETIME), MAX(CAST(S.OriginalAmountDue AS MONEY)), MAX(CAST(S.CurrentBalance AS MONEY)),
	MAX(CAST(NULLIF(S.DownloadDate, '') AS DATETIME)),
	MAX(CAST(NULLIF(S.DownloadDate, '') AS DATETIME)),
	MAX(CAST(NULLIF(S.DownloadDate, '') AS DATETIME))
FROM STAGE_FBOSMARTPOST AS S
WHERE NOT EXISTS (SELECT * FROM INVOICE AS I WHERE I.INVOICE_NUMBER = S.InvoiceNumber AND I.BILL_TO_ACCOUNT_NUMBER = S.BillToAccountNumber AND I.INVOICE_DATE = CAST(S.InvoiceDate AS DATETIME))
GROUP BY S.BillToAccountNumber, S.InvoiceNumber, S.InvoiceDate
GO;
-- Each billing group id of an invoice becomes one billing group of it.
INSERT INTO BILLING_GROUP (INVOICE_DB_ID, BILLING_GROUP_ID, BILLING_GROUP_ID_TEXT, TOTAL_PACKAGES, TOTAL_WEIGHT, TOTAL_WEIGHT_UNIT,
	CustomerReferenceBillingGroupId,
	CustomerReferenceBillingGroupId,
	CustomerReferenceBillingGroupId)
SELECT I.INVOICE_DB_ID, S.BillingGroupID, MAX(S.BillingGroupIDText), MAX(S.TotalPackagesPerBillingGroupID), MAX(CAST(NULLIF(S.TotalWeight, '') AS FLOAT)), MAX(S.TotalWeightUnit),
	MAX(S.CustomerReferenceBillingGroupID),
	MAX(S.CustomerReferenceBillingGroupID),
	MAX(S.CustomerReferenceBillingGroupID)
FROM STAGE_FBOSMARTPOST AS S
	JOIN INVOICE AS I ON I.INVOICE_NUMBER = S.InvoiceNumber AND I.BILL_TO_ACCOUNT_NUMBER = S.BillToAccountNumber AND I.INVOICE_DATE = CAST(S.InvoiceDate AS DATETIME)
WHERE S.PackageIDNumber <> '' AND NOT EXISTS (SELECT * FROM BILLING_GROUP AS B WHERE B.INVOICE_DB_ID = I.INVOICE_DB_ID AND B.BILLING_GROUP_ID = S.BillingGroupID)
GROUP BY I.INVOICE_DB_ID, S.BillingGroupID
GO;
INSERT INTO PACKAGE (INVOICE_DB_ID, BILLING_GROUP_DB_ID, TRACKING_ID, SERVICE_TYPE, COMPANY, NET_CHARGE_AMOUNT, ORIGINAL_CUSTOMER_REFERENCE,
	ACTUAL_WEIGHT_AMOUNT, ACTUAL_WEIGHT_UNITS, ZONE_CODE, RECIPIENT_ZIP_CODE, ESTIMATED_WEIGHT, ESTIMATED_WEIGHT_UNIT, POSTAL_CLASS, PACKAGE_SORT_DATE,
	SortHub, EPDITransmissionId, ProcessCategory, PackageSize, DeliveryConfirmation,
	SortHub, EPDITransmissionId, ProcessCategory, PackageSize, DeliveryConfirmation,
	SortHub, EPDITransmissionId, ProcessCategory, PackageSize, DeliveryConfirmation)
SELECT I.INVOICE_DB_ID,
	B.BILLING_GROUP_DB_ID,
	S.PackageIDNumber,
	S.ServiceDescription,
	'PriraVik SmartPost',
	CAST(S.PackageNetCharge AS MONEY),
	S.PackageReference,
	CAST(NULLIF(S.ActualWeight, '') AS FLOAT), S.ActualWeightUnit, S.ZoneCode, S.DestinationZipCode,
	CAST(NULLIF(S.EstimatedWeight, '') AS FLOAT), S.EstimatedWeightUnit, S.PostalClass, CAST(NULLIF(S.PackageSortDate, '') AS DATETIME),
	S.SortHub, S.EPDITransmissionID, S.ProcessCategory, S.PackageSize, S.DeliveryConfirmation,
	S.SortHub, S.EPDITransmissionID, S.ProcessCategory, S.PackageSize, S.DeliveryConfirmation,
	S.SortHub, S.EPDITransmissionID, S.ProcessCategory, S.PackageSize, S.DeliveryConfirmation
FROM STAGE_FBOSMARTPOST AS S
	JOIN INVOICE AS I ON I.INVOICE_NUMBER = S.InvoiceNumber AND I.BILL_TO_ACCOUNT_NUMBER = S.BillToAccountNumber AND I.INVOICE_DATE = CAST(S.InvoiceDate AS DATETIME)
	LEFT OUTER JOIN BILLING_GROUP AS B ON B.INVOICE_DB_ID = I.INVOICE_DB_ID AND B.BILLING_GROUP_ID = S.BillingGroupID AND S.PackageIDNumber <> ''
WHERE NOT EXISTS (SELECT * FROM PACKAGE AS P WHERE P.INVOICE_DB_ID = I.INVOICE_DB_ID AND P.TRACKING_ID = S.PackageIDNumber)
GO;
-- Each description/amount pair of a row with a description becomes a charge of its package.
INSERT INTO PACKAGE_CHARGES (PACKAGE_DB_ID, CHARGE_DESCRIPTION, CHARGE_AMOUNT)
SELECT P.PACKAGE_DB_ID, C.CHARGE_DESCRIPTION, CAST(C.CHARGE_AMOUNT AS MONEY)
FROM (
SELECT BillToAccountNumber, InvoiceNumber, InvoiceDate, PackageIDNumber AS TRACKING_ID, ChargeDescription0 AS CHARGE_DESCRIPTION, BilledChargeAmount0 AS CHARGE_AMOUNT FROM STAGE_FBOSMARTPOST
UNION ALL SELECT BillToAccountNumber, InvoiceNumber, InvoiceDate, PackageIDNumber AS TRACKING_ID, ChargeDescription1 AS CHARGE_DESCRIPTION, BilledChargeAmount1 AS CHARGE_AMOUNT FROM STAGE_FBOSMARTPOST
UNION ALL SELECT BillToAccountNumber, InvoiceNumber, InvoiceDate, PackageIDNumber AS TRACKING_ID, ChargeDescription2 AS CHARGE_DESCRIPTION, BilledChargeAmount2 AS CHARGE_AMOUNT FROM STAGE_FBOSMARTPOST
UNION ALL SELECT BillToAccountNumber, InvoiceNumber, InvoiceDate, PackageIDNumber AS TRACKING_ID, ChargeDescription3 AS CHARGE_DESCRIPTION, BilledChargeAmount3 AS CHARGE_AMOUNT FROM STAGE_FBOSMARTPOST
UNION ALL SELECT BillToAccountNumber, InvoiceNumber, InvoiceDate, PackageIDNumber AS TRACKING_ID, ChargeDescription4 AS CHARGE_DESCRIPTION, BilledChargeAmount4 AS CHARGE_AMOUNT FROM STAGE_FBOSMARTPOST
UNION ALL SELECT BillToAccountNumber, InvoiceNumber, InvoiceDate, PackageIDNumber AS TRACKING_ID, ChargeDescription5 AS CHARGE_DESCRIPTION, BilledChargeAmount5 AS CHARGE_AMOUNT FROM STAGE_FBOSMARTPOST
UNION ALL SELECT BillToAccountNumber, InvoiceNumber, InvoiceDate, PackageIDNumber AS TRACKING_ID, ChargeDescription6 AS CHARGE_DESCRIPTION, BilledChargeAmount6 AS CHARGE_AMOUNT FROM STAGE_FBOSMARTPOST
UNION ALL SELECT BillToAccountNumber, InvoiceNumber, InvoiceDate, PackageIDNumber AS TRACKING_ID, ChargeDescription7 AS CHARGE_DESCRIPTION, BilledChargeAmount7 AS CHARGE_AMOUNT FROM STAGE_FBOSMARTPOST
UNION ALL SELECT BillToAccountNumber, InvoiceNumber, InvoiceDate, PackageIDNumber AS TRACKING_ID, ChargeDescription8 AS CHARGE_DESCRIPTION, BilledChargeAmount8 AS CHARGE_AMOUNT FROM STAGE_FBOSMARTPOST
UNION ALL SELECT BillToAccountNumber, InvoiceNumber, InvoiceDate, PackageIDNumber AS TRACKING_ID, ChargeDescription9 AS CHARGE_DESCRIPTION, BilledChargeAmount9 AS CHARGE_AMOUNT FROM STAGE_FBOSMARTPOST
UNION ALL SELECT BillToAccountNumber, InvoiceNumber, InvoiceDate, PackageIDNumber AS TRACKING_ID, ChargeDescription10 AS CHARGE_DESCRIPTION, BilledChargeAmount10 AS CHARGE_AMOUNT FROM STAGE_FBOSMARTPOST
UNION ALL SELECT BillToAccountNumber, InvoiceNumber, InvoiceDate, PackageIDNumber AS TRACKING_ID, ChargeDescription11 AS CHARGE_DESCRIPTION, BilledChargeAmount11 AS CHARGE_AMOUNT FROM STAGE_FBOSMARTPOST
UNION ALL SELECT BillToAccountNumber, InvoiceNumber, InvoiceDate, PackageIDNumber AS TRACKING_ID, ChargeDescription12 AS CHARGE_DESCRIPTION, BilledChargeAmount12 AS CHARGE_AMOUNT FROM STAGE_FBOSMARTPOST
UNION ALL SELECT BillToAccountNumber, InvoiceNumber, InvoiceDate, PackageIDNumber AS TRACKING_ID, ChargeDescription13 AS CHARGE_DESCRIPTION, BilledChargeAmount13 AS CHARGE_AMOUNT FROM STAGE_FBOSMARTPOST
UNION ALL SELECT BillToAccountNumber, InvoiceNumber, InvoiceDate, PackageIDNumber AS TRACKING_ID, ChargeDescription14 AS CHARGE_DESCRIPTION, BilledChargeAmount14 AS CHARGE_AMOUNT FROM STAGE_FBOSMARTPOST
UNION ALL SELECT BillToAccountNumber, InvoiceNumber, InvoiceDate, PackageIDNumber AS TRACKING_ID, ChargeDescription15 AS CHARGE_DESCRIPTION, BilledChargeAmount15 AS CHARGE_AMOUNT FROM STAGE_FBOSMARTPOST
UNION ALL SELECT BillToAccountNumber, InvoiceNumber, InvoiceDate, PackageIDNumber AS TRACKING_ID, ChargeDescription16 AS CHARGE_DESCRIPTION, BilledChargeAmount16 AS CHARGE_AMOUNT FROM STAGE_FBOSMARTPOST
UNION ALL SELECT BillToAccountNumber, InvoiceNumber, InvoiceDate, PackageIDNumber AS TRACKING_ID, ChargeDescription17 AS CHARGE_DESCRIPTION, BilledChargeAmount17 AS CHARGE_AMOUNT FROM STAGE_FBOSMARTPOST
UNION ALL SELECT BillToAccountNumber, InvoiceNumber, InvoiceDate, PackageIDNumber AS TRACKING_ID, ChargeDescription18 AS CHARGE_DESCRIPTION, BilledChargeAmount18 AS CHARGE_AMOUNT FROM STAGE_FBOSMARTPOST
UNION ALL SELECT BillToAccountNumber, InvoiceNumber, InvoiceDate, PackageIDNumber AS TRACKING_ID, ChargeDescription19 AS CHARGE_DESCRIPTION, BilledChargeAmount19 AS CHARGE_AMOUNT FROM STAGE_FBOSMARTPOST
UNION ALL SELECT BillToAccountNumber, InvoiceNumber, InvoiceDate, PackageIDNumber AS TRACKING_ID, ChargeDescription20 AS CHARGE_DESCRIPTION, BilledChargeAmount20 AS CHARGE_AMOUNT FROM STAGE_FBOSMARTPOST
UNION ALL SELECT BillToAccountNumber, InvoiceNumber, InvoiceDate, PackageIDNumber AS TRACKING_ID, ChargeDescription21 AS CHARGE_DESCRIPTION, BilledChargeAmount21 AS CHARGE_AMOUNT FROM STAGE_FBOSMARTPOST
UNION ALL SELECT BillToAccountNumber, InvoiceNumber, InvoiceDate, PackageIDNumber AS TRACKING_ID, ChargeDescription22 AS CHARGE_DESCRIPTION, BilledChargeAmount22 AS CHARGE_AMOUNT FROM STAGE_FBOSMARTPOST
UNION ALL SELECT BillToAccountNumber, InvoiceNumber, InvoiceDate, PackageIDNumber AS TRACKING_ID, ChargeDescription23 AS CHARGE_DESCRIPTION, BilledChargeAmount23 AS CHARGE_AMOUNT FROM STAGE_FBOSMARTPOST
UNION ALL SELECT BillToAccountNumber, InvoiceNumber, InvoiceDate, PackageIDNumber AS TRACKING_ID, ChargeDescription24 AS CHARGE_DESCRIPTION, BilledChargeAmount24 AS CHARGE_AMOUNT FROM STAGE_FBOSMARTPOST
) AS C
	JOIN INVOICE AS I ON I.INVOICE_NUMBER = C.InvoiceNumber AND I.BILL_TO_ACCOUNT_NUMBER = C.BillToAccountNumber AND I.INVOICE_DATE = CAST(C.InvoiceDate AS DATETIME)
	JOIN PACKAGE AS P ON P.INVOICE_DB_ID = I.INVOICE_DB_ID AND P.TRACKING_ID = C.TRACKING_ID
WHERE C.CHARGE_DESCRIPTION <> '' AND NOT EXISTS (SELECT * FROM PACKAGE_CHARGES AS PC WHERE PC.PACKAGE_DB_ID = P.PACKAGE_DB_ID)
GO;
-- The file has no transportation charge column: a package's is the sum of its Transportation Charge lines.
UPDATE PACKAGE SET TRANSPORTATION_CHARGE_AMOUNT = ISNULL((SELECT SUM(PC.CHARGE_AMOUNT) FROM PACKAGE_CHARGES AS PC
	WHERE PC.PACKAGE_DB_ID = PACKAGE.PACKAGE_DB_ID AND PC.CHARGE_DESCRIPTION = 'Transportation Charge'), 0)
WHERE COMPANY = 'PriraVik SmartPost' AND TRANSPORTATION_CHARGE_AMOUNT IS NULL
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
