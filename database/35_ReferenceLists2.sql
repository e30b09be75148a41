-- Item reference lists (2): item defects reported by customers, item-in-warehouse types, final statuses,
-- consumption units, service information, VAT rates by date, organization units, cost project report.

-- Item defects reported by customers (KalaDefectsMasterDAL)
CREATE TABLE DefaultKalaDefectsGroup (
    GDefaultKalaDefectsGroupID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    DefaultKalaDefectsGroupCode nvarchar(50) NOT NULL,
    DefaultKalaDefectsGroupName nvarchar(200) NOT NULL
)
GO

CREATE TABLE DefaultKalaDefects (
    GDefaultKalaDefectsID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GDefaultKalaDefectsGroupID uniqueidentifier NULL,
    DefaultKalaDefectsTitle nvarchar(200) NOT NULL
)
GO

CREATE TABLE KalaDefectsMaster (
    GKalaDefectsMasterID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GCustomerID uniqueidentifier NULL,
    [Date] datetime NULL,
    FactorNo nvarchar(50) NULL,
    [Description] nvarchar(max) NULL,
    FilePath nvarchar(500) NULL,
    ShipmentCode nvarchar(50) NULL,
    ShipmentTypeId int NULL,
    ShipmentDate nvarchar(10) NULL,
    [Status] int NOT NULL DEFAULT 0
)
GO

CREATE TABLE KalaDefectsDetail (
    GKalaDefectsDetailID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GKalaDefectsMasterID uniqueidentifier NOT NULL,
    GKalaID uniqueidentifier NULL,
    DetailDescription nvarchar(max) NULL,
    GDefaultKalaDefectsID uniqueidentifier NULL
)
GO

CREATE VIEW View_KalaDefectsMaster
AS
SELECT m.GKalaDefectsMasterID, m.GCustomerID, m.[Date], m.FactorNo, m.[Description], m.FilePath,
       m.ShipmentCode, m.ShipmentTypeId, m.ShipmentDate, m.[Status],
       c.CustNo, c.CustTitle, c.CustName, c.Mobile, s.ShipmentTitle
FROM KalaDefectsMaster AS m
    LEFT OUTER JOIN tblCustomer AS c ON c.GCustomerID = m.GCustomerID
    LEFT OUTER JOIN ShipmentType AS s ON s.ShipmentTypeId = m.ShipmentTypeId
GO

CREATE VIEW View_KalaDefectsDetail
AS
SELECT d.GKalaDefectsDetailID, d.GKalaDefectsMasterID, d.GKalaID, d.DetailDescription, d.GDefaultKalaDefectsID,
       k.KalaNo, k.KalaName, dk.DefaultKalaDefectsTitle, g.DefaultKalaDefectsGroupCode, g.DefaultKalaDefectsGroupName
FROM KalaDefectsDetail AS d
    LEFT OUTER JOIN tblKala AS k ON k.GKalaID = d.GKalaID
    LEFT OUTER JOIN DefaultKalaDefects AS dk ON dk.GDefaultKalaDefectsID = d.GDefaultKalaDefectsID
    LEFT OUTER JOIN DefaultKalaDefectsGroup AS g ON g.GDefaultKalaDefectsGroupID = dk.GDefaultKalaDefectsGroupID
GO

-- Item-in-warehouse types (InvKalaTypeDAL)
CREATE TABLE InvKalaType (
    InvKalaTypeID int IDENTITY(1,1) NOT NULL,
    GInvKalaTypeID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    InvKalaTypeName nvarchar(100) NOT NULL
)
GO

-- Final statuses (FinalStatusDAL)
CREATE TABLE FinalStatus (
    Code tinyint NOT NULL PRIMARY KEY,
    Title nvarchar(100) NOT NULL
)
GO

CREATE PROCEDURE usp_FinalStatusSelectByFinalStatusId
    @Code tinyint
AS
    SELECT Code, Title FROM FinalStatus WHERE Code = @Code
GO

-- Consumption units (MasrafUnitDAL)
CREATE TABLE MasrafUnit (
    MasrafUnitId uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    MasrafUnitCode nvarchar(50) NOT NULL,
    MasrafUnitName nvarchar(200) NOT NULL,
    GAccId uniqueidentifier NULL,
    GSubDetailId uniqueidentifier NULL,
    GSubDetailId5 uniqueidentifier NULL,
    GSubDetailId6 uniqueidentifier NULL
)
GO

CREATE VIEW View_MasrafUnit
AS
SELECT mu.MasrafUnitId, mu.MasrafUnitCode, mu.MasrafUnitName,
       mu.GAccId, acc.AccCode, acc.AccName,
       mu.GSubDetailId, sd.SubDetailCode, sd.SubDetailName,
       mu.GSubDetailId5, sd5.SubDetailCode AS SubDetailCode5, sd5.SubDetailName AS SubDetailName5,
       mu.GSubDetailId6, sd6.SubDetailCode AS SubDetailCode6, sd6.SubDetailName AS SubDetailName6
