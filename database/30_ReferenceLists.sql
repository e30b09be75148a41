-- Item reference lists: brands, countries of origin, item models, varieties, item qualities,
-- quality result types, standard prices per financial year, wanted items, item formulas.

-- Brands (BrandDAL)
CREATE TABLE Brand (
    BrandId int IDENTITY(1,1) NOT NULL,
    GBrandId uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    BrandCode nvarchar(50) NOT NULL,
    BrandName nvarchar(200) NOT NULL
)
GO

CREATE PROCEDURE usp_BrandInsert
    @BrandCode nvarchar(50),
    @BrandName nvarchar(200)
AS
BEGIN
    DECLARE @GBrandId uniqueidentifier = NEWID()
    INSERT INTO Brand (GBrandId, BrandCode, BrandName) VALUES (@GBrandId, @BrandCode, @BrandName)
    SELECT @GBrandId
END
GO

CREATE PROCEDURE usp_BrandSelect
    @GBrandId uniqueidentifier
AS
    SELECT BrandId, GBrandId, BrandCode, BrandName FROM Brand WHERE GBrandId = @GBrandId
GO

CREATE PROCEDURE usp_BrandSelectAll
AS
    SELECT BrandId, GBrandId, BrandCode, BrandName FROM Brand ORDER BY BrandCode
GO

CREATE PROCEDURE usp_BrandUpdate
    @GBrandId uniqueidentifier,
    @BrandCode nvarchar(50),
    @BrandName nvarchar(200)
AS
    UPDATE Brand SET BrandCode = @BrandCode, BrandName = @BrandName WHERE GBrandId = @GBrandId
GO

CREATE PROCEDURE usp_BrandDelete
    @GBrandId uniqueidentifier
AS
    DELETE FROM Brand WHERE GBrandId = @GBrandId
GO

-- Countries of origin (CountryDAL)
CREATE TABLE Country (
    CountryId int IDENTITY(1,1) NOT NULL,
    GCountryId uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    CountryCode nvarchar(50) NOT NULL,
    CountryName nvarchar(200) NOT NULL
)
GO

CREATE PROCEDURE usp_CountryInsert
    @CountryCode nvarchar(50),
    @CountryName nvarchar(200)
AS
BEGIN
    DECLARE @GCountryId uniqueidentifier = NEWID()
    INSERT INTO Country (GCountryId, CountryCode, CountryName) VALUES (@GCountryId, @CountryCode, @CountryName)
    SELECT @GCountryId
END
GO

CREATE PROCEDURE usp_CountrySelect
    @GCountryId uniqueidentifier
AS
    SELECT CountryId, GCountryId, CountryCode, CountryName FROM Country WHERE GCountryId = @GCountryId
GO

CREATE PROCEDURE usp_CountrySelectAll
AS
    SELECT CountryId, GCountryId, CountryCode, CountryName FROM Country ORDER BY CountryCode
GO

CREATE PROCEDURE usp_CountryUpdate
    @GCountryId uniqueidentifier,
    @CountryCode nvarchar(50),
    @CountryName nvarchar(200)
AS
    UPDATE Country SET CountryCode = @CountryCode, CountryName = @CountryName WHERE GCountryId = @GCountryId
GO

CREATE PROCEDURE usp_CountryDelete
    @GCountryId uniqueidentifier
AS
    DELETE FROM Country WHERE GCountryId = @GCountryId
GO

-- Item models (ModelKalaDAL)
CREATE TABLE ModelKala (
    ModelKalaId int IDENTITY(1,1) NOT NULL,
    GModelKalaId uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    ModelKalaCode nvarchar(50) NOT NULL,
    ModelKalaName nvarchar(200) NOT NULL
)
GO

CREATE PROCEDURE usp_ModelKalaInsert
    @ModelKalaCode nvarchar(50),
    @ModelKalaName nvarchar(200)
