-- Item attributes: attribute types, attributes, attribute values, list values of an attribute,
-- members of attribute categories, attributes and attribute values of an item group,
-- attribute values of an item, and the view of the attributes in use by items.
-- (The attribute categories themselves, AttributeDaste, are in AttributeDaste.sql.)

-- Attribute types (AttributeTypeDAL)
CREATE TABLE AttributeType (
    AttributeTypeID int IDENTITY(1,1) NOT NULL,
    GAttributeTypeCode uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    AttributeTypeName nvarchar(200) NULL,
    GCompanyID uniqueidentifier NULL
)
GO

CREATE PROCEDURE usp_AttributeTypeInsert
    @AttributeTypeName nvarchar(200),
    @GCompanyID uniqueidentifier
AS
BEGIN
    DECLARE @GID uniqueidentifier = NEWID()
    INSERT INTO AttributeType (GAttributeTypeCode, AttributeTypeName, GCompanyID)
    VALUES (@GID, @AttributeTypeName, @GCompanyID)
    SELECT @GID
END
GO

CREATE PROCEDURE usp_AttributeTypeSelect
    @GAttributeTypeCode uniqueidentifier
AS
    SELECT GAttributeTypeCode, AttributeTypeName, GCompanyID FROM AttributeType WHERE GAttributeTypeCode = @GAttributeTypeCode
GO

CREATE PROCEDURE usp_AttributeTypeSelectAll
AS
    SELECT GAttributeTypeCode, AttributeTypeName, GCompanyID FROM AttributeType ORDER BY AttributeTypeID
GO

CREATE PROCEDURE usp_AttributeTypeUpdate
    @AttributeTypeName nvarchar(200),
    @GAttributeTypeCode uniqueidentifier,
    @GCompanyID uniqueidentifier
AS
    UPDATE AttributeType SET AttributeTypeName = @AttributeTypeName, GCompanyID = @GCompanyID
    WHERE GAttributeTypeCode = @GAttributeTypeCode
GO

CREATE PROCEDURE usp_AttributeTypeDelete
    @GAttributeTypeCode uniqueidentifier
AS
    DELETE FROM AttributeType WHERE GAttributeTypeCode = @GAttributeTypeCode
GO

CREATE PROCEDURE usp_AttributeTypeInsertUpdate
    @GAttributeTypeID uniqueidentifier,
    @AttributeTypeName nvarchar(200),
    @GCompanyID uniqueidentifier
AS
BEGIN
    IF @GAttributeTypeID IS NULL
        SET @GAttributeTypeID = NEWID()
    IF EXISTS (SELECT 1 FROM AttributeType WHERE GAttributeTypeCode = @GAttributeTypeID)
        UPDATE AttributeType SET AttributeTypeName = @AttributeTypeName, GCompanyID = @GCompanyID
        WHERE GAttributeTypeCode = @GAttributeTypeID
    ELSE
        INSERT INTO AttributeType (GAttributeTypeCode, AttributeTypeName, GCompanyID)
        VALUES (@GAttributeTypeID, @AttributeTypeName, @GCompanyID)
    SELECT @GAttributeTypeID
END
GO

-- Attributes (AttributeDAL)
CREATE TABLE Attribute (
    AttributeID int IDENTITY(1,1) NOT NULL,
    GAttributeID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    AttributeName nvarchar(200) NULL,
    Description nvarchar(500) NULL,
    AttributeTypeCode tinyint NULL,
    IsLookUp bit NOT NULL DEFAULT 0,
    AttributeForName bit NOT NULL DEFAULT 0,
    Label bit NOT NULL DEFAULT 0,
    FaniLabel bit NOT NULL DEFAULT 0,
    GCompanyID uniqueidentifier NULL,
    GAttributeTypeCode uniqueidentifier NULL
)
GO

CREATE PROCEDURE usp_AttributeInsert
    @AttributeName nvarchar(200),
    @Description nvarchar(500) = NULL,
    @AttributeTypeCode tinyint,
    @IsLookUp bit,
    @AttributeForName bit,
    @Label bit,
    @FaniLabel bit,
    @GCompanyID uniqueidentifier,
    @GAttributeTypeCode uniqueidentifier
AS
BEGIN
    DECLARE @GID uniqueidentifier = NEWID()
    INSERT INTO Attribute (GAttributeID, AttributeName, Description, AttributeTypeCode, IsLookUp, AttributeForName,
        Label, FaniLabel, GCompanyID, GAttributeTypeCode)
    VALUES (@GID, @AttributeName, @Description, @AttributeTypeCode, @IsLookUp, @AttributeForName,
        @Label, @FaniLabel, @GCompanyID, @GAttributeTypeCode)
    SELECT @GID
END
GO

CREATE PROCEDURE usp_AttributeSelect
    @GAttributeID uniqueidentifier
AS
    SELECT * FROM Attribute WHERE GAttributeID = @GAttributeID
GO

CREATE PROCEDURE usp_AttributeSelectByGAttributeTypeCode
    @GAttributeTypeCode uniqueidentifier
AS
    SELECT * FROM Attribute WHERE GAttributeTypeCode = @GAttributeTypeCode ORDER BY AttributeID
GO

CREATE PROCEDURE usp_AttributeSelectByGAttributeTypeCodeTop
    @GAttributeTypeCode uniqueidentifier
AS
    SELECT TOP 1 GAttributeID FROM Attribute WHERE GAttributeTypeCode = @GAttributeTypeCode
GO

CREATE PROCEDURE usp_AttributeSelectAll
    @SelectLabel bit
AS
    SELECT * FROM Attribute WHERE Label = @SelectLabel ORDER BY AttributeID
GO

CREATE PROCEDURE usp_AttributeUpdate
    @GAttributeID uniqueidentifier,
    @AttributeName nvarchar(200),
    @Description nvarchar(500) = NULL,
    @AttributeTypeCode tinyint,
    @IsLookUp bit,
    @AttributeForName bit,
    @Label bit,
    @FaniLabel bit,
    @GCompanyID uniqueidentifier,
    @GAttributeTypeCode uniqueidentifier
AS
    UPDATE Attribute SET AttributeName = @AttributeName, Description = @Description, AttributeTypeCode = @AttributeTypeCode,
        IsLookUp = @IsLookUp, AttributeForName = @AttributeForName, Label = @Label, FaniLabel = @FaniLabel,
        GCompanyID = @GCompanyID, GAttributeTypeCode = @GAttributeTypeCode
    WHERE GAttributeID = @GAttributeID