FROM MasrafUnit AS mu
    LEFT OUTER JOIN tblCoding AS acc ON acc.GAccID = mu.GAccId
    LEFT OUTER JOIN tblSubDetailGroup AS sd ON sd.GSubDetailID = mu.GSubDetailId
    LEFT OUTER JOIN tblSubDetailGroup AS sd5 ON sd5.GSubDetailID = mu.GSubDetailId5
    LEFT OUTER JOIN tblSubDetailGroup AS sd6 ON sd6.GSubDetailID = mu.GSubDetailId6
GO

CREATE PROCEDURE usp_MasrafUnitInsert
    @MasrafUnitCode nvarchar(50),
    @MasrafUnitName nvarchar(200),
    @GAccId uniqueidentifier,
    @GSubDetailId uniqueidentifier,
    @GSubDetailId5 uniqueidentifier,
    @GSubDetailId6 uniqueidentifier
AS
BEGIN
    DECLARE @MasrafUnitId uniqueidentifier = NEWID()
    INSERT INTO MasrafUnit (MasrafUnitId, MasrafUnitCode, MasrafUnitName, GAccId, GSubDetailId, GSubDetailId5, GSubDetailId6)
    VALUES (@MasrafUnitId, @MasrafUnitCode, @MasrafUnitName, @GAccId, @GSubDetailId, @GSubDetailId5, @GSubDetailId6)
    SELECT @MasrafUnitId
END
GO

CREATE PROCEDURE usp_MasrafUnitUpdate
    @MasrafUnitId uniqueidentifier,
    @MasrafUnitCode nvarchar(50),
    @MasrafUnitName nvarchar(200),
    @GAccId uniqueidentifier,
    @GSubDetailId uniqueidentifier,
    @GSubDetailId5 uniqueidentifier,
    @GSubDetailId6 uniqueidentifier
AS
    UPDATE MasrafUnit
    SET MasrafUnitCode = @MasrafUnitCode, MasrafUnitName = @MasrafUnitName, GAccId = @GAccId,
        GSubDetailId = @GSubDetailId, GSubDetailId5 = @GSubDetailId5, GSubDetailId6 = @GSubDetailId6
    WHERE MasrafUnitId = @MasrafUnitId
GO

-- Service information (ServiceInfoDAL)
CREATE TABLE ServiceInfo (
    GServiceID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GCompanyID uniqueidentifier NULL,
    GSubDetailID uniqueidentifier NULL,
    ServiceCode nvarchar(50) NOT NULL,
    ServiceName nvarchar(200) NOT NULL,
    vahed1 nvarchar(50) NULL,
    Price decimal(18, 2) NOT NULL DEFAULT 0,
    ServiceDesc nvarchar(500) NULL,
    SGroupID uniqueidentifier NULL
)
GO

CREATE PROCEDURE usp_ServiceInfoInsert
    @GCompanyID uniqueidentifier,
    @GSubDetailID uniqueidentifier,
    @ServiceCode nvarchar(50),
    @ServiceName nvarchar(200),
    @vahed1 nvarchar(50),
    @Price decimal(18, 2),
    @ServiceDesc nvarchar(500)
AS
BEGIN
    DECLARE @GServiceID uniqueidentifier = NEWID()
    INSERT INTO ServiceInfo (GServiceID, GCompanyID, GSubDetailID, ServiceCode, ServiceName, vahed1, Price, ServiceDesc)
    VALUES (@GServiceID, @GCompanyID, @GSubDetailID, @ServiceCode, @ServiceName, @vahed1, @Price, @ServiceDesc)
    SELECT @GServiceID
END
GO

CREATE PROCEDURE usp_ServiceInfoSelect
    @GServiceID uniqueidentifier
AS
    SELECT GServiceID, GCompanyID, GSubDetailID, ServiceCode, ServiceName, vahed1, Price, ServiceDesc
    FROM ServiceInfo WHERE GServiceID = @GServiceID
GO

CREATE PROCEDURE usp_ServiceInfoSelectAll
AS
    SELECT GServiceID, GCompanyID, GSubDetailID, ServiceCode, ServiceName, vahed1, Price, ServiceDesc
    FROM ServiceInfo ORDER BY ServiceCode
GO

CREATE PROCEDURE usp_ServiceInfoUpdate
    @GServiceID uniqueidentifier,
    @GCompanyID uniqueidentifier,
    @GSubDetailID uniqueidentifier,
    @ServiceCode nvarchar(50),
    @ServiceName nvarchar(200),
    @vahed1 nvarchar(50),
    @Price decimal(18, 2),
    @ServiceDesc nvarchar(500)
