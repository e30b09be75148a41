-- Tables of neighbouring areas that the inventory SQL reads: only the columns it uses.

CREATE TABLE tblKala (
    KalaID int IDENTITY(1,1) NOT NULL,
    GKalaID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    KalaNo nvarchar(50) NULL,
    KalaName nvarchar(200) NULL,
    Vahed1 nvarchar(50) NULL,
    FaniNo nvarchar(50) NULL,
    IranCode nvarchar(50) NULL,
    SerialForce bit NOT NULL DEFAULT 0
)
GO

CREATE TABLE tblInv (
    GInvID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    InvCode nvarchar(50) NULL,
    InvName nvarchar(200) NULL
)
GO

CREATE TABLE TUA_User (
    GuCode uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    uName nvarchar(100) NULL
)
GO

CREATE TABLE KalaGroup (
    GGroupID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY
)
GO

CREATE TABLE SyncLastUpdate (
    GOperId uniqueidentifier NOT NULL,
    LastUpdatedDate nvarchar(30) NULL
)
GO

CREATE TABLE tblCustomer (
    GCustomerID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    CustNo nvarchar(50) NULL,
    CustTitle nvarchar(50) NULL,
    CustName nvarchar(200) NULL,
    Mobile nvarchar(50) NULL
)
GO

CREATE TABLE ShipmentType (
    ShipmentTypeId int NOT NULL PRIMARY KEY,
    ShipmentTitle nvarchar(100) NULL
)
GO

CREATE TABLE tblCoding (
    GAccID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    AccCode nvarchar(50) NULL,
    AccName nvarchar(200) NULL,
    AccKind int NULL
)
GO

CREATE TABLE tblSubDetailGroup (
    GSubDetailID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    SubDetailCode nvarchar(50) NULL,
    SubDetailName nvarchar(200) NULL
)
GO

CREATE TABLE tblSanad (
    GSanadID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    SanadNo int NULL,
    OperKind int NULL
)
GO

CREATE TABLE tblSanadrad (
    GSanadradID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GSanadID uniqueidentifier NOT NULL,
    GAccID uniqueidentifier NULL,
    Debit decimal(18, 2) NOT NULL DEFAULT 0,
    Credit decimal(18, 2) NOT NULL DEFAULT 0,
    CurrencyPrice decimal(18, 4) NULL,
    CurrencyRate decimal(18, 4) NULL,
    GCurrencyTypeID uniqueidentifier NULL,
    Description nvarchar(500) NULL,
    GSubDetailID uniqueidentifier NULL,
    GSubDetailID5 uniqueidentifier NULL,
    GSubDetailID6 uniqueidentifier NULL
)
GO