GO

CREATE PROCEDURE usp_AttributeDelete
    @GAttributeID uniqueidentifier
AS
    DELETE FROM Attribute WHERE GAttributeID = @GAttributeID
GO

CREATE PROCEDURE usp_AttributeDeleteByGAttributeTypeCode
    @GAttributeTypeCode uniqueidentifier
AS
    DELETE FROM Attribute WHERE GAttributeTypeCode = @GAttributeTypeCode
GO

CREATE PROCEDURE usp_AttributeInsertUpdate
    @GAttributeId uniqueidentifier,
    @AttributeName nvarchar(200),
    @Description nvarchar(500) = NULL,
    @AttributeTypeCode tinyint,
    @IsLookUp bit,
    @AttributeForName bit,
    @GCompanyID uniqueidentifier,
    @GAttributeTypeCode uniqueidentifier,
    @Label bit,
    @FaniLabel bit
AS
BEGIN
    IF EXISTS (SELECT 1 FROM Attribute WHERE GAttributeID = @GAttributeId)
        UPDATE Attribute SET AttributeName = @AttributeName, Description = @Description, AttributeTypeCode = @AttributeTypeCode,
            IsLookUp = @IsLookUp, AttributeForName = @AttributeForName, Label = @Label, FaniLabel = @FaniLabel,
            GCompanyID = @GCompanyID, GAttributeTypeCode = @GAttributeTypeCode
        WHERE GAttributeID = @GAttributeId
    ELSE
        INSERT INTO Attribute (GAttributeID, AttributeName, Description, AttributeTypeCode, IsLookUp, AttributeForName,
            Label, FaniLabel, GCompanyID, GAttributeTypeCode)
        VALUES (@GAttributeId, @AttributeName, @Description, @AttributeTypeCode, @IsLookUp, @AttributeForName,
            @Label, @FaniLabel, @GCompanyID, @GAttributeTypeCode)
END
GO

-- Attribute values (AttributeDetailDAL)
CREATE TABLE AttributeDetail (
    AttributeDetailID int IDENTITY(1,1) NOT NULL,
    GAttributeDetailID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GCompanyID uniqueidentifier NULL,
    GAttributeID uniqueidentifier NULL,
    AttributeDetailCode nvarchar(50) NULL,
    AttributeDetailValue nvarchar(200) NULL,
    AttributeDetailDesc1 nvarchar(500) NULL,
    AttributeDetailDesc2 nvarchar(500) NULL,
    AttributeDetailDesc3 nvarchar(500) NULL,
    AttributeDetailDesc4 nvarchar(500) NULL
)
GO

CREATE PROCEDURE usp_AttributeDetailInsert
    @AttributeDetailCode nvarchar(50),
    @AttributeDetailValue nvarchar(200),
    @GCompanyID uniqueidentifier,
    @GAttributeID uniqueidentifier,
    @AttributeDetailDesc1 nvarchar(500) = NULL,
    @AttributeDetailDesc2 nvarchar(500) = NULL,
    @AttributeDetailDesc3 nvarchar(500) = NULL,
    @AttributeDetailDesc4 nvarchar(500) = NULL
AS
BEGIN
    DECLARE @GID uniqueidentifier = NEWID()
    INSERT INTO AttributeDetail (GAttributeDetailID, GCompanyID, GAttributeID, AttributeDetailCode, AttributeDetailValue,
        AttributeDetailDesc1, AttributeDetailDesc2, AttributeDetailDesc3, AttributeDetailDesc4)
    VALUES (@GID, @GCompanyID, @GAttributeID, @AttributeDetailCode, @AttributeDetailValue,
        @AttributeDetailDesc1, @AttributeDetailDesc2, @AttributeDetailDesc3, @AttributeDetailDesc4)
    SELECT @GID
END
GO

CREATE PROCEDURE usp_AttributeDetailSelectByGAttributeIDTop
    @GAttributeID uniqueidentifier
AS
    SELECT TOP 1 GAttributeDetailID FROM AttributeDetail WHERE GAttributeID = @GAttributeID
GO

CREATE PROCEDURE usp_AttributeDetailUpdate
    @AttributeDetailCode nvarchar(50),
    @AttributeDetailValue nvarchar(200),
    @AttributeDetailDesc1 nvarchar(500) = NULL,
    @AttributeDetailDesc2 nvarchar(500) = NULL,
    @AttributeDetailDesc3 nvarchar(500) = NULL,
    @AttributeDetailDesc4 nvarchar(500) = NULL,
    @GAttributeDetailID uniqueidentifier,
    @GCompanyID uniqueidentifier,
    @GAttributeID uniqueidentifier
AS
    UPDATE AttributeDetail SET AttributeDetailCode = @AttributeDetailCode, AttributeDetailValue = @AttributeDetailValue,
        AttributeDetailDesc1 = @AttributeDetailDesc1, AttributeDetailDesc2 = @AttributeDetailDesc2,
        AttributeDetailDesc3 = @AttributeDetailDesc3, AttributeDetailDesc4 = @AttributeDetailDesc4,
        GCompanyID = @GCompanyID, GAttributeID = @GAttributeID
    WHERE GAttributeDetailID = @GAttributeDetailID
GO

CREATE PROCEDURE usp_AttributeDetailDelete
    @GAttributeDetailID uniqueidentifier
AS
    DELETE FROM AttributeDetail WHERE GAttributeDetailID = @GAttributeDetailID
GO

CREATE PROCEDURE usp_AttributeDetailDeleteByGAttributeID
    @GAttributeID uniqueidentifier
AS
    DELETE FROM AttributeDetail WHERE GAttributeID = @GAttributeID
GO

CREATE PROCEDURE usp_AttributeDetailInsertUpdate
    @GAttributeID uniqueidentifier,
    @GAttributeDetailID uniqueidentifier,
    @AttributeDetailCode nvarchar(50),
    @AttributeDetailValue nvarchar(200),
    @GCompanyID uniqueidentifier,
    @AttributeDetailDesc1 nvarchar(500) = NULL,
    @AttributeDetailDesc2 nvarchar(500) = NULL,
    @AttributeDetailDesc3 nvarchar(500) = NULL,
    @AttributeDetailDesc4 nvarchar(500) = NULL