AS
    UPDATE ServiceInfo
    SET GCompanyID = @GCompanyID, GSubDetailID = @GSubDetailID, ServiceCode = @ServiceCode, ServiceName = @ServiceName,
        vahed1 = @vahed1, Price = @Price, ServiceDesc = @ServiceDesc
    WHERE GServiceID = @GServiceID
GO

CREATE PROCEDURE usp_ServiceInfoDelete
    @GServiceID uniqueidentifier
AS
    DELETE FROM ServiceInfo WHERE GServiceID = @GServiceID
GO

-- VAT rates by date (TaxVatDAL); dates are Shamsi 'yyyy/mm/dd' strings
CREATE TABLE InvTaxVat (
    InvTaxVatId int IDENTITY(1,1) NOT NULL,
    GInvTaxVatId uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    FromDate nvarchar(10) NOT NULL,
    ToDate nvarchar(10) NOT NULL,
    TaxPercent decimal(5, 2) NOT NULL DEFAULT 0,
    VatPercent decimal(5, 2) NOT NULL DEFAULT 0
)
GO

CREATE PROCEDURE usp_InvTaxVatInsert
    @FromDate nvarchar(10),
    @ToDate nvarchar(10),
    @TaxPercent decimal(5, 2),
    @VatPercent decimal(5, 2)
AS
BEGIN
    DECLARE @GInvTaxVatId uniqueidentifier = NEWID()
    INSERT INTO InvTaxVat (GInvTaxVatId, FromDate, ToDate, TaxPercent, VatPercent)
    VALUES (@GInvTaxVatId, @FromDate, @ToDate, @TaxPercent, @VatPercent)
    SELECT @GInvTaxVatId
END
GO

CREATE PROCEDURE usp_InvTaxVatSelect
    @GInvTaxVatId uniqueidentifier
AS
    SELECT InvTaxVatId, GInvTaxVatId, FromDate, ToDate, TaxPercent, VatPercent
    FROM InvTaxVat WHERE GInvTaxVatId = @GInvTaxVatId
GO

CREATE PROCEDURE usp_InvTaxVatSelectAll
AS
    SELECT InvTaxVatId, GInvTaxVatId, FromDate, ToDate, TaxPercent, VatPercent
    FROM InvTaxVat ORDER BY FromDate
GO

CREATE PROCEDURE usp_InvTaxVatUpdate
    @GInvTaxVatId uniqueidentifier,
    @FromDate nvarchar(10),
    @ToDate nvarchar(10),
    @TaxPercent decimal(5, 2),
    @VatPercent decimal(5, 2)
AS
    UPDATE InvTaxVat
    SET FromDate = @FromDate, ToDate = @ToDate, TaxPercent = @TaxPercent, VatPercent = @VatPercent
    WHERE GInvTaxVatId = @GInvTaxVatId
GO

CREATE PROCEDURE usp_InvTaxVatDelete
    @GInvTaxVatId uniqueidentifier
AS
    DELETE FROM InvTaxVat WHERE GInvTaxVatId = @GInvTaxVatId
GO

-- Organization units (OrganizationUnitsData)
CREATE TABLE OrganizationUnits (
    Id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    OrganizationUnitCode nvarchar(50) NOT NULL,
    OrganizationUintName nvarchar(200) NOT NULL
)
GO

CREATE PROCEDURE usp_OrganizationUnits_InsertProcedure
    @OrganizationUnitCode nvarchar(50),
    @OrganizationUintName nvarchar(200)
AS
BEGIN
    INSERT INTO OrganizationUnits (OrganizationUnitCode, OrganizationUintName)
    VALUES (@OrganizationUnitCode, @OrganizationUintName)
    SELECT SCOPE_IDENTITY()
END
GO

CREATE PROCEDURE usp_OrganizationUnits_SelectProcedure
    @Id int
AS
    SELECT Id, OrganizationUnitCode, OrganizationUintName FROM OrganizationUnits WHERE Id = @Id
GO

CREATE PROCEDURE usp_OrganizationUnits_SelectAllProcedure
AS
    SELECT Id, OrganizationUnitCode, OrganizationUintName FROM OrganizationUnits ORDER BY OrganizationUnitCode
GO

CREATE PROCEDURE usp_OrganizationUnits_UpdateProcedure
    @Id int,
    @OrganizationUnitCode nvarchar(50),
    @OrganizationUintName nvarchar(200)
AS
    UPDATE OrganizationUnits
    SET OrganizationUnitCode = @OrganizationUnitCode, OrganizationUintName = @OrganizationUintName
    WHERE Id = @Id
GO

CREATE PROCEDURE usp_OrganizationUnits_DeleteProcedure
    @Id int
AS
    DELETE FROM OrganizationUnits WHERE Id = @Id
GO

-- Cost project report (CostProjectData): reads the accounting tables tblSanad, tblSanadrad, tblCoding and
-- tblSubDetailGroup of database/00_Shared.sql with inline SQL; nothing of its own.
