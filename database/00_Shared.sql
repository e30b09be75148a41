-- Tables of neighbouring areas that the inventory SQL reads: only the columns it uses.

CREATE TABLE tblKala (
    KalaID int IDENTITY(1,1) NOT NULL,
    GKalaID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    KalaNo nvarchar(50) NULL,
    KalaName nvarchar(200) NULL,
    Vahed1 nvarchar(50) NULL,
    FaniNo nvarchar(50) NULL,
    IranCode nvarchar(50) NULL,
    SerialForce bit NOT NULL DEFAULT 0,
    GroupID int NULL,
    GGroupID uniqueidentifier NULL,
    PeygiriNo nvarchar(50) NULL,
    barCode nvarchar(50) NULL,
    KalaStatus nvarchar(50) NULL,
    Length nvarchar(50) NULL,
    Width nvarchar(50) NULL,
    High nvarchar(50) NULL,
    Weight nvarchar(50) NULL,
    HEIGHT int NULL,
    SCALE int NULL,
    KalaDesc nvarchar(500) NULL,
    KalaDesc2 nvarchar(500) NULL,
    KalaDesc3 nvarchar(500) NULL,
    KalaDesc4 nvarchar(500) NULL,
    InvKalaTypeID int NOT NULL DEFAULT 1,
    KalaLabel nvarchar(200) NULL,
    YektaIdentity nvarchar(50) NULL,
    YektaVahed nvarchar(50) NULL,
    YektaName nvarchar(200) NULL,
    YektaDedicate nvarchar(50) NULL,
    YektaDedicateName nvarchar(200) NULL,
    KalaBatch decimal(18, 4) NULL,
    HaveWarranty bit NULL,
    HaveDaghi bit NULL,
    WarrantyMonth int NULL,
    SerialPazir bit NULL,
    SaleInternet bit NULL
)
GO

-- Barcodes of an item (KalaBarcodeDAL; KalaDAL looks items up by them)
CREATE TABLE KalaBarcode (
    KalaBarcodeId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    GKalaId uniqueidentifier NOT NULL,
    Barcode nvarchar(100) NULL,
    CreateType tinyint NULL
)
GO

-- Secondary units of an item (SecondaryUnitsDAL; the stock documents name them)
CREATE TABLE tblSecondaryUnits (
    SecUnitID int IDENTITY(1,1) NOT NULL,
    GSecUnitID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GKalaID uniqueidentifier NULL,
    SecUnitName nvarchar(100) NULL,
    SecUnitAmt decimal(18, 4) NOT NULL DEFAULT 0,
    MainUnitAmt decimal(18, 4) NOT NULL DEFAULT 0,
    GCompanyID uniqueidentifier NULL
)
GO

-- Attribute values of each item, one column per attribute (filled by usp_AttributeKala_Fill_tblKalaAttributes)
CREATE TABLE tblKalaAttributes (
    GKalaID uniqueidentifier NOT NULL PRIMARY KEY
)
GO

CREATE TABLE tblInv (
    GInvID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    InvCode nvarchar(50) NULL,
    InvName nvarchar(200) NULL,
    GAccID uniqueidentifier NULL,
    GTafzilID uniqueidentifier NULL,
    GTafzilID5 uniqueidentifier NULL,
    GTafzilID6 uniqueidentifier NULL
)
GO