AS
BEGIN
    DECLARE @GModelKalaId uniqueidentifier = NEWID()
    INSERT INTO ModelKala (GModelKalaId, ModelKalaCode, ModelKalaName) VALUES (@GModelKalaId, @ModelKalaCode, @ModelKalaName)
    SELECT @GModelKalaId
END
GO

CREATE PROCEDURE usp_ModelKalaSelect
    @GModelKalaId uniqueidentifier
AS
    SELECT ModelKalaId, GModelKalaId, ModelKalaCode, ModelKalaName FROM ModelKala WHERE GModelKalaId = @GModelKalaId
GO

CREATE PROCEDURE usp_ModelKalaSelectAll
AS
    SELECT ModelKalaId, GModelKalaId, ModelKalaCode, ModelKalaName FROM ModelKala ORDER BY ModelKalaCode
GO

CREATE PROCEDURE usp_ModelKalaUpdate
    @GModelKalaId uniqueidentifier,
    @ModelKalaCode nvarchar(50),
    @ModelKalaName nvarchar(200)
AS
    UPDATE ModelKala SET ModelKalaCode = @ModelKalaCode, ModelKalaName = @ModelKalaName WHERE GModelKalaId = @GModelKalaId
GO

CREATE PROCEDURE usp_ModelKalaDelete
    @GModelKalaId uniqueidentifier
AS
    DELETE FROM ModelKala WHERE GModelKalaId = @GModelKalaId
GO

-- Varieties (VarietyDAL)
CREATE TABLE Variety (
    VarietyId int IDENTITY(1,1) NOT NULL,
    GVarietyId uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    VarietyCode nvarchar(50) NOT NULL,
    VarietyName nvarchar(200) NOT NULL
)
GO

CREATE PROCEDURE usp_VarietyInsert
    @VarietyCode nvarchar(50),
    @VarietyName nvarchar(200)
AS
BEGIN
    DECLARE @GVarietyId uniqueidentifier = NEWID()
    INSERT INTO Variety (GVarietyId, VarietyCode, VarietyName) VALUES (@GVarietyId, @VarietyCode, @VarietyName)
    SELECT @GVarietyId
END
GO

CREATE PROCEDURE usp_VarietySelect
    @GVarietyId uniqueidentifier
AS
    SELECT VarietyId, GVarietyId, VarietyCode, VarietyName FROM Variety WHERE GVarietyId = @GVarietyId
GO

CREATE PROCEDURE usp_VarietySelectAll
AS
    SELECT VarietyId, GVarietyId, VarietyCode, VarietyName FROM Variety ORDER BY VarietyCode
GO

CREATE PROCEDURE usp_VarietyUpdate
    @GVarietyId uniqueidentifier,
    @VarietyCode nvarchar(50),
    @VarietyName nvarchar(200)
AS
    UPDATE Variety SET VarietyCode = @VarietyCode, VarietyName = @VarietyName WHERE GVarietyId = @GVarietyId
GO

CREATE PROCEDURE usp_VarietyDelete
    @GVarietyId uniqueidentifier
AS
    DELETE FROM Variety WHERE GVarietyId = @GVarietyId
GO

-- Item qualities (KalaQualityDAL)
CREATE TABLE KalaQuality (
    GQualityCode uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    QualityDesc nvarchar(200) NOT NULL,
    GCompanyID uniqueidentifier NULL
)
GO

CREATE PROCEDURE usp_KalaQualityInsert
    @QualityDesc nvarchar(200),
    @GCompanyID uniqueidentifier
AS
BEGIN
    DECLARE @GQualityCode uniqueidentifier = NEWID()
    INSERT INTO KalaQuality (GQualityCode, QualityDesc, GCompanyID) VALUES (@GQualityCode, @QualityDesc, @GCompanyID)
    SELECT @GQualityCode
END
GO

CREATE PROCEDURE usp_KalaQualitySelect
    @GQualityCode uniqueidentifier
AS
    SELECT GQualityCode, QualityDesc, GCompanyID FROM KalaQuality WHERE GQualityCode = @GQualityCode
GO