AS
BEGIN
    IF EXISTS (SELECT 1 FROM AttributeDetail WHERE GAttributeDetailID = @GAttributeDetailID)
        UPDATE AttributeDetail SET AttributeDetailCode = @AttributeDetailCode, AttributeDetailValue = @AttributeDetailValue,
            AttributeDetailDesc1 = @AttributeDetailDesc1, AttributeDetailDesc2 = @AttributeDetailDesc2,
            AttributeDetailDesc3 = @AttributeDetailDesc3, AttributeDetailDesc4 = @AttributeDetailDesc4,
            GCompanyID = @GCompanyID, GAttributeID = @GAttributeID
        WHERE GAttributeDetailID = @GAttributeDetailID
    ELSE
        INSERT INTO AttributeDetail (GAttributeDetailID, GCompanyID, GAttributeID, AttributeDetailCode, AttributeDetailValue,
            AttributeDetailDesc1, AttributeDetailDesc2, AttributeDetailDesc3, AttributeDetailDesc4)
        VALUES (@GAttributeDetailID, @GCompanyID, @GAttributeID, @AttributeDetailCode, @AttributeDetailValue,
            @AttributeDetailDesc1, @AttributeDetailDesc2, @AttributeDetailDesc3, @AttributeDetailDesc4)
END
GO

-- List values of an attribute (AttributeListValueDAL)
CREATE TABLE AttributeListValue (
    ListID int IDENTITY(1,1) NOT NULL,
    GListID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    ListValue nvarchar(200) NULL,
    ListTitle nvarchar(200) NULL,
    ListRowNumber int NOT NULL DEFAULT 0,
    GCompanyID uniqueidentifier NULL,
    GAttributeID uniqueidentifier NULL
)
GO

CREATE PROCEDURE usp_AttributeListValueInsert
    @ListValue nvarchar(200),
    @ListTitle nvarchar(200),
    @ListRowNumber int,
    @GCompanyID uniqueidentifier,
    @GAttributeID uniqueidentifier
AS
BEGIN
    DECLARE @GID uniqueidentifier = NEWID()
    INSERT INTO AttributeListValue (GListID, ListValue, ListTitle, ListRowNumber, GCompanyID, GAttributeID)
    VALUES (@GID, @ListValue, @ListTitle, @ListRowNumber, @GCompanyID, @GAttributeID)
    SELECT @GID
END
GO

CREATE PROCEDURE usp_AttributeListValueSelect
    @GListID uniqueidentifier
AS
    SELECT GListID, ListValue, ListTitle, ListRowNumber, GCompanyID, GAttributeID FROM AttributeListValue WHERE GListID = @GListID
GO

CREATE PROCEDURE usp_AttributeListValueSelectByGAttributeID
    @GAttributeID uniqueidentifier
AS
    SELECT GListID, ListValue, ListTitle, ListRowNumber, GCompanyID, GAttributeID FROM AttributeListValue
    WHERE GAttributeID = @GAttributeID ORDER BY ListRowNumber
GO

CREATE PROCEDURE usp_AttributeListValueSelectByGAttributeIDTop
    @GAttributeID uniqueidentifier
AS
    SELECT TOP 1 GListID FROM AttributeListValue WHERE GAttributeID = @GAttributeID
GO

CREATE PROCEDURE usp_AttributeListValueSelectAll
AS
    SELECT GListID, ListValue, ListTitle, ListRowNumber, GCompanyID, GAttributeID FROM AttributeListValue
    ORDER BY GAttributeID, ListRowNumber
GO

CREATE PROCEDURE usp_AttributeListValueUpdate
    @ListValue nvarchar(200),
    @ListTitle nvarchar(200),
    @ListRowNumber int,
    @GListID uniqueidentifier,
    @GCompanyID uniqueidentifier,
    @GAttributeID uniqueidentifier
AS
    UPDATE AttributeListValue SET ListValue = @ListValue, ListTitle = @ListTitle, ListRowNumber = @ListRowNumber,
        GCompanyID = @GCompanyID, GAttributeID = @GAttributeID
    WHERE GListID = @GListID
GO

CREATE PROCEDURE usp_AttributeListValueDelete
    @GListID uniqueidentifier
AS
    DELETE FROM AttributeListValue WHERE GListID = @GListID
GO

CREATE PROCEDURE usp_AttributeListValueDeleteByGAttributeID
    @GAttributeID uniqueidentifier
AS
    DELETE FROM AttributeListValue WHERE GAttributeID = @GAttributeID
GO

CREATE PROCEDURE usp_AttributeListValueInsertUpdate
    @GAttributeListValueID uniqueidentifier,
    @ListValue nvarchar(200),
    @ListTitle nvarchar(200),
    @ListRowNumber int,
    @GCompanyID uniqueidentifier,
    @GAttributeID uniqueidentifier
AS
BEGIN
    IF @GAttributeListValueID IS NULL
        SET @GAttributeListValueID = NEWID()
    IF EXISTS (SELECT 1 FROM AttributeListValue WHERE GListID = @GAttributeListValueID)
        UPDATE AttributeListValue SET ListValue = @ListValue, ListTitle = @ListTitle, ListRowNumber = @ListRowNumber,
            GCompanyID = @GCompanyID, GAttributeID = @GAttributeID
        WHERE GListID = @GAttributeListValueID
    ELSE
        INSERT INTO AttributeListValue (GListID, ListValue, ListTitle, ListRowNumber, GCompanyID, GAttributeID)
        VALUES (@GAttributeListValueID, @ListValue, @ListTitle, @ListRowNumber, @GCompanyID, @GAttributeID)
    SELECT @GAttributeListValueID
END
GO

-- Members of an attribute category: an attribute, or one value of it (AttributeDasteDetailDAL)
CREATE TABLE AttributeDasteDetail (
    AttributeDasteDetailID int IDENTITY(1,1) NOT NULL,
    GAttributeDasteDetailID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GAttributeDasteID uniqueidentifier NULL,
    GAttributeID uniqueidentifier NULL,
    GAttributeDetailID uniqueidentifier NULL
)
GO

CREATE PROCEDURE usp_AttributeDasteDetailInsert
    @GAttributeDasteID uniqueidentifier,
    @GAttributeID uniqueidentifier,
    @GAttributeDetailID uniqueidentifier
