-- Bills of lading: bill types and the other costs of a bill.

-- Bill types (BillStockTypeDAL)
CREATE TABLE BillStockType (
    BillStockTypeID int IDENTITY(1,1) NOT NULL,
    GBillStockTypeCode uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    BillStockTypeName nvarchar(200) NULL
)
GO

CREATE PROCEDURE usp_BillStockTypeInsert
    @BillStockTypeName nvarchar(200)
AS
BEGIN
    DECLARE @GID uniqueidentifier = NEWID()
    INSERT INTO BillStockType (GBillStockTypeCode, BillStockTypeName) VALUES (@GID, @BillStockTypeName)
    SELECT @GID
END
GO

CREATE PROCEDURE usp_BillStockTypeSelect
    @GBillStockTypeCode uniqueidentifier
AS
    SELECT GBillStockTypeCode, BillStockTypeName FROM BillStockType WHERE GBillStockTypeCode = @GBillStockTypeCode
GO

CREATE PROCEDURE usp_BillStockTypeSelectAll
AS
    SELECT GBillStockTypeCode, BillStockTypeName FROM BillStockType ORDER BY BillStockTypeID
GO

CREATE PROCEDURE usp_BillStockTypeUpdate
    @BillStockTypeName nvarchar(200),
    @GBillStockTypeCode uniqueidentifier
AS
    UPDATE BillStockType SET BillStockTypeName = @BillStockTypeName WHERE GBillStockTypeCode = @GBillStockTypeCode
GO

CREATE PROCEDURE usp_BillStockTypeDelete
    @GBillStockTypeCode uniqueidentifier
AS
    DELETE FROM BillStockType WHERE GBillStockTypeCode = @GBillStockTypeCode
GO

-- Other costs of a bill (BillStockOtherCostDAL)
CREATE TABLE BillStockOtherCost (
    BillStockOtherCostID int IDENTITY(1,1) NOT NULL,
    GBillStockOtherCostId uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    Description nvarchar(500) NULL,
    Price decimal(18, 2) NOT NULL DEFAULT 0,
    BillStockOtherCostTypeCode tinyint NOT NULL DEFAULT 0,
    GCompanyID uniqueidentifier NULL,
    GBillStockOtherCostTypeCode uniqueidentifier NULL,
    GBillStockId uniqueidentifier NULL,
    GMoinId uniqueidentifier NULL,
    GTafzilId uniqueidentifier NULL,
    GTafzil5Id uniqueidentifier NULL,
    GTafzil6Id uniqueidentifier NULL
)
GO

CREATE PROCEDURE usp_BillStockOtherCostInsert
    @Description nvarchar(500),
    @Price decimal(18, 2),
    @BillStockOtherCostTypeCode tinyint,
    @GCompanyID uniqueidentifier,
    @GBillStockOtherCostTypeCode uniqueidentifier,
    @GBillStockId uniqueidentifier,
    @GMoinId uniqueidentifier,
    @GTafzilId uniqueidentifier,
    @GTafzil5Id uniqueidentifier,
    @GTafzil6Id uniqueidentifier
AS
BEGIN
    DECLARE @GID uniqueidentifier = NEWID()
    INSERT INTO BillStockOtherCost (GBillStockOtherCostId, Description, Price, BillStockOtherCostTypeCode, GCompanyID,
        GBillStockOtherCostTypeCode, GBillStockId, GMoinId, GTafzilId, GTafzil5Id, GTafzil6Id)
    VALUES (@GID, @Description, @Price, @BillStockOtherCostTypeCode, @GCompanyID,
        @GBillStockOtherCostTypeCode, @GBillStockId, @GMoinId, @GTafzilId, @GTafzil5Id, @GTafzil6Id)
    SELECT @GID
END
GO

CREATE PROCEDURE usp_BillStockOtherCostSelect
    @GBillStockOtherCostId uniqueidentifier
AS
    SELECT * FROM BillStockOtherCost WHERE GBillStockOtherCostId = @GBillStockOtherCostId
GO

CREATE PROCEDURE usp_BillStockOtherCostSelectAll
AS
    SELECT * FROM BillStockOtherCost ORDER BY BillStockOtherCostID
GO

CREATE PROCEDURE usp_BillStockOtherCostUpdate
    @Description nvarchar(500),
    @Price decimal(18, 2),
    @BillStockOtherCostTypeCode tinyint,
    @GBillStockOtherCostId uniqueidentifier,
    @GCompanyID uniqueidentifier,
    @GBillStockOtherCostTypeCode uniqueidentifier,
    @GBillStockId uniqueidentifier,
    @GMoinId uniqueidentifier,
    @GTafzilId uniqueidentifier,
    @GTafzil5Id uniqueidentifier,
    @GTafzil6Id uniqueidentifier
AS
    UPDATE BillStockOtherCost SET Description = @Description, Price = @Price, BillStockOtherCostTypeCode = @BillStockOtherCostTypeCode,
        GCompanyID = @GCompanyID, GBillStockOtherCostTypeCode = @GBillStockOtherCostTypeCode, GBillStockId = @GBillStockId,
        GMoinId = @GMoinId, GTafzilId = @GTafzilId, GTafzil5Id = @GTafzil5Id, GTafzil6Id = @GTafzil6Id
    WHERE GBillStockOtherCostId = @GBillStockOtherCostId
GO

CREATE PROCEDURE usp_BillStockOtherCostDelete
    @GBillStockOtherCostId uniqueidentifier
AS
    DELETE FROM BillStockOtherCost WHERE GBillStockOtherCostId = @GBillStockOtherCostId
GO