CREATE PROCEDURE usp_KalaQualitySelectAll
AS
    SELECT GQualityCode, QualityDesc, GCompanyID FROM KalaQuality ORDER BY QualityDesc
GO

CREATE PROCEDURE usp_KalaQualityUpdate
    @QualityDesc nvarchar(200),
    @GCompanyID uniqueidentifier,
    @GQualityCode uniqueidentifier
AS
    UPDATE KalaQuality SET QualityDesc = @QualityDesc, GCompanyID = @GCompanyID WHERE GQualityCode = @GQualityCode
GO

CREATE PROCEDURE usp_KalaQualityDelete
    @GQualityCode uniqueidentifier
AS
    DELETE FROM KalaQuality WHERE GQualityCode = @GQualityCode
GO

-- Quality result types (QualityResultTypeDAL, read only)
CREATE TABLE QualityResultType (
    QualityResultCode int NOT NULL PRIMARY KEY,
    QualityResultTitle nvarchar(200) NOT NULL,
    isSystem bit NOT NULL DEFAULT 0
)
GO

-- Standard prices per financial year (KalaStandardPriceDAL)
CREATE TABLE KalaStandardPrice (
    KalaStandardPriceID int IDENTITY(1,1) NOT NULL,
    GKalaStandardPriceID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GKalaID uniqueidentifier NOT NULL,
    Price decimal(18, 4) NOT NULL,
    FinancialYear int NOT NULL,
    GCompanyID uniqueidentifier NULL,
    GInvId uniqueidentifier NOT NULL
)
GO

CREATE PROCEDURE usp_KalaStandardPriceInsert
    @Price decimal(18, 4),
    @FinancialYear int,
    @GCompanyID uniqueidentifier,
    @GKalaID uniqueidentifier,
    @GInvId uniqueidentifier
AS
BEGIN
    DECLARE @GKalaStandardPriceID uniqueidentifier = NEWID()
    INSERT INTO KalaStandardPrice (GKalaStandardPriceID, Price, FinancialYear, GCompanyID, GKalaID, GInvId)
        VALUES (@GKalaStandardPriceID, @Price, @FinancialYear, @GCompanyID, @GKalaID, @GInvId)
    SELECT @GKalaStandardPriceID
END
GO

-- The item's standard price of its latest financial year; no row when the item has none.
CREATE PROCEDURE usp_KalaStandardPriceSelectByGKalaIDTop
    @GKalaID uniqueidentifier
AS
    SELECT TOP 1 Price FROM KalaStandardPrice WHERE GKalaID = @GKalaID ORDER BY FinancialYear DESC
GO

-- Wanted items (WantedKalaDAL, inline SQL)
CREATE TABLE WantedKala (
    GWantedKalaId uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    KalaName nvarchar(200) NOT NULL,
    Quantity nvarchar(50) NOT NULL,
    GCreatedBy uniqueidentifier NOT NULL,
    CreatedDate datetime NOT NULL DEFAULT GETDATE()
)
GO

-- Item formulas, bills of materials (KalaFormulaDAL): GMasterKalaID is made of Amount of GKalaID.
CREATE TABLE KalaFormula (
    GKalaFormulaID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GMasterKalaID uniqueidentifier NOT NULL,
    GKalaID uniqueidentifier NOT NULL,
    GCompanyID uniqueidentifier NULL,
    Amount decimal(18, 4) NOT NULL
)
GO

CREATE PROCEDURE usp_KalaFormulaInsert
    @GMasterKalaID uniqueidentifier,
    @GKalaID uniqueidentifier,
    @GCompanyID uniqueidentifier,
    @Amount decimal(18, 4)
AS
BEGIN
    DECLARE @GKalaFormulaID uniqueidentifier = NEWID()
    INSERT INTO KalaFormula (GKalaFormulaID, GMasterKalaID, GKalaID, GCompanyID, Amount)
        VALUES (@GKalaFormulaID, @GMasterKalaID, @GKalaID, @GCompanyID, @Amount)
    SELECT @GKalaFormulaID
END
GO