-- Items and services (minimum until the items' script defines it)
CREATE VIEW View_KalaService AS
SELECT GKalaID, KalaNo, KalaName, Vahed1 FROM tblKala
GO

CREATE VIEW View_Inv AS
SELECT GInvID, InvCode, InvName FROM tblInv
GO

CREATE TABLE TUA_User (
    GuCode uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    uName nvarchar(100) NULL
)
GO

CREATE TABLE KalaGroup (
    GGroupID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GroupCode nvarchar(50) NULL,
    GroupName nvarchar(200) NULL
)
GO

-- Item groups a user may see
CREATE TABLE KalaGroupUser (
    GuCode uniqueidentifier NOT NULL,
    GKalaGroupId uniqueidentifier NOT NULL
)
GO

-- Items with their group and the groups above it (a group's code starts with the codes of the groups above it),
-- code1/name1 the top level
CREATE VIEW View_KalaServiceWithGroup
AS
SELECT tblKala.*, KalaGroup.GroupCode, KalaGroup.GroupName,
    Lv.code1, Lv.name1, Lv.code2, Lv.name2, Lv.code3, Lv.name3, Lv.code4, Lv.name4, Lv.code5, Lv.name5, Lv.code6, Lv.name6
FROM dbo.tblKala LEFT OUTER JOIN dbo.KalaGroup ON tblKala.GGroupID = KalaGroup.GGroupID LEFT OUTER JOIN (
    SELECT GGroupID,
        MAX(CASE WHEN Lvl = 1 THEN GroupCode END) AS code1, MAX(CASE WHEN Lvl = 1 THEN GroupName END) AS name1,
        MAX(CASE WHEN Lvl = 2 THEN GroupCode END) AS code2, MAX(CASE WHEN Lvl = 2 THEN GroupName END) AS name2,
        MAX(CASE WHEN Lvl = 3 THEN GroupCode END) AS code3, MAX(CASE WHEN Lvl = 3 THEN GroupName END) AS name3,
        MAX(CASE WHEN Lvl = 4 THEN GroupCode END) AS code4, MAX(CASE WHEN Lvl = 4 THEN GroupName END) AS name4,
        MAX(CASE WHEN Lvl = 5 THEN GroupCode END) AS code5, MAX(CASE WHEN Lvl = 5 THEN GroupName END) AS name5,
        MAX(CASE WHEN Lvl = 6 THEN GroupCode END) AS code6, MAX(CASE WHEN Lvl = 6 THEN GroupName END) AS name6
    FROM (SELECT G.GGroupID, Up.GroupCode, Up.GroupName, ROW_NUMBER() OVER (PARTITION BY G.GGroupID ORDER BY LEN(Up.GroupCode)) AS Lvl
          FROM dbo.KalaGroup AS G INNER JOIN dbo.KalaGroup AS Up ON G.GroupCode LIKE Up.GroupCode + '%') AS Anc
    GROUP BY GGroupID) AS Lv ON tblKala.GGroupID = Lv.GGroupID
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
    SubDetailName nvarchar(200) NULL,
    GDetailID uniqueidentifier NULL
)
GO

-- The accounts each form of the accounting system may use
CREATE TABLE FormsToTblCoding (
    FormsID int NOT NULL,
    GAccID uniqueidentifier NOT NULL
)
GO

CREATE TABLE tblSanad (
    GSanadID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    SanadNo int NULL,
    OperKind int NULL,
    SanadDate nvarchar(10) NULL,
    SanadDesc nvarchar(500) NULL,
    GOperID uniqueidentifier NULL,
    FinancialYear int NULL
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

CREATE TABLE tblDetailGroup (
    GDetailID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    DetailName nvarchar(200) NULL
)
GO

CREATE TABLE InvUser (
    GInvUserID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GInvID uniqueidentifier NOT NULL,
    GuCode uniqueidentifier NOT NULL
)
GO

-- The warehouses a user may use
CREATE FUNCTION dbo.fun_Inv (@GuCode uniqueidentifier)
RETURNS TABLE
AS
RETURN (SELECT tblInv.GInvID, tblInv.InvCode, tblInv.InvName FROM tblInv INNER JOIN InvUser ON InvUser.GInvID = tblInv.GInvID WHERE InvUser.GuCode = @GuCode)
GO

-- the attachments database (DORSANEX_Attachment..AttachedFiles)
CREATE TABLE AttachedFiles (
    GAttachedFileID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GOperID uniqueidentifier NULL
)
GO

CREATE TABLE SaleReturnFactorMaster (
    GSaleReturnFactorMasterID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GRecieptStockID uniqueidentifier NULL
)
GO

CREATE TABLE CurrencyType (
    GCurrencyTypeID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    CurrencyTypeName nvarchar(100) NULL,
    CurrencyTypeEName nvarchar(100) NULL
)
GO

CREATE TABLE Branches (
    GBranchId uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    BranchCode nvarchar(50) NULL,
    BranchName nvarchar(200) NULL,
    GSubDetailID uniqueidentifier NULL
)
GO

CREATE TABLE tblOrderStock (
    GOrderStockID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    OrderStockNo nvarchar(50) NULL,
    OrderStockDate nvarchar(10) NULL,
    FinancialYear int NULL,
    OrderKindCode tinyint NOT NULL DEFAULT 0,
    FinalStatusCode tinyint NULL,
    GTafzilID uniqueidentifier NULL,
    GTafzilID5 uniqueidentifier NULL,
    GTafzilID6 uniqueidentifier NULL
)
GO

CREATE TABLE tblOrderStockItems (
    GOrderStockItemsID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GOrderStockID uniqueidentifier NOT NULL,
    GKalaID uniqueidentifier NOT NULL,
    GInvID uniqueidentifier NULL,
    Quantityv1 decimal(18, 4) NOT NULL DEFAULT 0,
    UnitPrice decimal(18, 4) NOT NULL DEFAULT 0,
    DiscountPrice decimal(18, 4) NOT NULL DEFAULT 0,
    VATPrice decimal(18, 4) NOT NULL DEFAULT 0,
    GKalaSecUnitID uniqueidentifier NULL,
    SecUnitQuantity decimal(18, 4) NOT NULL DEFAULT 0,
    RadyabiNo nvarchar(50) NULL,
    SefareshNo nvarchar(50) NULL,
    KalaDescript nvarchar(500) NULL,
    Descript nvarchar(500) NULL,
    FromSerial nvarchar(50) NULL,
    ToSerial nvarchar(50) NULL
)
GO

CREATE TABLE StockOrderKind (
    OrderKindCode tinyint NOT NULL PRIMARY KEY,
    OrderKindName nvarchar(100) NULL
)
GO

-- supplementary fields of a document (C0001..C0026)
CREATE TABLE TakmilDetail (
    GTakmilDetailID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GOperID uniqueidentifier NULL,
    OPERKINDCODE int NULL,
    C0001 nvarchar(200) NULL,
    C0002 nvarchar(200) NULL,
    C0003 nvarchar(200) NULL,
    C0004 nvarchar(200) NULL,
    C0005 nvarchar(200) NULL,
    C0006 nvarchar(200) NULL,
    C0007 nvarchar(200) NULL,
    C0008 nvarchar(200) NULL,
    C0009 nvarchar(200) NULL,
    C0010 nvarchar(200) NULL,
    C0011 nvarchar(200) NULL,
    C0012 nvarchar(200) NULL,
    C0013 nvarchar(200) NULL,
    C0014 nvarchar(200) NULL,
    C0015 nvarchar(200) NULL,
    C0016 nvarchar(200) NULL,
    C0017 nvarchar(200) NULL,
    C0018 nvarchar(200) NULL,
    C0019 nvarchar(200) NULL,
    C0020 nvarchar(200) NULL,
    C0021 nvarchar(200) NULL,
    C0022 nvarchar(200) NULL,
    C0023 nvarchar(200) NULL,
    C0024 nvarchar(200) NULL,
    C0025 nvarchar(200) NULL,
    C0026 nvarchar(200) NULL
)
GO

-- transport of a receipt
CREATE TABLE Transfers (
    GTransfersID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GReceiptStockID uniqueidentifier NULL,
    CarName nvarchar(100) NULL,
    CarPelak nvarchar(50) NULL,
    GovahiNameNo nvarchar(50) NULL,
    DriverName nvarchar(100) NULL,
    CompanyCode nvarchar(50) NULL,
    CompanyName nvarchar(200) NULL,
    BarnameNo nvarchar(50) NULL,
    BarnameDate nvarchar(10) NULL,
    Price decimal(18, 4) NULL,
    BeforBargeNo nvarchar(50) NULL,
    AfterbargeNo nvarchar(50) NULL,
    FreeScale decimal(18, 4) NULL,
    PoorScale decimal(18, 4) NULL,
    PardakhtType nvarchar(50) NULL,
    InvCostPrice decimal(18, 4) NULL,
    DaryaftType nvarchar(50) NULL
)
GO

CREATE TABLE SanadKala (
    GSanadKalaID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GKalaID uniqueidentifier NOT NULL,
    GInvID uniqueidentifier NOT NULL,
    UnitPrice decimal(18, 4) NOT NULL DEFAULT 0,
    OperKind tinyint NOT NULL,
    GOperID uniqueidentifier NULL,
    Varede decimal(18, 4) NOT NULL DEFAULT 0,
    OtherCost decimal(18, 4) NOT NULL DEFAULT 0,
    FinancialYear int NOT NULL
)
GO

-- transport of a receipt: scale weighings of its items
CREATE TABLE TransfersDetail (
    GTransfersDetailID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GReceiptStockItemID uniqueidentifier NULL,
    RowNo int NULL,
    FreeScaleNo nvarchar(50) NULL,
    FreeScaleWeith decimal(18, 4) NULL,
    FullScaleNo nvarchar(50) NULL,
    FullScaleWeith decimal(18, 4) NULL,
    OwnCompanyScale bit NULL
)
GO

-- Foreign purchases (FO: pro formas, item orders, their shipments, costs and payments per item)
CREATE TABLE FOCostInfo (
    GFOCostInfoID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GAccID uniqueidentifier NULL,
    SubDetailKindCode int NULL,
    SubDetailKindCode5 int NULL,
    SubDetailKindCode6 int NULL,
    GSubDetailID uniqueidentifier NULL,
    GSubDetailID5 uniqueidentifier NULL,
    GSubDetailID6 uniqueidentifier NULL
)
GO

CREATE TABLE Proferma (
    GProfermaID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GSubDetailID uniqueidentifier NULL
)
GO

CREATE TABLE FOKalaOrder (
    GKalaOrderID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GProfermaID uniqueidentifier NULL,
    GSubDetailID uniqueidentifier NULL
)
GO

CREATE TABLE FOPayMahmoleh (
    FOPayMahmolehID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GKalaOrderID uniqueidentifier NULL
)
GO

CREATE TABLE FOPayKala (
    GFOPayKalaID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GFOPayMahmolehID uniqueidentifier NULL,
    GKalaID uniqueidentifier NULL,
    UnitPrice decimal(18, 4) NOT NULL DEFAULT 0
)
GO

CREATE TABLE FOPay (
    GFOPayID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GFOCostInfoID uniqueidentifier NULL,
    FOPayMahmolehID uniqueidentifier NULL,
    GFOPayKalaID uniqueidentifier NULL,
    PayPrice decimal(18, 4) NOT NULL DEFAULT 0
)
GO

CREATE TABLE FOPayToKala (
    GFOPayToKalaID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GFOPayID uniqueidentifier NULL,
    GFOPayKalaID uniqueidentifier NULL,
    UnitPrice decimal(18, 4) NOT NULL DEFAULT 0
)
GO

-- Domestic purchases (Mu: orders, their shipments, costs and payments per item)
CREATE TABLE MuOrder (
    GMuOrderID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GSubDetailID uniqueidentifier NULL
)
GO

CREATE TABLE MuPayMahmoole (
    MuPayMahmooleID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GMuOrderID uniqueidentifier NULL,
    MahmooleNo nvarchar(50) NULL
)
GO

CREATE TABLE MuPayKala (
    GMuPayKalaID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GMuPayMahmooleID uniqueidentifier NULL,
    GKalaID uniqueidentifier NULL,
    UnitPrice decimal(18, 4) NOT NULL DEFAULT 0
)
GO

CREATE TABLE MuPay (
    GMuPayID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GFOCostInfoID uniqueidentifier NULL,
    MuPayMahmooleID uniqueidentifier NULL,
    GMuPayKalaID uniqueidentifier NULL,
    PayPrice decimal(18, 4) NOT NULL DEFAULT 0
)
GO

CREATE TABLE MuPayToKala (
    GMuPayToKalaID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GMuPayID uniqueidentifier NULL,
    GMuPayKalaID uniqueidentifier NULL,
    UnitPrice decimal(18, 4) NOT NULL DEFAULT 0
)
GO

-- Goods receipts (their procedures are in 70_Receipts.sql); here because the ledger's view reads them
CREATE TABLE tblReceiptStock (
    ReceiptStockID int IDENTITY(1,1) NOT NULL,
    GReceiptStockID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    CreateBySaleRetFactor bit NOT NULL DEFAULT 0,
    ReceiptStockNo nvarchar(50) NULL,
    ReceiptStockDate nvarchar(10) NULL,
    ReceiptStockTime nvarchar(10) NULL,
    SetHandiOtherCost bit NOT NULL DEFAULT 0,
    ReceiptStockDesc nvarchar(500) NULL,
    TahvilDahande nvarchar(200) NULL,
    TahvilGirande nvarchar(200) NULL,
    ReciveKindCode tinyint NOT NULL DEFAULT 0,
    RegDate nvarchar(10) NULL,
    FinancialYear int NULL,
    FinalStatusCode tinyint NULL,
    CreatedDate nvarchar(20) NULL,
    LastUpdatedDate nvarchar(20) NULL,
    OkDate nvarchar(20) NULL,
    AtfNo nvarchar(50) NULL,
    OtherCost decimal(18, 4) NOT NULL DEFAULT 0,
    Discount decimal(18, 4) NOT NULL DEFAULT 0,
    DiscountPercent decimal(18, 4) NOT NULL DEFAULT 0,
    Tax decimal(18, 4) NOT NULL DEFAULT 0,
    GCompanyID uniqueidentifier NULL,
    GInvID uniqueidentifier NULL,
    GCustID uniqueidentifier NULL,
    GCreatedBy uniqueidentifier NULL,
    GLastUpdatedBy uniqueidentifier NULL,
    GOkBy uniqueidentifier NULL,
    GTransferId uniqueidentifier NULL,
    GMoinId uniqueidentifier NULL,
    GTafzil5Id uniqueidentifier NULL,
    GTafzil6Id uniqueidentifier NULL,
    GAccId uniqueidentifier NULL,
    GInvTafzilId uniqueidentifier NULL,
    GInvTafzilId5 uniqueidentifier NULL,
    GInvTafzilId6 uniqueidentifier NULL,
    GBillStockID uniqueidentifier NULL,
    GSanadID uniqueidentifier NULL,
    GCurrencyTypeID uniqueidentifier NULL,
    CurrencyRate decimal(18, 4) NOT NULL DEFAULT 0,
    ReceiptStockDesc1 nvarchar(500) NULL,
    ReceiptStockDesc2 nvarchar(500) NULL,
    ReceiptStockDesc3 nvarchar(500) NULL,
    ReceiptStockDesc4 nvarchar(500) NULL,
    ReceiptStockDesc5 nvarchar(500) NULL,
    GOrderStockID uniqueidentifier NULL,
    IsLegal bit NOT NULL DEFAULT 0,
    IsOffline bit NOT NULL DEFAULT 0,
    MashmolKindCode int NOT NULL DEFAULT 0,
    GBranchId uniqueidentifier NULL,
    PishPardakhtPrice decimal(18, 4) NOT NULL DEFAULT 0,
    GPishPardakhtAccId uniqueidentifier NULL,
    GPishPardakhtTafzilId uniqueidentifier NULL,
    GPishPardakhtTafzilId5 uniqueidentifier NULL,
    GPishPardakhtTafzilId6 uniqueidentifier NULL,
    GSaleRequestID uniqueidentifier NULL,
    GBuyRequestId uniqueidentifier NULL,
    CenterProjectId1 uniqueidentifier NULL,
    CenterProjectId2 uniqueidentifier NULL,
    MasrafUnitId uniqueidentifier NULL,
    GPardakhtID uniqueidentifier NULL,
    SentStatusCode int NULL,
    TaxId nvarchar(100) NULL,
    TaxIdDateTime datetime NULL,
    TaxIdUserId uniqueidentifier NULL,
    DeletedBy uniqueidentifier NULL,
    DeletedDate nvarchar(20) NULL
)
GO

CREATE TABLE tblReceiptStockItem (
    ReceiptStockItemID int IDENTITY(1,1) NOT NULL,
    GReceiptStockItemID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GReceiptStockID uniqueidentifier NOT NULL,
    GInvId uniqueidentifier NULL,
    GKalaID uniqueidentifier NOT NULL,
    GSaleRequestID uniqueidentifier NULL,
    CenterProjectId1 uniqueidentifier NULL,
    CenterProjectId2 uniqueidentifier NULL,
    MasrafUnitId uniqueidentifier NULL,
    GAttachFileId uniqueidentifier NULL,
    QualityCode tinyint NULL,
    Quantityv1 decimal(18, 4) NOT NULL DEFAULT 0,
    BrokenAmount decimal(18, 4) NOT NULL DEFAULT 0,
    SumBroken decimal(18, 4) NOT NULL DEFAULT 0,
    BrokenDate nvarchar(10) NULL,
    UnitPrice decimal(18, 4) NOT NULL DEFAULT 0,
    VATOption int NOT NULL DEFAULT 0,
    RowCostPrice decimal(18, 4) NOT NULL DEFAULT 0,
    RowCostPercent decimal(18, 4) NOT NULL DEFAULT 0,
    OtherCost decimal(18, 4) NOT NULL DEFAULT 0,
    OtherCostVAT decimal(18, 4) NOT NULL DEFAULT 0,
    RadyabiNo nvarchar(50) NULL,
    SefareshNo nvarchar(50) NULL,
    SaleRetReasonName nvarchar(200) NULL,
    GCompanyID uniqueidentifier NULL,
    GKalaSecUnitID uniqueidentifier NULL,
    SecUnitQuantity decimal(18, 4) NOT NULL DEFAULT 0,
    CurrencyPrice decimal(18, 4) NOT NULL DEFAULT 0,
    VATPrice decimal(18, 4) NOT NULL DEFAULT 0,
    Descript nvarchar(500) NULL,
    DiscountPercent decimal(18, 4) NOT NULL DEFAULT 0,
    DiscountPrice decimal(18, 4) NOT NULL DEFAULT 0,
    GAttributeDetailID uniqueidentifier NULL,
    GAccID uniqueidentifier NULL,
    GSubDetailID uniqueidentifier NULL,
    GSubDetailID5 uniqueidentifier NULL,
    GSubDetailID6 uniqueidentifier NULL,
    GFOPayKalaID uniqueidentifier NULL,
    GFOPayMahmolehID uniqueidentifier NULL,
    GKalaOrderID uniqueidentifier NULL,
    GMuPayKalaID uniqueidentifier NULL,
    GMuPayMahmooleID uniqueidentifier NULL,
    GMuOrderID uniqueidentifier NULL,
    BuyContractId uniqueidentifier NULL,
    IsAward bit NOT NULL DEFAULT 0,
    FromSerial nvarchar(50) NULL,
    ToSerial nvarchar(50) NULL
)
GO

-- Price lists (sales): their heads and the price of each item in them
CREATE TABLE StatementPriceMain (
    GStatementPriceMainID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    StatementPriceNo nvarchar(50) NULL
)
GO

CREATE TABLE StatementPrice (
    GStatementPriceID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GStatementPriceMainID uniqueidentifier NOT NULL,
    GKalaID uniqueidentifier NOT NULL,
    Price decimal(18, 2) NOT NULL DEFAULT 0
)
GO