AS
BEGIN
    DECLARE @GID uniqueidentifier = NEWID()
    INSERT INTO AttributeDasteDetail (GAttributeDasteDetailID, GAttributeDasteID, GAttributeID, GAttributeDetailID)
    VALUES (@GID, @GAttributeDasteID, @GAttributeID, @GAttributeDetailID)
    SELECT @GID
END
GO

CREATE PROCEDURE usp_AttributeDasteDetailSelectByGAttributeDasteID
    @GAttributeDasteID uniqueidentifier
AS
    SELECT Add1.AttributeDasteDetailID, Add1.GAttributeDasteDetailID, Add1.GAttributeDasteID, Add1.GAttributeID,
        Add1.GAttributeDetailID, Atd.AttributeDetailCode, Atd.AttributeDetailValue, Att.AttributeName
    FROM AttributeDasteDetail AS Add1
        LEFT OUTER JOIN Attribute AS Att ON Add1.GAttributeID = Att.GAttributeID
        LEFT OUTER JOIN AttributeDetail AS Atd ON Add1.GAttributeDetailID = Atd.GAttributeDetailID
    WHERE Add1.GAttributeDasteID = @GAttributeDasteID
    ORDER BY Add1.AttributeDasteDetailID
GO

CREATE PROCEDURE usp_AttributeDasteDetailDeleteByGAttributeDasteID
    @GAttributeDasteID uniqueidentifier
AS
    DELETE FROM AttributeDasteDetail WHERE GAttributeDasteID = @GAttributeDasteID
GO

-- Attributes of an item group, with their priority (Attribute2KalaGroupDAL)
CREATE TABLE Attribute2KalaGroup (
    Attribute2KalaGroupID int IDENTITY(1,1) NOT NULL,
    GAttribute2KalaGroupID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    Value nvarchar(200) NULL,
    GCompanyID uniqueidentifier NULL,
    GAttributeID uniqueidentifier NULL,
    GGroupID uniqueidentifier NULL,
    GAttributeTypeCode uniqueidentifier NULL,
    Priority int NOT NULL DEFAULT 0
)
GO

CREATE PROCEDURE usp_Attribute2KalaGroupInsert
    @Value nvarchar(200) = NULL,
    @GCompanyID uniqueidentifier,
    @GAttributeID uniqueidentifier,
    @GGroupID uniqueidentifier,
    @GAttributeTypeCode uniqueidentifier,
    @Priority int
AS
BEGIN
    DECLARE @GID uniqueidentifier = NEWID()
    INSERT INTO Attribute2KalaGroup (GAttribute2KalaGroupID, Value, GCompanyID, GAttributeID, GGroupID, GAttributeTypeCode, Priority)
    VALUES (@GID, @Value, @GCompanyID, @GAttributeID, @GGroupID, @GAttributeTypeCode, @Priority)
    SELECT @GID
END
GO

CREATE PROCEDURE usp_Attribute2KalaGroupSelectByGAttributeIDTop
    @GAttributeID uniqueidentifier
AS
    SELECT TOP 1 GAttribute2KalaGroupID FROM Attribute2KalaGroup WHERE GAttributeID = @GAttributeID
GO

CREATE PROCEDURE usp_Attribute2KalaGroupSelectByGAttributeTypeCodeTop
    @GAttributeTypeCode uniqueidentifier
AS
    SELECT TOP 1 GAttribute2KalaGroupID FROM Attribute2KalaGroup WHERE GAttributeTypeCode = @GAttributeTypeCode
GO

CREATE PROCEDURE usp_Attribute2KalaGroupSelectByGGroupIDTop
    @GGroupID uniqueidentifier
AS
    SELECT TOP 1 GAttribute2KalaGroupID FROM Attribute2KalaGroup WHERE GGroupID = @GGroupID
GO

CREATE PROCEDURE usp_Attribute2KalaGroupUpdate
    @Value nvarchar(200) = NULL,
    @GAttribute2KalaGroupID uniqueidentifier,
    @GCompanyID uniqueidentifier,
    @GAttributeID uniqueidentifier,
    @GGroupID uniqueidentifier,
    @GAttributeTypeCode uniqueidentifier,
    @Priority int
AS
    UPDATE Attribute2KalaGroup SET Value = @Value, GCompanyID = @GCompanyID, GAttributeID = @GAttributeID, GGroupID = @GGroupID,
        GAttributeTypeCode = @GAttributeTypeCode, Priority = @Priority
    WHERE GAttribute2KalaGroupID = @GAttribute2KalaGroupID
GO

CREATE PROCEDURE usp_Attribute2KalaGroupDelete
    @GAttribute2KalaGroupID uniqueidentifier
AS
    DELETE FROM Attribute2KalaGroup WHERE GAttribute2KalaGroupID = @GAttribute2KalaGroupID
GO

CREATE PROCEDURE usp_Attribute2KalaGroupDeleteByGAttributeID
    @GAttributeID uniqueidentifier
AS
    DELETE FROM Attribute2KalaGroup WHERE GAttributeID = @GAttributeID
GO

CREATE PROCEDURE usp_Attribute2KalaGroupDeleteByGAttributeTypeCode
    @GAttributeTypeCode uniqueidentifier
AS
    DELETE FROM Attribute2KalaGroup WHERE GAttributeTypeCode = @GAttributeTypeCode
GO

CREATE PROCEDURE usp_Attribute2KalaGroupDeleteByGGroupID
    @GGroupID uniqueidentifier
AS
    DELETE FROM Attribute2KalaGroup WHERE GGroupID = @GGroupID
GO

-- Attribute values of an item group (AttributeDetail2KalaGroupDAL)
CREATE TABLE AttributeDetail2KalaGroup (
    AttributeDetail2KalaGroupID int IDENTITY(1,1) NOT NULL,
    GAttributeDetail2KalaGroupID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GCompanyID uniqueidentifier NULL,
    GGroupID uniqueidentifier NULL,
    GAttributeDetailID uniqueidentifier NULL,
    GAttributeID uniqueidentifier NULL
)
GO

CREATE PROCEDURE usp_AttributeDetail2KalaGroupInsert
    @GCompanyID uniqueidentifier,
    @GGroupID uniqueidentifier,
    @GAttributeDetailID uniqueidentifier,
    @GAttributeID uniqueidentifier