CREATE PROCEDURE usp_KalaFormulaSelect
    @GKalaFormulaID uniqueidentifier
AS
    SELECT F.GKalaFormulaID, F.GMasterKalaID, F.GKalaID, F.GCompanyID, F.Amount,
           K.KalaID, K.FaniNo, K.IranCode, K.KalaName, K.KalaNo, K.Vahed1, K.SerialForce
    FROM KalaFormula AS F INNER JOIN tblKala AS K ON F.GKalaID = K.GKalaID
    WHERE F.GKalaFormulaID = @GKalaFormulaID
GO

CREATE PROCEDURE usp_KalaFormulaSelectAll
AS
    SELECT F.GKalaFormulaID, F.GMasterKalaID, F.GKalaID, F.GCompanyID, F.Amount,
           K.KalaID, K.FaniNo, K.IranCode, K.KalaName, K.KalaNo, K.Vahed1, K.SerialForce
    FROM KalaFormula AS F INNER JOIN tblKala AS K ON F.GKalaID = K.GKalaID
GO

CREATE PROCEDURE usp_KalaFormulaSelectByGMasterKalaID
    @GMasterKalaID uniqueidentifier
AS
    SELECT F.GKalaFormulaID, F.GMasterKalaID, F.GKalaID, F.GCompanyID, F.Amount,
           K.KalaID, K.FaniNo, K.IranCode, K.KalaName, K.KalaNo, K.Vahed1, K.SerialForce
    FROM KalaFormula AS F INNER JOIN tblKala AS K ON F.GKalaID = K.GKalaID
    WHERE F.GMasterKalaID = @GMasterKalaID
    ORDER BY K.KalaNo
GO

CREATE PROCEDURE usp_KalaFormulaUpdate
    @GKalaFormulaID uniqueidentifier,
    @GMasterKalaID uniqueidentifier,
    @GKalaID uniqueidentifier,
    @GCompanyID uniqueidentifier,
    @Amount decimal(18, 4)
AS
    UPDATE KalaFormula
    SET GMasterKalaID = @GMasterKalaID, GKalaID = @GKalaID, GCompanyID = @GCompanyID, Amount = @Amount
    WHERE GKalaFormulaID = @GKalaFormulaID
GO

CREATE PROCEDURE usp_KalaFormulaDelete
    @GKalaFormulaID uniqueidentifier
AS
    DELETE FROM KalaFormula WHERE GKalaFormulaID = @GKalaFormulaID
GO

CREATE PROCEDURE usp_KalaFormulaDeleteByGMasterKalaID
    @GMasterKalaID uniqueidentifier
AS
    DELETE FROM KalaFormula WHERE GMasterKalaID = @GMasterKalaID
GO

-- Inserts the formula row when @GKalaFormulaID is NULL or not stored yet, else updates it; returns its key.
CREATE PROCEDURE usp_KalaFormulaInsertUpdate
    @GKalaFormulaID uniqueidentifier,
    @GMasterKalaID uniqueidentifier,
    @GKalaID uniqueidentifier,
    @GCompanyID uniqueidentifier,
    @Amount decimal(18, 4)
AS
BEGIN
    IF @GKalaFormulaID IS NULL OR NOT EXISTS (SELECT 1 FROM KalaFormula WHERE GKalaFormulaID = @GKalaFormulaID)
    BEGIN
        IF @GKalaFormulaID IS NULL
            SET @GKalaFormulaID = NEWID()
        INSERT INTO KalaFormula (GKalaFormulaID, GMasterKalaID, GKalaID, GCompanyID, Amount)
            VALUES (@GKalaFormulaID, @GMasterKalaID, @GKalaID, @GCompanyID, @Amount)
    END
    ELSE
        UPDATE KalaFormula
        SET GMasterKalaID = @GMasterKalaID, GKalaID = @GKalaID, GCompanyID = @GCompanyID, Amount = @Amount
        WHERE GKalaFormulaID = @GKalaFormulaID
    SELECT @GKalaFormulaID
END
GO