AS
BEGIN
    DECLARE @GID uniqueidentifier = NEWID()
    INSERT INTO AttributeDetail2KalaGroup (GAttributeDetail2KalaGroupID, GCompanyID, GGroupID, GAttributeDetailID, GAttributeID)
    VALUES (@GID, @GCompanyID, @GGroupID, @GAttributeDetailID, @GAttributeID)
    SELECT @GID
END
GO

CREATE PROCEDURE usp_AttributeDetail2KalaGroupSelect
    @GAttributeDetail2KalaGroupID uniqueidentifier
AS
    SELECT GAttributeDetail2KalaGroupID, GCompanyID, GGroupID, GAttributeDetailID, GAttributeID
    FROM AttributeDetail2KalaGroup WHERE GAttributeDetail2KalaGroupID = @GAttributeDetail2KalaGroupID
GO

CREATE PROCEDURE usp_AttributeDetail2KalaGroupSelectByGAttributeID
    @GAttributeID uniqueidentifier
AS
    SELECT GAttributeDetail2KalaGroupID, GCompanyID, GGroupID, GAttributeDetailID, GAttributeID
    FROM AttributeDetail2KalaGroup WHERE GAttributeID = @GAttributeID ORDER BY AttributeDetail2KalaGroupID
GO

CREATE PROCEDURE usp_AttributeDetail2KalaGroupSelectByGAttributeDetailID
    @GAttributeDetailID uniqueidentifier
AS
    SELECT GAttributeDetail2KalaGroupID, GCompanyID, GGroupID, GAttributeDetailID, GAttributeID
    FROM AttributeDetail2KalaGroup WHERE GAttributeDetailID = @GAttributeDetailID ORDER BY AttributeDetail2KalaGroupID
GO

CREATE PROCEDURE usp_AttributeDetail2KalaGroupSelectByGAttributeIDTop
    @GAttributeID uniqueidentifier
AS
    SELECT TOP 1 GAttributeDetail2KalaGroupID FROM AttributeDetail2KalaGroup WHERE GAttributeID = @GAttributeID
GO

CREATE PROCEDURE usp_AttributeDetail2KalaGroupSelectByGGroupIDTop
    @GGroupID uniqueidentifier
AS
    SELECT TOP 1 GAttributeDetail2KalaGroupID FROM AttributeDetail2KalaGroup WHERE GGroupID = @GGroupID
GO

CREATE PROCEDURE usp_AttributeDetail2KalaGroupSelectByGAttributeDetailIDTop
    @GAttributeDetailID uniqueidentifier
AS
    SELECT TOP 1 GAttributeDetail2KalaGroupID FROM AttributeDetail2KalaGroup WHERE GAttributeDetailID = @GAttributeDetailID
GO

CREATE PROCEDURE usp_AttributeDetail2KalaGroupSelectAll
AS
    SELECT GAttributeDetail2KalaGroupID, GCompanyID, GGroupID, GAttributeDetailID, GAttributeID
    FROM AttributeDetail2KalaGroup ORDER BY AttributeDetail2KalaGroupID
GO

CREATE PROCEDURE usp_AttributeDetail2KalaGroupUpdate
    @GAttributeDetail2KalaGroupID uniqueidentifier,
    @GCompanyID uniqueidentifier,
    @GGroupID uniqueidentifier,
    @GAttributeDetailID uniqueidentifier,
    @GAttributeID uniqueidentifier
AS
    UPDATE AttributeDetail2KalaGroup SET GCompanyID = @GCompanyID, GGroupID = @GGroupID,
        GAttributeDetailID = @GAttributeDetailID, GAttributeID = @GAttributeID
    WHERE GAttributeDetail2KalaGroupID = @GAttributeDetail2KalaGroupID
GO

CREATE PROCEDURE usp_AttributeDetail2KalaGroupDelete
    @GAttributeDetail2KalaGroupID uniqueidentifier
AS
    DELETE FROM AttributeDetail2KalaGroup WHERE GAttributeDetail2KalaGroupID = @GAttributeDetail2KalaGroupID
GO

CREATE PROCEDURE usp_AttributeDetail2KalaGroupDeleteByGAttributeID
    @GAttributeID uniqueidentifier
AS
    DELETE FROM AttributeDetail2KalaGroup WHERE GAttributeID = @GAttributeID
GO

CREATE PROCEDURE usp_AttributeDetail2KalaGroupDeleteByGGroupID
    @GGroupID uniqueidentifier
AS
    DELETE FROM AttributeDetail2KalaGroup WHERE GGroupID = @GGroupID
GO

CREATE PROCEDURE usp_AttributeDetail2KalaGroupDeleteByGAttributeDetailID
    @GAttributeDetailID uniqueidentifier
AS
    DELETE FROM AttributeDetail2KalaGroup WHERE GAttributeDetailID = @GAttributeDetailID
GO

CREATE PROCEDURE usp_AttributeDetail2KalaGroupInsertUpdate
    @GAttributeDetail2KalaGroupID uniqueidentifier,
    @GCompanyID uniqueidentifier,
    @GGroupID uniqueidentifier,
    @GAttributeDetailID uniqueidentifier,
    @GAttributeID uniqueidentifier
AS
BEGIN
    IF @GAttributeDetail2KalaGroupID IS NULL
        SET @GAttributeDetail2KalaGroupID = NEWID()
    IF EXISTS (SELECT 1 FROM AttributeDetail2KalaGroup WHERE GAttributeDetail2KalaGroupID = @GAttributeDetail2KalaGroupID)
        UPDATE AttributeDetail2KalaGroup SET GCompanyID = @GCompanyID, GGroupID = @GGroupID,
            GAttributeDetailID = @GAttributeDetailID, GAttributeID = @GAttributeID
        WHERE GAttributeDetail2KalaGroupID = @GAttributeDetail2KalaGroupID
    ELSE
        INSERT INTO AttributeDetail2KalaGroup (GAttributeDetail2KalaGroupID, GCompanyID, GGroupID, GAttributeDetailID, GAttributeID)
        VALUES (@GAttributeDetail2KalaGroupID, @GCompanyID, @GGroupID, @GAttributeDetailID, @GAttributeID)
    SELECT @GAttributeDetail2KalaGroupID
END
GO

-- Attribute values of an item group, older form (KalaGroup2AttributeDetailDAL)
CREATE TABLE KalaGroup2AttributeDetail (
    KalaGroup2AttributeDetailID int IDENTITY(1,1) NOT NULL,
    GKalaGroup2AttributeDetailID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GCompanyID uniqueidentifier NULL,
    GGroupID uniqueidentifier NULL,
    GAttributeDetailID uniqueidentifier NULL
)
GO

CREATE PROCEDURE usp_KalaGroup2AttributeDetailInsert
    @GCompanyID uniqueidentifier,
    @GGroupID uniqueidentifier,
    @GAttributeDetailID uniqueidentifier
AS
BEGIN
    DECLARE @GID uniqueidentifier = NEWID()
    INSERT INTO KalaGroup2AttributeDetail (GKalaGroup2AttributeDetailID, GCompanyID, GGroupID, GAttributeDetailID)
    VALUES (@GID, @GCompanyID, @GGroupID, @GAttributeDetailID)
    SELECT @GID
END
GO

CREATE PROCEDURE usp_KalaGroup2AttributeDetailSelect
    @GKalaGroup2AttributeDetailID uniqueidentifier
AS
    SELECT GKalaGroup2AttributeDetailID, GCompanyID, GGroupID, GAttributeDetailID
    FROM KalaGroup2AttributeDetail WHERE GKalaGroup2AttributeDetailID = @GKalaGroup2AttributeDetailID
GO

CREATE PROCEDURE usp_KalaGroup2AttributeDetailSelectByGAttributeDetailID
    @GAttributeDetailID uniqueidentifier
AS
    SELECT GKalaGroup2AttributeDetailID, GCompanyID, GGroupID, GAttributeDetailID
    FROM KalaGroup2AttributeDetail WHERE GAttributeDetailID = @GAttributeDetailID ORDER BY KalaGroup2AttributeDetailID
GO

CREATE PROCEDURE usp_KalaGroup2AttributeDetailSelectByGGroupID
    @GGroupID uniqueidentifier
AS
    SELECT GKalaGroup2AttributeDetailID, GCompanyID, GGroupID, GAttributeDetailID
    FROM KalaGroup2AttributeDetail WHERE GGroupID = @GGroupID ORDER BY KalaGroup2AttributeDetailID
GO

CREATE PROCEDURE usp_KalaGroup2AttributeDetailSelectByGAttributeDetailIDTop
    @GAttributeDetailID uniqueidentifier
AS
    SELECT TOP 1 GKalaGroup2AttributeDetailID FROM KalaGroup2AttributeDetail WHERE GAttributeDetailID = @GAttributeDetailID
GO

CREATE PROCEDURE usp_KalaGroup2AttributeDetailSelectByGGroupIDTop
    @GGroupID uniqueidentifier
AS
    SELECT TOP 1 GKalaGroup2AttributeDetailID FROM KalaGroup2AttributeDetail WHERE GGroupID = @GGroupID
GO

CREATE PROCEDURE usp_KalaGroup2AttributeDetailSelectAll
AS
    SELECT GKalaGroup2AttributeDetailID, GCompanyID, GGroupID, GAttributeDetailID
    FROM KalaGroup2AttributeDetail ORDER BY KalaGroup2AttributeDetailID
GO

CREATE PROCEDURE usp_KalaGroup2AttributeDetailUpdate
    @GKalaGroup2AttributeDetailID uniqueidentifier,
    @GCompanyID uniqueidentifier,
    @GGroupID uniqueidentifier,
    @GAttributeDetailID uniqueidentifier
AS
    UPDATE KalaGroup2AttributeDetail SET GCompanyID = @GCompanyID, GGroupID = @GGroupID, GAttributeDetailID = @GAttributeDetailID
    WHERE GKalaGroup2AttributeDetailID = @GKalaGroup2AttributeDetailID
GO

CREATE PROCEDURE usp_KalaGroup2AttributeDetailDelete
    @GKalaGroup2AttributeDetailID uniqueidentifier
AS
    DELETE FROM KalaGroup2AttributeDetail WHERE GKalaGroup2AttributeDetailID = @GKalaGroup2AttributeDetailID
GO

CREATE PROCEDURE usp_KalaGroup2AttributeDetailDeleteByGAttributeDetailID
    @GAttributeDetailID uniqueidentifier
AS
    DELETE FROM KalaGroup2AttributeDetail WHERE GAttributeDetailID = @GAttributeDetailID
GO

CREATE PROCEDURE usp_KalaGroup2AttributeDetailDeleteByGGroupID
    @GGroupID uniqueidentifier
AS
    DELETE FROM KalaGroup2AttributeDetail WHERE GGroupID = @GGroupID
GO

CREATE PROCEDURE usp_KalaGroup2AttributeDetailInsertUpdate
    @GKalaGroup2AttributeDetailID uniqueidentifier,
    @GCompanyID uniqueidentifier,
    @GGroupID uniqueidentifier,
    @GAttributeDetailID uniqueidentifier
AS
BEGIN
    IF @GKalaGroup2AttributeDetailID IS NULL
        SET @GKalaGroup2AttributeDetailID = NEWID()
    IF EXISTS (SELECT 1 FROM KalaGroup2AttributeDetail WHERE GKalaGroup2AttributeDetailID = @GKalaGroup2AttributeDetailID)
        UPDATE KalaGroup2AttributeDetail SET GCompanyID = @GCompanyID, GGroupID = @GGroupID, GAttributeDetailID = @GAttributeDetailID
        WHERE GKalaGroup2AttributeDetailID = @GKalaGroup2AttributeDetailID
    ELSE
        INSERT INTO KalaGroup2AttributeDetail (GKalaGroup2AttributeDetailID, GCompanyID, GGroupID, GAttributeDetailID)
        VALUES (@GKalaGroup2AttributeDetailID, @GCompanyID, @GGroupID, @GAttributeDetailID)
    SELECT @GKalaGroup2AttributeDetailID
END
GO

-- Attribute values of an item (Attribute2TblKalaDAL). AttributeName, AttributeDetailCode and
-- AttributeDetailValue are copies of the attribute's name and the value's code and text, taken by the
-- procedures below when a row is stored, because SelectAll reads them from this table alone.
CREATE TABLE Attribute2TblKala (
    Attribute2TblKalaID int IDENTITY(1,1) NOT NULL,
    GAttribute2TblKalaID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    AttributeID int NULL,
    GCompanyID uniqueidentifier NULL,
    GKalaID uniqueidentifier NULL,
    GKalaGroupID uniqueidentifier NULL,
    GAttributeID uniqueidentifier NULL,
    GAttributeDetailID uniqueidentifier NULL,
    AttributeName nvarchar(200) NULL,
    AttributeDetailCode nvarchar(50) NULL,
    AttributeDetailValue nvarchar(200) NULL
)
GO

CREATE PROCEDURE usp_Attribute2TblKalaInsert
    @AttributeID int,
    @GCompanyID uniqueidentifier,
    @GKalaID uniqueidentifier,
    @GKalaGroupID uniqueidentifier,
    @GAttributeID uniqueidentifier,
    @GAttributeDetailID uniqueidentifier
AS
BEGIN
    DECLARE @GID uniqueidentifier = NEWID()
    INSERT INTO Attribute2TblKala (GAttribute2TblKalaID, AttributeID, GCompanyID, GKalaID, GKalaGroupID, GAttributeID,
        GAttributeDetailID, AttributeName, AttributeDetailCode, AttributeDetailValue)
    VALUES (@GID, @AttributeID, @GCompanyID, @GKalaID, @GKalaGroupID, @GAttributeID, @GAttributeDetailID,
        (SELECT AttributeName FROM Attribute WHERE GAttributeID = @GAttributeID),
        (SELECT AttributeDetailCode FROM AttributeDetail WHERE GAttributeDetailID = @GAttributeDetailID),
        (SELECT AttributeDetailValue FROM AttributeDetail WHERE GAttributeDetailID = @GAttributeDetailID))
    SELECT @GID
END
GO

CREATE PROCEDURE usp_Attribute2TblKalaSelectByGAttributeDetailIDTop
    @GAttributeDetailID uniqueidentifier
AS
    SELECT TOP 1 GAttribute2TblKalaID FROM Attribute2TblKala WHERE GAttributeDetailID = @GAttributeDetailID
GO

CREATE PROCEDURE usp_Attribute2TblKalaSelectByGAttributeIDTop
    @GAttributeID uniqueidentifier
AS
    SELECT TOP 1 GAttribute2TblKalaID FROM Attribute2TblKala WHERE GAttributeID = @GAttributeID
GO

CREATE PROCEDURE usp_Attribute2TblKalaSelectByGKalaGroupIDTop
    @GKalaGroupID uniqueidentifier
AS
    SELECT TOP 1 GAttribute2TblKalaID FROM Attribute2TblKala WHERE GKalaGroupID = @GKalaGroupID
GO

CREATE PROCEDURE usp_Attribute2TblKalaSelectByGKalaIDTop
    @GKalaID uniqueidentifier
AS
    SELECT TOP 1 GAttribute2TblKalaID FROM Attribute2TblKala WHERE GKalaID = @GKalaID
GO

CREATE PROCEDURE usp_Attribute2TblKalaUpdate
    @GAttribute2TblKalaID uniqueidentifier,
    @GCompanyID uniqueidentifier,
    @GKalaID uniqueidentifier,
    @GKalaGroupID uniqueidentifier,
    @GAttributeID uniqueidentifier,
    @GAttributeDetailID uniqueidentifier
AS
    UPDATE Attribute2TblKala SET GCompanyID = @GCompanyID, GKalaID = @GKalaID, GKalaGroupID = @GKalaGroupID,
        GAttributeID = @GAttributeID, GAttributeDetailID = @GAttributeDetailID,
        AttributeName = (SELECT AttributeName FROM Attribute WHERE GAttributeID = @GAttributeID),
        AttributeDetailCode = (SELECT AttributeDetailCode FROM AttributeDetail WHERE GAttributeDetailID = @GAttributeDetailID),
        AttributeDetailValue = (SELECT AttributeDetailValue FROM AttributeDetail WHERE GAttributeDetailID = @GAttributeDetailID)
    WHERE GAttribute2TblKalaID = @GAttribute2TblKalaID
GO

CREATE PROCEDURE usp_Attribute2TblKalaDelete
    @GAttribute2TblKalaID uniqueidentifier
AS
    DELETE FROM Attribute2TblKala WHERE GAttribute2TblKalaID = @GAttribute2TblKalaID
GO

CREATE PROCEDURE usp_Attribute2TblKalaDeleteByGAttributeDetailID
    @GAttributeDetailID uniqueidentifier
AS
    DELETE FROM Attribute2TblKala WHERE GAttributeDetailID = @GAttributeDetailID
GO

CREATE PROCEDURE usp_Attribute2TblKalaDeleteByGAttributeID
    @GAttributeID uniqueidentifier
AS
    DELETE FROM Attribute2TblKala WHERE GAttributeID = @GAttributeID
GO

CREATE PROCEDURE usp_Attribute2TblKalaDeleteByGKalaGroupID
    @GKalaGroupID uniqueidentifier
AS
    DELETE FROM Attribute2TblKala WHERE GKalaGroupID = @GKalaGroupID
GO

CREATE PROCEDURE usp_Attribute2TblKalaDeleteByGKalaID
    @GKalaID uniqueidentifier
AS
    DELETE FROM Attribute2TblKala WHERE GKalaID = @GKalaID
GO

CREATE PROCEDURE usp_Attribute2TblKalaInsertUpdate
    @GAttribute2TblKalaID uniqueidentifier,
    @AttributeID int,
    @GCompanyID uniqueidentifier,
    @GKalaID uniqueidentifier,
    @GKalaGroupID uniqueidentifier,
    @GAttributeID uniqueidentifier,
    @GAttributeDetailID uniqueidentifier
AS
BEGIN
    IF EXISTS (SELECT 1 FROM Attribute2TblKala WHERE GAttribute2TblKalaID = @GAttribute2TblKalaID)
        UPDATE Attribute2TblKala SET AttributeID = @AttributeID, GCompanyID = @GCompanyID, GKalaID = @GKalaID,
            GKalaGroupID = @GKalaGroupID, GAttributeID = @GAttributeID, GAttributeDetailID = @GAttributeDetailID,
            AttributeName = (SELECT AttributeName FROM Attribute WHERE GAttributeID = @GAttributeID),
            AttributeDetailCode = (SELECT AttributeDetailCode FROM AttributeDetail WHERE GAttributeDetailID = @GAttributeDetailID),
            AttributeDetailValue = (SELECT AttributeDetailValue FROM AttributeDetail WHERE GAttributeDetailID = @GAttributeDetailID)
        WHERE GAttribute2TblKalaID = @GAttribute2TblKalaID
    ELSE
        INSERT INTO Attribute2TblKala (GAttribute2TblKalaID, AttributeID, GCompanyID, GKalaID, GKalaGroupID, GAttributeID,
            GAttributeDetailID, AttributeName, AttributeDetailCode, AttributeDetailValue)
        VALUES (@GAttribute2TblKalaID, @AttributeID, @GCompanyID, @GKalaID, @GKalaGroupID, @GAttributeID, @GAttributeDetailID,
            (SELECT AttributeName FROM Attribute WHERE GAttributeID = @GAttributeID),
            (SELECT AttributeDetailCode FROM AttributeDetail WHERE GAttributeDetailID = @GAttributeDetailID),
            (SELECT AttributeDetailValue FROM AttributeDetail WHERE GAttributeDetailID = @GAttributeDetailID))
END
GO

-- The attributes that items use, with their values (AttributeDAL.SelectAllUsedAttrib)
CREATE VIEW View_AttributeKala
AS
    SELECT A2k.GKalaID, A2k.GAttributeID, Att.AttributeName, A2k.GAttributeDetailID, Atd.AttributeDetailCode, Atd.AttributeDetailValue
    FROM Attribute2TblKala AS A2k
        INNER JOIN Attribute AS Att ON A2k.GAttributeID = Att.GAttributeID
        LEFT OUTER JOIN AttributeDetail AS Atd ON A2k.GAttributeDetailID = Atd.GAttributeDetailID
GO

-- Attributes an item must or may have (KalaToAttributeDAL)
CREATE TABLE KalaToAttribute (
    KalaToAttributeID int IDENTITY(1,1) NOT NULL,
    GKalaToAttributeID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    IsMandatory tinyint NOT NULL DEFAULT 0,
    GCompanyID uniqueidentifier NULL,
    GKalaID uniqueidentifier NULL,
    GAttributeID uniqueidentifier NULL
)
GO

CREATE PROCEDURE usp_KalaToAttributeInsert
    @IsMandatory tinyint,
    @GCompanyID uniqueidentifier,
    @GKalaID uniqueidentifier,
    @GAttributeID uniqueidentifier
AS
BEGIN
    DECLARE @GID uniqueidentifier = NEWID()
    INSERT INTO KalaToAttribute (GKalaToAttributeID, IsMandatory, GCompanyID, GKalaID, GAttributeID)
    VALUES (@GID, @IsMandatory, @GCompanyID, @GKalaID, @GAttributeID)
    SELECT @GID
END
GO

CREATE PROCEDURE usp_KalaToAttributeSelect
    @GKalaToAttributeID uniqueidentifier
AS
    SELECT GKalaToAttributeID, IsMandatory, GCompanyID, GKalaID, GAttributeID FROM KalaToAttribute
    WHERE GKalaToAttributeID = @GKalaToAttributeID
GO

CREATE PROCEDURE usp_KalaToAttributeSelectByGKalaID
    @GKalaID uniqueidentifier
AS
    SELECT GKalaToAttributeID, IsMandatory, GCompanyID, GKalaID, GAttributeID FROM KalaToAttribute
    WHERE GKalaID = @GKalaID ORDER BY KalaToAttributeID
GO

CREATE PROCEDURE usp_KalaToAttributeSelectByGKalaIDTop
    @GKalaID uniqueidentifier
AS
    SELECT TOP 1 GKalaToAttributeID FROM KalaToAttribute WHERE GKalaID = @GKalaID
GO

CREATE PROCEDURE usp_KalaToAttributeSelectAll
AS
    SELECT GKalaToAttributeID, IsMandatory, GCompanyID, GKalaID, GAttributeID FROM KalaToAttribute ORDER BY KalaToAttributeID
GO

CREATE PROCEDURE usp_KalaToAttributeUpdate
    @IsMandatory tinyint,
    @GKalaToAttributeID uniqueidentifier,
    @GCompanyID uniqueidentifier,
    @GKalaID uniqueidentifier,
    @GAttributeID uniqueidentifier
AS
    UPDATE KalaToAttribute SET IsMandatory = @IsMandatory, GCompanyID = @GCompanyID, GKalaID = @GKalaID, GAttributeID = @GAttributeID
    WHERE GKalaToAttributeID = @GKalaToAttributeID
GO

CREATE PROCEDURE usp_KalaToAttributeDelete
    @GKalaToAttributeID uniqueidentifier
AS
    DELETE FROM KalaToAttribute WHERE GKalaToAttributeID = @GKalaToAttributeID
GO

CREATE PROCEDURE usp_KalaToAttributeDeleteByGKalaID
    @GKalaID uniqueidentifier
AS
    DELETE FROM KalaToAttribute WHERE GKalaID = @GKalaID
GO

CREATE PROCEDURE usp_KalaToAttributeInsertUpdate
    @GKalaToAttributeID uniqueidentifier,
    @IsMandatory tinyint,
    @GCompanyID uniqueidentifier,
    @GKalaID uniqueidentifier,
    @GAttributeID uniqueidentifier
AS
BEGIN
    IF @GKalaToAttributeID IS NULL
        SET @GKalaToAttributeID = NEWID()
    IF EXISTS (SELECT 1 FROM KalaToAttribute WHERE GKalaToAttributeID = @GKalaToAttributeID)
        UPDATE KalaToAttribute SET IsMandatory = @IsMandatory, GCompanyID = @GCompanyID, GKalaID = @GKalaID, GAttributeID = @GAttributeID
        WHERE GKalaToAttributeID = @GKalaToAttributeID
    ELSE
        INSERT INTO KalaToAttribute (GKalaToAttributeID, IsMandatory, GCompanyID, GKalaID, GAttributeID)
        VALUES (@GKalaToAttributeID, @IsMandatory, @GCompanyID, @GKalaID, @GAttributeID)
    SELECT @GKalaToAttributeID
END
GO
