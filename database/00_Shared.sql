-- Tables of neighbouring areas that the inventory SQL reads: only the columns it uses.

CREATE TABLE tblKala (
    KalaID int IDENTITY(1,1) NOT NULL,
    GKalaID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    KalaNo nvarchar(50) NULL,
    KalaName nvarchar(200) NULL,
    vahed1 nvarchar(50) NULL,
    MojodiCtrl nvarchar(50) NULL,
    FaniNo nvarchar(50) NULL,
    PeygiriNo nvarchar(50) NULL,
    Length nvarchar(50) NULL,
    High nvarchar(50) NULL,
    Width nvarchar(50) NULL,
    Weight nvarchar(50) NULL,
    KalaStatus nvarchar(50) NULL,
    HEIGHT int NULL,
    SCALE int NULL,
    Effective bit NOT NULL DEFAULT 0,
    barCode nvarchar(50) NULL,
    kImage varbinary(max) NULL,
    KalaDesc nvarchar(500) NULL,
    KalaDesc2 nvarchar(500) NULL,
    KalaDesc3 nvarchar(500) NULL,
    KalaDesc4 nvarchar(max) NULL,
    IranCode nvarchar(50) NULL,
    GCompanyID uniqueidentifier NULL,
    GParentID uniqueidentifier NULL,
    GKalaUnitID uniqueidentifier NULL,
    GGroupID uniqueidentifier NULL,
    InvKalaTypeID int NOT NULL DEFAULT 0,
    KalaGroup bit NOT NULL DEFAULT 0,
    HaveWarranty bit NOT NULL DEFAULT 0,
    HaveDaghi bit NOT NULL DEFAULT 0,
    WarrantyMonth int NOT NULL DEFAULT 0,
    SerialForce bit NOT NULL DEFAULT 0,
    SerialPazir bit NOT NULL DEFAULT 0,
    SaleInternet bit NOT NULL DEFAULT 0,
    Maliat bit NOT NULL DEFAULT 0,
    KalaBatch decimal(18, 4) NOT NULL DEFAULT 0,
    TabletOrder int NOT NULL DEFAULT 0,
    Active bit NOT NULL DEFAULT 1,
    SaleInTablet bit NOT NULL DEFAULT 0,
    zaribTablet int NOT NULL DEFAULT 0,
    GVarietyId uniqueidentifier NULL,
    GBrandId uniqueidentifier NULL,
    GCountryId uniqueidentifier NULL,
    GModelKalaId uniqueidentifier NULL,
    KalaLabel nvarchar(500) NULL,
    YektaIdentity nvarchar(50) NULL,
    YektaVahed nvarchar(50) NULL,
    YektaName nvarchar(200) NULL,
    YektaDedicate nvarchar(50) NULL,
    YektaDedicateName nvarchar(200) NULL,
    SelPrice decimal(18, 2) NOT NULL DEFAULT 0,
    BuyPrice decimal(18, 2) NOT NULL DEFAULT 0,
    Amount decimal(18, 4) NOT NULL DEFAULT 0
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
    InvID int IDENTITY(1,1) NOT NULL,
    GInvID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    InvCode nvarchar(50) NULL,
    InvName nvarchar(200) NULL,
    GCompanyID uniqueidentifier NULL,
    GAccID uniqueidentifier NULL,
    GTafzilID uniqueidentifier NULL,
    GTafzilID5 uniqueidentifier NULL,
    GTafzilID6 uniqueidentifier NULL,
    GKasrAccID uniqueidentifier NULL,
    GKasrTafzilID uniqueidentifier NULL,
    GKasrTafzilID5 uniqueidentifier NULL,
    GKasrTafzilID6 uniqueidentifier NULL,
    GInvGroupID uniqueidentifier NULL,
    NoCalc bit NOT NULL DEFAULT 0,
    HavePeymankar bit NOT NULL DEFAULT 0,
    GCustomerID uniqueidentifier NULL,
    CloseInvDate nvarchar(10) NULL
)
GO

-- Warehouse groups
CREATE TABLE InvGroup (
    InvGroupID int IDENTITY(1,1) NOT NULL,
    GInvGroupID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    InvGroupCode nvarchar(50) NULL,
    InvGroupName nvarchar(200) NULL
)
GO

-- The warehouses each user may use
CREATE TABLE InvUser (
    GInvUserID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GInvID uniqueidentifier NOT NULL,
    GuCode uniqueidentifier NOT NULL
)
GO

CREATE TABLE TUA_User (
    GuCode uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    uName nvarchar(100) NULL,
    uTitle nvarchar(100) NULL
)
GO

-- Item groups: a tree (a group's code starts with the code of the group above it), each group with the accounts
-- and detail accounts (levels 4 to 6) that the sales of its items post to
CREATE TABLE KalaGroup (
    GroupID int IDENTITY(1,1) NOT NULL,
    GGroupID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GroupKind int NULL,
    GroupName nvarchar(200) NULL,
    GroupCode nvarchar(50) NULL,
    GCompanyID uniqueidentifier NULL,
    GParentGroupID uniqueidentifier NULL,
    RecivableAccID uniqueidentifier NULL, RecivableTafzil4Kind int NULL, RecivableTafzilID4 uniqueidentifier NULL,
        RecivableTafzil5Kind int NULL, RecivableTafzilID5 uniqueidentifier NULL, RecivableTafzil6Kind int NULL, RecivableTafzilID6 uniqueidentifier NULL,
    ForoshAccID uniqueidentifier NULL, ForoshTafzil4Kind int NULL, ForoshTafzilID4 uniqueidentifier NULL,
        ForoshTafzil5Kind int NULL, ForoshTafzilID5 uniqueidentifier NULL, ForoshTafzil6Kind int NULL, ForoshTafzilID6 uniqueidentifier NULL,
    DiscountAccID uniqueidentifier NULL, DiscountTafzil4Kind int NULL, DiscountTafzilID4 uniqueidentifier NULL,
        DiscountTafzil5Kind int NULL, DiscountTafzilID5 uniqueidentifier NULL, DiscountTafzil6Kind int NULL, DiscountTafzilID6 uniqueidentifier NULL,
    EzafatAccID uniqueidentifier NULL, EzafatTafzil4Kind int NULL, EzafatTafzilID4 uniqueidentifier NULL,
        EzafatTafzil5Kind int NULL, EzafatTafzilID5 uniqueidentifier NULL, EzafatTafzil6Kind int NULL, EzafatTafzilID6 uniqueidentifier NULL,
    TaxAccID uniqueidentifier NULL, TaxTafzil4Kind int NULL, TaxTafzilID4 uniqueidentifier NULL,
        TaxTafzil5Kind int NULL, TaxTafzilID5 uniqueidentifier NULL, TaxTafzil6Kind int NULL, TaxTafzilID6 uniqueidentifier NULL,
    VatAccID uniqueidentifier NULL, VatTafzil4Kind int NULL, VatTafzilID4 uniqueidentifier NULL,
        VatTafzil5Kind int NULL, VatTafzilID5 uniqueidentifier NULL, VatTafzil6Kind int NULL, VatTafzilID6 uniqueidentifier NULL,
    BForoshAccID uniqueidentifier NULL, BForoshTafzil4Kind int NULL, BForoshTafzilID4 uniqueidentifier NULL,
        BForoshTafzil5Kind int NULL, BForoshTafzilID5 uniqueidentifier NULL, BForoshTafzil6Kind int NULL, BForoshTafzilID6 uniqueidentifier NULL,
    BTAccID uniqueidentifier NULL, BTTafzil4Kind int NULL, BTTafzilID4 uniqueidentifier NULL,
        BTTafzil5Kind int NULL, BTTafzilID5 uniqueidentifier NULL, BTTafzil6Kind int NULL, BTTafzilID6 uniqueidentifier NULL
)
GO

-- The lengths of the item group levels and of the item serial in an item code (one row)
CREATE TABLE GroupKalaLenght (
    Id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    GGroupKalaLenghtID uniqueidentifier NOT NULL DEFAULT NEWID(),
    GroupKala1 tinyint NOT NULL DEFAULT 0,
    GroupKala2 tinyint NOT NULL DEFAULT 0,
    GroupKala3 tinyint NOT NULL DEFAULT 0,
    GroupKala4 tinyint NOT NULL DEFAULT 0,
    GroupKala5 tinyint NOT NULL DEFAULT 0,
    GroupKala6 tinyint NOT NULL DEFAULT 0,
    SerialLength tinyint NOT NULL DEFAULT 0,
    BarcodeLenght int NOT NULL DEFAULT 0,
    BarcodeType int NOT NULL DEFAULT 0,
    SerialStandard int NOT NULL DEFAULT 0,
    KalaSerialCount int NOT NULL DEFAULT 0,
    LeftKalaSerial int NOT NULL DEFAULT 0,
    KalaName bit NOT NULL DEFAULT 0,
    KalaNameGroup int NOT NULL DEFAULT 0,
    KalaName1 int NOT NULL DEFAULT 0,
    KalaName2 int NOT NULL DEFAULT 0,
    KalaName3 int NOT NULL DEFAULT 0,
    KalaName4 int NOT NULL DEFAULT 0,
    KalaName5 int NOT NULL DEFAULT 0
)
GO

-- Serial numbers of items, and their movements per warehouse
-- (OperKind/GOperID: the operation that made the serial, 100 for first serials; a Serial row with no GOperID is opening stock)
CREATE TABLE KalaSerial (
    KalaSerialID int IDENTITY(1,1) NOT NULL,
    GKalaSerialID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GKalaID uniqueidentifier NOT NULL,
    OperKind tinyint NOT NULL DEFAULT 0,
    GOperID uniqueidentifier NULL,
    SerialNo nvarchar(100) NULL,
    Quantity decimal(18, 4) NOT NULL DEFAULT 0,
    GSecUnitID uniqueidentifier NULL,
    SecUnitQuantity decimal(18, 4) NOT NULL DEFAULT 0,
    SerialDate nvarchar(10) NULL,
    Description nvarchar(500) NULL,
    ExpDate nvarchar(10) NULL,
    WarrantyDate nvarchar(10) NULL,
    GCreatedBy uniqueidentifier NULL,
    CreatedDate nvarchar(20) NULL
)
GO

CREATE TABLE Serial (
    SerialID int IDENTITY(1,1) NOT NULL,
    GSerialID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GKalaSerialId uniqueidentifier NOT NULL,
    GInvID uniqueidentifier NOT NULL,
    OperKind tinyint NOT NULL DEFAULT 0,
    GOperID uniqueidentifier NULL,
    SerialNo nvarchar(100) NULL,
    GSecUnitID uniqueidentifier NULL,
    SecUnitQuantity decimal(18, 4) NOT NULL DEFAULT 0,
    OperationDate nvarchar(10) NULL,
    Varede decimal(18, 4) NOT NULL DEFAULT 0,
    Sadere decimal(18, 4) NOT NULL DEFAULT 0,
    FinancialYear int NOT NULL DEFAULT 0
)
GO

-- Production: formula ingredients and the items of a production order
CREATE TABLE IngFormula (
    GIngFormulaId uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GFormulaId uniqueidentifier NULL,
    GProductId uniqueidentifier NULL,
    GKalaId uniqueidentifier NOT NULL
)
GO

CREATE TABLE ProductionOrderDetail (
    GProductionOrderDetailId uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GProductionOrderId uniqueidentifier NOT NULL,
    GKalaID uniqueidentifier NOT NULL
)
GO

-- Item groups a user may see
CREATE TABLE KalaGroupUser (
    GuCode uniqueidentifier NOT NULL,
    GKalaGroupId uniqueidentifier NOT NULL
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
    Mobile nvarchar(50) NULL,
    Phone nvarchar(50) NULL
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
    FinancialYear int NULL,
    [Status] tinyint NOT NULL DEFAULT 0,
    OkBy uniqueidentifier NULL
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
    GRecieptStockID uniqueidentifier NULL,
    SaleReturnFactorDate nvarchar(10) NULL,
    AccYear int NULL,
    GBranchID uniqueidentifier NULL
)
GO

CREATE TABLE CurrencyType (
    GCurrencyTypeID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    CurrencyTypeName nvarchar(100) NULL,
    CurrencyTypeEName nvarchar(100) NULL
)
GO

-- Goods issues and their items (OrderStockDAL, OrderStockItemsDAL; their procedures are in 74_GoodsIssues.sql)
CREATE TABLE tblOrderStock (
    GOrderStockID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    OrderStockNo nvarchar(50) NULL,
    OrderStockDate nvarchar(10) NULL,
    FinancialYear int NULL,
    OrderKindCode int NOT NULL DEFAULT 0,
    FinalStatusCode tinyint NOT NULL DEFAULT 0,
    GTafzilID uniqueidentifier NULL,
    GTafzilID5 uniqueidentifier NULL,
    GTafzilID6 uniqueidentifier NULL,
    OrderStockID int IDENTITY(1,1) NOT NULL,
    AtfNo nvarchar(50) NULL,
    IsLegal bit NULL,
    IsOffline bit NULL,
    MashmolKindCode int NULL,
    OrderStockTime nvarchar(10) NULL,
    OrderStockDesc nvarchar(500) NULL,
    TahvilDahande nvarchar(200) NULL,
    TahvilGirande nvarchar(200) NULL,
    RegDate nvarchar(10) NULL,
    CreatedDate nvarchar(20) NULL,
    LastUpdatedDate nvarchar(20) NULL,
    OkDate nvarchar(20) NULL,
    GPreFactorID uniqueidentifier NULL,
    GSaleRequestID uniqueidentifier NULL,
    GInvID uniqueidentifier NULL,
    GSanadID uniqueidentifier NULL,
    GBillStockId uniqueidentifier NULL,
    GInvAccId uniqueidentifier NULL,
    GInvTafzil4ID uniqueidentifier NULL,
    GInvTafzil5ID uniqueidentifier NULL,
    GInvTafzil6ID uniqueidentifier NULL,
    GCreatedBy uniqueidentifier NULL,
    GLastUpdatedBy uniqueidentifier NULL,
    GOkBy uniqueidentifier NULL,
    OrderStockDesc1 nvarchar(500) NULL,
    OrderStockDesc2 nvarchar(500) NULL,
    OrderStockDesc3 nvarchar(500) NULL,
    OrderStockDesc4 nvarchar(500) NULL,
    OrderStockDesc5 nvarchar(500) NULL,
    GReturnBuyAccID uniqueidentifier NULL,
    SendSMSCheck bit NULL,
    GSaleFactorMasterId uniqueidentifier NULL,
    CreateBySaleFactor bit NOT NULL DEFAULT 0,
    GOrderTransfersId uniqueidentifier NULL,
    CenterProjectId1 uniqueidentifier NULL,
    CenterProjectId2 uniqueidentifier NULL,
    MasrafUnitId uniqueidentifier NULL,
    GReasonBy uniqueidentifier NULL,
    ReasonDate nvarchar(10) NULL,
    ReasonTime nvarchar(10) NULL,
    ReasonDesc nvarchar(500) NULL,
    SentStatusCode int NULL,
    DeletedBy uniqueidentifier NULL,
    DeletedDate nvarchar(20) NULL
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
    ToSerial nvarchar(50) NULL,
    OrderStockItemsID int IDENTITY(1,1) NOT NULL,
    RowId int NULL,
    UniqueId uniqueidentifier NULL,
    SaleUniqueId uniqueidentifier NULL,
    GCompanyID uniqueidentifier NULL,
    DiscountPercent decimal(18, 4) NOT NULL DEFAULT 0,
    QualityCode tinyint NULL,
    GAccID uniqueidentifier NULL,
    GSubDetailID uniqueidentifier NULL,
    GSubDetailID5 uniqueidentifier NULL,
    GSubDetailID6 uniqueidentifier NULL,
    IsAward bit NOT NULL DEFAULT 0,
    RequestUniqueId uniqueidentifier NULL,
    PreFactorUniqueId uniqueidentifier NULL,
    GRequestKalaDetailID uniqueidentifier NULL,
    RequestKalaRemain decimal(18, 4) NULL,
    GSaleRequestMasterId uniqueidentifier NULL,
    CenterProjectId1 uniqueidentifier NULL,
    CenterProjectId2 uniqueidentifier NULL,
    MasrafUnitId uniqueidentifier NULL,
    GAttributeDetailID uniqueidentifier NULL
)
GO

CREATE TABLE StockOrderKind (
    OrderKindCode int IDENTITY(1,1) NOT NULL,
    GOrderKindCode uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    OrderKindName nvarchar(100) NULL,
    GCompanyID uniqueidentifier NULL,
    GAccID uniqueidentifier NULL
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

-- transport of a receipt (TransfersDAL; its procedures are in 74_GoodsIssues.sql)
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
    DaryaftType nvarchar(50) NULL,
    UnitName nvarchar(50) NULL,
    GCompanyID uniqueidentifier NULL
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
    OwnCompanyScale decimal(18, 4) NULL,
    TransfersDetailID int IDENTITY(1,1) NOT NULL,
    GTransfersID uniqueidentifier NULL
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

-- Groups of services (sales; the services are in ServiceInfo)
CREATE TABLE ServiceGroup (
    SGroupID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    SGroupCode nvarchar(50) NULL,
    SGroupName nvarchar(200) NULL
)
GO

-- Price lists (sales): their heads and the price of each item in them
CREATE TABLE StatementPriceMain (
    GStatementPriceMainID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    StatementPriceNo nvarchar(50) NULL,
    StartDate nvarchar(10) NULL,
    GCustomerGroupID uniqueidentifier NULL,
    GBranchId uniqueidentifier NULL
)
GO

CREATE TABLE StatementPrice (
    GStatementPriceID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GStatementPriceMainID uniqueidentifier NOT NULL,
    GKalaID uniqueidentifier NOT NULL,
    Price decimal(18, 2) NOT NULL DEFAULT 0,
    FromQuantity decimal(18, 4) NOT NULL DEFAULT 0,
    ToQuantity decimal(18, 4) NOT NULL DEFAULT 0
)
GO

-- Rows of a request for goods (transfers made from a request point at them)
CREATE TABLE RequestKalaDetail (
    GRequestKalaDetailID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GRequestKalaMasterID uniqueidentifier NOT NULL
)
GO

-- Contractors (BSPeymankarDAL; the services of a transfer name them)
CREATE TABLE BSPeymankar (
    GPeymankarID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GPersonID uniqueidentifier NOT NULL,
    PerosnKindCode int NOT NULL DEFAULT 0,
    StatusCode int NOT NULL DEFAULT 1
)
GO

-- Lines of purchase and sales invoices and of their returns (purchases and sales): the item of a line
CREATE TABLE tblBuyFactorItems (
    KalaID int NOT NULL
)
GO

CREATE TABLE tblSelFactorItems (
    KalaID int NOT NULL
)
GO

CREATE TABLE tblRetBuyFactorItems (
    KalaID int NOT NULL
)
GO

CREATE TABLE tblRetSelFactorItems (
    KalaID int NOT NULL
)
GO

-- Sales: branches, customer groups, price types and the discount statements (per item, quantity range and customer group)
CREATE TABLE Branches (
    GBranchId uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    BranchCode nvarchar(50) NULL,
    BranchName nvarchar(200) NULL,
    GSubDetailID uniqueidentifier NULL
)
GO

CREATE TABLE CustomerGroup (
    GCustomerGroupID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GroupName nvarchar(200) NULL
)
GO

CREATE TABLE PriceType (
    PriceTypeCode int NOT NULL PRIMARY KEY,
    PriceTypeName nvarchar(100) NULL
)
GO

CREATE TABLE StatementDiscountMain (
    GStatementDiscountMainID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    StatementDiscountNo int NOT NULL,
    GBranchId uniqueidentifier NULL,
    StartDate nvarchar(10) NULL,
    EndDate nvarchar(10) NULL,
    StatementDiscountDesc nvarchar(500) NULL
)
GO

CREATE TABLE StatementDiscount (
    StatementDiscountID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    GStatementDiscountMainID uniqueidentifier NOT NULL,
    GKalaID uniqueidentifier NOT NULL,
    GCustomerGroupID uniqueidentifier NULL,
    FromQuantity decimal(18, 4) NULL,
    ToQuantity decimal(18, 4) NULL,
    Price decimal(18, 4) NULL,
    PriceTypeCode int NULL
)
GO

-- Warehouses with the names of their group, accounts, sub-details and contractor
CREATE VIEW View_Inv
AS
SELECT Inv.*, Ig.InvGroupCode, Ig.InvGroupName, Acc.AccCode, Acc.AccName,
    T.SubDetailCode AS TafzilCode, T.SubDetailName AS TafzilName, T5.SubDetailCode AS TafzilCode5, T5.SubDetailName AS TafzilName5,
    T6.SubDetailCode AS TafzilCode6, T6.SubDetailName AS TafzilName6, KAcc.AccCode AS KasrAccCode, KAcc.AccName AS KasrAccName,
    KT.SubDetailCode AS KasrTafzilCode, KT.SubDetailName AS KasrTafzilName, KT5.SubDetailCode AS KasrTafzilCode5, KT5.SubDetailName AS KasrTafzilName5,
    KT6.SubDetailCode AS KasrTafzilCode6, KT6.SubDetailName AS KasrTafzilName6, Cust.CustNo, Cust.CustName
FROM tblInv AS Inv
    LEFT OUTER JOIN InvGroup AS Ig ON Inv.GInvGroupID = Ig.GInvGroupID
    LEFT OUTER JOIN tblCoding AS Acc ON Inv.GAccID = Acc.GAccID
    LEFT OUTER JOIN tblSubDetailGroup AS T ON Inv.GTafzilID = T.GSubDetailID
    LEFT OUTER JOIN tblSubDetailGroup AS T5 ON Inv.GTafzilID5 = T5.GSubDetailID
    LEFT OUTER JOIN tblSubDetailGroup AS T6 ON Inv.GTafzilID6 = T6.GSubDetailID
    LEFT OUTER JOIN tblCoding AS KAcc ON Inv.GKasrAccID = KAcc.GAccID
    LEFT OUTER JOIN tblSubDetailGroup AS KT ON Inv.GKasrTafzilID = KT.GSubDetailID
    LEFT OUTER JOIN tblSubDetailGroup AS KT5 ON Inv.GKasrTafzilID5 = KT5.GSubDetailID
    LEFT OUTER JOIN tblSubDetailGroup AS KT6 ON Inv.GKasrTafzilID6 = KT6.GSubDetailID
    LEFT OUTER JOIN tblCustomer AS Cust ON Inv.GCustomerID = Cust.GCustomerID
GO

-- Opening stock of an item in a warehouse for a financial year
CREATE TABLE tblInvKala (
    GInvKalaID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GInvID uniqueidentifier NOT NULL,
    GKalaID uniqueidentifier NOT NULL,
    FirstAmount decimal(18, 4) NOT NULL DEFAULT 0,
    FirstPrice decimal(18, 4) NOT NULL DEFAULT 0,
    Amount decimal(18, 4) NOT NULL DEFAULT 0,
    Price decimal(18, 4) NOT NULL DEFAULT 0,
    OrderPoint decimal(18, 4) NOT NULL DEFAULT 0,
    AveragePrice decimal(18, 4) NOT NULL DEFAULT 0,
    StockAmount decimal(18, 4) NOT NULL DEFAULT 0,
    FinancialYear int NOT NULL,
    RadyabiNo nvarchar(50) NULL,
    SefareshNo nvarchar(50) NULL,
    GCompanyID uniqueidentifier NULL,
    UnitPrice decimal(18, 4) NOT NULL DEFAULT 0,
    GGroupID uniqueidentifier NULL,
    GKalaSecUnitID uniqueidentifier NULL,
    SecUnitQuantity decimal(18, 4) NOT NULL DEFAULT 0
)
GO

-- Order point of an item in a warehouse (InvID and KalaID: the int keys of older reports)
CREATE TABLE KalaOrderPoint (
    KalaOrderPointId int IDENTITY(1,1) NOT NULL,
    GKalaOrderPointId uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GInvId uniqueidentifier NULL,
    GKalaId uniqueidentifier NULL,
    InvId int NULL,
    KalaId int NULL,
    OrderPoint decimal(18, 4) NOT NULL DEFAULT 0,
    MaxInventory decimal(18, 4) NOT NULL DEFAULT 0,
    AutoOrder bit NOT NULL DEFAULT 0,
    OrderAmountTypeCode tinyint NULL,
    OrderAmountFixed decimal(18, 4) NOT NULL DEFAULT 0,
    GCompanyID uniqueidentifier NULL,
    GKalaUnitID uniqueidentifier NULL,
    BuyDeadLine int NOT NULL DEFAULT 0,
    DescGuCode uniqueidentifier NULL,
    DescDate nvarchar(10) NULL,
    DescDesc nvarchar(500) NULL
)
GO

-- Lines of sales invoices and of their returns (sales subsystem)
CREATE TABLE SaleFactorDetail (
    GSaleFactorDetailID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GSaleFactorMasterID uniqueidentifier NOT NULL,
    GKalaID uniqueidentifier NOT NULL,
    GInvID uniqueidentifier NULL,
    Quantity decimal(18, 4) NOT NULL DEFAULT 0,
    UnitPrice decimal(18, 4) NOT NULL DEFAULT 0
)
GO

CREATE TABLE SaleReturnFactorDetail (
    GSaleReturnFactorDetailID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GSaleReturnFactorMasterID uniqueidentifier NOT NULL,
    GKalaID uniqueidentifier NOT NULL,
    Quantity decimal(18, 4) NOT NULL DEFAULT 0,
    UnitPrice decimal(18, 4) NOT NULL DEFAULT 0
)
GO

-- Kinds of stock operation (OperKind of the ledger)
CREATE TABLE OperKind (
    Code int NOT NULL PRIMARY KEY,
    Title nvarchar(100) NULL
)
GO

INSERT INTO OperKind (Code, Title) VALUES
    (132, N'موجودی اول دوره'), (133, N'رسید انبار'), (134, N'حواله انبار'), (135, N'انتقال بین انباری'),
    (136, N'انتقال وارده'), (139, N'انبار گردانی'), (140, N'کالا ساز'), (141, N'مونتاژ'), (150, N'تولید')
GO

-- The stock ledger: one row per item movement of a stock document
CREATE TABLE SanadKala (
    SanadKalaID int IDENTITY(1,1) NOT NULL,
    GSanadKalaID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GKalaID uniqueidentifier NOT NULL,
    GInvID uniqueidentifier NOT NULL,
    OperDate nvarchar(20) NULL,
    TotalPrice decimal(18, 4) NOT NULL DEFAULT 0,
    UnitPrice decimal(18, 4) NOT NULL DEFAULT 0,
    OperKind tinyint NOT NULL,
    GOperID uniqueidentifier NULL,
    Varede decimal(18, 4) NOT NULL DEFAULT 0,
    Sadere decimal(18, 4) NOT NULL DEFAULT 0,
    OtherCost decimal(18, 4) NOT NULL DEFAULT 0,
    FinancialYear int NOT NULL,
    OperNo nvarchar(50) NULL,
    RadyabiNo nvarchar(50) NULL,
    SefareshNo nvarchar(50) NULL,
    GKalaSecUnitID uniqueidentifier NULL,
    SecUnitSadere decimal(18, 4) NOT NULL DEFAULT 0,
    SecUnitVarede decimal(18, 4) NOT NULL DEFAULT 0,
    IsAward bit NOT NULL DEFAULT 0,
    Descript nvarchar(500) NULL,
    Filo int NOT NULL DEFAULT 0,
    OperKindCode tinyint NOT NULL DEFAULT 0,
    DirectPaymentPrice decimal(18, 4) NULL,
    OverHeadPrice decimal(18, 4) NULL,
    SumKalaPrice decimal(18, 4) NULL,
    SumOtherPrice decimal(18, 4) NULL
)
GO

-- Transfers between warehouses (TransferDAL; their procedures are in 76_Transfers.sql)
CREATE TABLE tblTransfer (
    TransferID int IDENTITY(1,1) NOT NULL,
    GTransferID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    TransferNo nvarchar(50) NULL,
    TransferDate nvarchar(10) NULL,
    Description nvarchar(500) NULL,
    RegDate nvarchar(30) NULL,
    CreatedDate nvarchar(30) NULL,
    LastUpdatedDate nvarchar(30) NULL,
    OkDate nvarchar(30) NULL,
    FinalStatusCode tinyint NULL,
    GFinalStatusCode uniqueidentifier NULL,
    FinancialYear int NULL,
    AtfNo nvarchar(50) NULL,
    GTransferRequestID uniqueidentifier NULL,
    GCompanyID uniqueidentifier NULL,
    GFromInvID uniqueidentifier NULL,
    GToInvID uniqueidentifier NULL,
    GSanadID uniqueidentifier NULL,
    GCreatedBy uniqueidentifier NULL,
    GLastUpDatedBy uniqueidentifier NULL,
    GOkBy uniqueidentifier NULL,
    SRFromInv bit NOT NULL DEFAULT 0,
    SRToInv bit NOT NULL DEFAULT 0,
    GSaleRequestID uniqueidentifier NULL,
    CenterProjectId1 uniqueidentifier NULL,
    CenterProjectId2 uniqueidentifier NULL,
    MasrafUnitId uniqueidentifier NULL,
    GTafzilID uniqueidentifier NULL,
    GTafzilID5 uniqueidentifier NULL,
    GTafzilID6 uniqueidentifier NULL,
    TahvilDate nvarchar(10) NULL,
    TahvilDesc nvarchar(500) NULL,
    TahvilGirande nvarchar(200) NULL,
    TahvilTime nvarchar(10) NULL
)
GO

-- The ledger with the value of each movement, its scale (second unit) quantities, the kind code of its
-- receipt or issue document (else the row's own), the name of its operation kind, the item's group, for a transfer
-- the transfer's status and date, and the cost parts of a product
CREATE VIEW View_SanadKala AS
SELECT sk.SanadKalaID, sk.GSanadKalaID, sk.GKalaID, sk.GInvID, sk.OperDate, sk.TotalPrice, sk.UnitPrice, sk.OperKind, sk.GOperID,
    sk.Varede, sk.Sadere, sk.OtherCost, sk.FinancialYear, sk.OperNo, sk.RadyabiNo, sk.SefareshNo, sk.GKalaSecUnitID,
    sk.SecUnitSadere, sk.SecUnitVarede, sk.IsAward, sk.Descript, sk.Descript AS OperDesc, sk.Filo,
    CASE WHEN sk.Varede <> 0 THEN sk.TotalPrice ELSE 0 END AS VaredePrice,
    CASE WHEN sk.Sadere <> 0 THEN sk.TotalPrice ELSE 0 END AS SaderePrice,
    sk.SecUnitVarede AS VaredeScale, sk.SecUnitSadere AS SadereScale,
    COALESCE(rs.ReciveKindCode, os.OrderKindCode, sk.OperKindCode) AS OperKindCode,
    ok.Title AS OperKindName, ok.Title AS OperName, k.GGroupID, tr.FinalStatusCode, tr.TransferDate,
    sk.DirectPaymentPrice, sk.OverHeadPrice, sk.SumKalaPrice, sk.SumOtherPrice
FROM SanadKala AS sk
    LEFT OUTER JOIN tblKala AS k ON k.GKalaID = sk.GKalaID
    LEFT OUTER JOIN OperKind AS ok ON ok.Code = sk.OperKind
    LEFT OUTER JOIN tblReceiptStock AS rs ON sk.OperKind = 133 AND rs.GReceiptStockID = sk.GOperID
    LEFT OUTER JOIN tblOrderStock AS os ON sk.OperKind = 134 AND os.GOrderStockID = sk.GOperID
    LEFT OUTER JOIN tblTransfer AS tr ON sk.OperKind IN (135, 136) AND tr.GTransferID = sk.GOperID
GO

-- The cost calculation's working copy of the ledger (Vred, Sder: 1 on an incoming, outgoing row)
CREATE SCHEMA Calc
GO

CREATE TABLE Calc.SanadKala (
    GSanadKalaID uniqueidentifier NOT NULL PRIMARY KEY,
    GKalaID uniqueidentifier NOT NULL,
    GInvID uniqueidentifier NOT NULL,
    OperDate nvarchar(20) NULL,
    OperKind tinyint NOT NULL,
    OperKindCode tinyint NOT NULL DEFAULT 0,
    OperKindName nvarchar(100) NULL,
    GOperID uniqueidentifier NULL,
    OperNo nvarchar(50) NULL,
    FILO int NOT NULL DEFAULT 0,
    FinancialYear int NOT NULL,
    Varede decimal(18, 4) NOT NULL DEFAULT 0,
    Sadere decimal(18, 4) NOT NULL DEFAULT 0,
    TotalPrice decimal(18, 4) NOT NULL DEFAULT 0,
    VaredePrice decimal(18, 4) NOT NULL DEFAULT 0,
    SaderePrice decimal(18, 4) NOT NULL DEFAULT 0,
    UnitPrice decimal(18, 4) NOT NULL DEFAULT 0,
    RadyabiNo nvarchar(50) NULL,
    SefareshNo nvarchar(50) NULL,
    Descript nvarchar(500) NULL,
    Vred int NOT NULL DEFAULT 0,
    Sder int NOT NULL DEFAULT 0,
    DirectPaymentPrice decimal(18, 4) NULL,
    OverHeadPrice decimal(18, 4) NULL,
    SumKalaPrice decimal(18, 4) NULL,
    SumOtherPrice decimal(18, 4) NULL
)
GO

-- A date as its Shamsi (Persian calendar) text yyyy/MM/dd
CREATE FUNCTION dbo.DateMDToSHD2 (@Date datetime)
RETURNS nvarchar(10)
AS
BEGIN
    IF @Date IS NULL
        RETURN NULL
    DECLARE @gy int = YEAR(@Date) - 1600
    DECLARE @days int = 365 * @gy + (@gy + 3) / 4 - (@gy + 99) / 100 + (@gy + 399) / 400 - 80 + DATEPART(dayofyear, @Date)
    DECLARE @jy int = 979 + 33 * (@days / 12053)
    SET @days = @days % 12053
    SET @jy = @jy + 4 * (@days / 1461)
    SET @days = @days % 1461
    IF @days > 365
    BEGIN
        SET @jy = @jy + (@days - 1) / 365
        SET @days = (@days - 1) % 365
    END
    DECLARE @jm int = CASE WHEN @days < 186 THEN 1 + @days / 31 ELSE 7 + (@days - 186) / 30 END
    DECLARE @jd int = 1 + CASE WHEN @days < 186 THEN @days % 31 ELSE (@days - 186) % 30 END
    RETURN CAST(@jy AS nvarchar(4)) + N'/' + RIGHT(N'0' + CAST(@jm AS nvarchar(2)), 2) + N'/' + RIGHT(N'0' + CAST(@jd AS nvarchar(2)), 2)
END
GO

-- Average unit price, in a currency, of the receipts that make up the remaining stock of an item
-- (the latest receipts in that currency, up to the remaining quantity)
CREATE FUNCTION dbo.CalculateWeightedAveragePriceUSD (@RemainMojodi decimal(18, 2), @GCurrencyTypeID uniqueidentifier, @GKalaID uniqueidentifier)
RETURNS decimal(18, 4)
AS
BEGIN
    DECLARE @Quantity decimal(18, 4), @Price decimal(18, 4)
    SELECT @Quantity = SUM(Taken), @Price = SUM(Taken * CurrencyPrice)
    FROM (SELECT CurrencyPrice, CASE WHEN Upto - Quantityv1 >= @RemainMojodi THEN 0 WHEN Upto > @RemainMojodi THEN @RemainMojodi - Upto + Quantityv1 ELSE Quantityv1 END AS Taken
          FROM (SELECT Rsi.CurrencyPrice, Rsi.Quantityv1, SUM(Rsi.Quantityv1) OVER (ORDER BY Rs.ReceiptStockDate DESC, Rsi.GReceiptStockItemID) AS Upto
                FROM tblReceiptStockItem AS Rsi INNER JOIN tblReceiptStock AS Rs ON Rs.GReceiptStockID = Rsi.GReceiptStockID
                WHERE Rsi.GKalaID = @GKalaID AND Rs.GCurrencyTypeID = @GCurrencyTypeID AND Rsi.CurrencyPrice > 0) AS Layers) AS Used
    IF ISNULL(@Quantity, 0) = 0
        RETURN 0
    RETURN @Price / @Quantity
END
GO

-- Production (production subsystem): a product made in a warehouse, its ingredients, its waste and
-- by-products (ProductionLossKindId 1: waste with a value, 2: lost output), its hours in the cost centres
-- (PersonelFunction, MachineFunction: hhhhhh:mm:ss) with their monthly rates, and its outside services
CREATE TABLE Production (
    GProductionId uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    ProductionNo nvarchar(50) NULL,
    ProductionDate datetime NULL,
    FinancialYear int NULL,
    GProductId uniqueidentifier NULL,
    GInvID uniqueidentifier NULL,
    Amount decimal(18, 4) NOT NULL DEFAULT 0,
    RealAmount decimal(18, 4) NULL,
    SefareshNo nvarchar(50) NULL,
    RadyabiNo nvarchar(50) NULL,
    HavePeymankar bit NOT NULL DEFAULT 0,
    GAccId uniqueidentifier NULL,
    GSubDetailId uniqueidentifier NULL,
    GSubDetailId5 uniqueidentifier NULL,
    GSubDetailId6 uniqueidentifier NULL
)
GO

CREATE TABLE ProductionIngredients (
    GProductionIngredientsId uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GProductionId uniqueidentifier NOT NULL,
    GKalaId uniqueidentifier NOT NULL,
    GInvID uniqueidentifier NULL,
    Amount decimal(18, 4) NOT NULL DEFAULT 0,
    SefareshNo nvarchar(50) NULL,
    RadyabiNo nvarchar(50) NULL
)
GO

CREATE TABLE ProductionLossProduct (
    GProductionLossProductId uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GProductionId uniqueidentifier NOT NULL,
    ProductionLossKindId int NOT NULL,
    GKalaId uniqueidentifier NULL,
    GInvID uniqueidentifier NULL,
    Amount decimal(18, 4) NOT NULL DEFAULT 0,
    Cost decimal(18, 4) NOT NULL DEFAULT 0,
    SefareshNo nvarchar(50) NULL,
    RadyabiNo nvarchar(50) NULL
)
GO

CREATE TABLE tblCenterBase (
    GcbID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    SharingBaseCode int NOT NULL DEFAULT 1
)
GO

CREATE TABLE CenterBaseHourRate (
    GCenterBaseHourRateID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GCbID uniqueidentifier NOT NULL,
    yYear int NOT NULL,
    [Month] int NOT NULL,
    WageRate decimal(18, 4) NULL,
    OverheadRate decimal(18, 4) NULL,
    OverheadPercent decimal(18, 4) NULL
)
GO

CREATE TABLE ProductionToCenterBase (
    GProductionToCenterBaseId uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GProductionId uniqueidentifier NOT NULL,
    GCbId uniqueidentifier NOT NULL,
    PersonelFunction nvarchar(12) NULL,
    MachineFunction nvarchar(12) NULL
)
GO

CREATE TABLE ProductionService (
    GProductionServiceId uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GProductionId uniqueidentifier NOT NULL,
    Quantity decimal(18, 4) NOT NULL DEFAULT 0,
    UnitPrice decimal(18, 4) NOT NULL DEFAULT 0
)
GO

-- Semi-finished products (production): the item taken (GPinpKalaID), its ingredients and the products it gives
CREATE TABLE PinpProduct (
    GPinpProductID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    PinpProductDate nvarchar(10) NULL,
    GInvID uniqueidentifier NULL,
    GPinpKalaID uniqueidentifier NULL,
    Amount decimal(18, 4) NOT NULL DEFAULT 0,
    UnitPrice decimal(18, 4) NOT NULL DEFAULT 0,
    SefareshNo nvarchar(50) NULL,
    RadyabiNo nvarchar(50) NULL
)
GO

CREATE TABLE PinpProductDetail (
    GPinpProductDetailID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GPinpProductID uniqueidentifier NOT NULL,
    GKalaID uniqueidentifier NULL,
    GInvID uniqueidentifier NULL,
    Amount decimal(18, 4) NOT NULL DEFAULT 0,
    PinpProductAmount decimal(18, 4) NOT NULL DEFAULT 0,
    IngredientsPrice decimal(18, 4) NULL,
    PaymentPrice decimal(18, 4) NULL,
    OverheadPrice decimal(18, 4) NULL
)
GO

CREATE TABLE PinpProductIng (
    GPinpProductIngID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GPinpProductID uniqueidentifier NOT NULL,
    GPinpProductDetailID uniqueidentifier NULL,
    GKalaId uniqueidentifier NULL,
    GInvID uniqueidentifier NULL,
    IngAmount decimal(18, 4) NOT NULL DEFAULT 0,
    UnitPrice decimal(18, 4) NOT NULL DEFAULT 0
)
GO

-- Consumed parts of a kit assembly (KalaAssembly of 84_Assembly.sql)
CREATE TABLE KalaAssemblyConsum (
    GKalaAssemblyConsumID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GKalaAssemblyID uniqueidentifier NULL,
    GKalaID uniqueidentifier NULL,
    GInvID uniqueidentifier NULL,
    Quantity decimal(18, 4) NOT NULL DEFAULT 0,
    UnitPrice decimal(18, 4) NOT NULL DEFAULT 0,
    TotalPrice decimal(18, 4) NOT NULL DEFAULT 0,
    SefareshNo nvarchar(50) NULL,
    RadyabiNo nvarchar(50) NULL
)
GO

-- Accounts of the production cost vouchers (accounting)
CREATE TABLE IndustrySanadSetting (
    GIndustrySanadSettingID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GPaymentAccID uniqueidentifier NULL,
    GOverHeadAccID uniqueidentifier NULL
)
GO

-- Subcontracting: items sent to a subcontractor from a warehouse, and goods received back (with the materials
-- used, the materials returned, the service charged), and the accounts of its cost vouchers
CREATE TABLE SendKalaToPymankar (
    GSendKalaToPymankarID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GInvId uniqueidentifier NULL
)
GO

CREATE TABLE SendKalaToPymankarDetail (
    GSendKalaToPymankarDetailID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GSendKalaToPymankarID uniqueidentifier NOT NULL,
    GKalaID uniqueidentifier NOT NULL,
    GInvId uniqueidentifier NULL
)
GO

CREATE TABLE GetKalaFromPymankar (
    GGetKalaFromPymankarID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GSendKalaToPymankarID uniqueidentifier NULL,
    GetKalaFromPymankarDate nvarchar(10) NULL,
    Quantity decimal(18, 4) NOT NULL DEFAULT 0
)
GO

CREATE TABLE GetKalaFromPymankarIng (
    GGetKalaFromPymankarIngID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GGetKalaFromPymankarID uniqueidentifier NOT NULL,
    GKalaID uniqueidentifier NOT NULL,
    GInvId uniqueidentifier NULL,
    Quantity decimal(18, 4) NOT NULL DEFAULT 0,
    SefareshNo nvarchar(50) NULL,
    RadyabiNo nvarchar(50) NULL
)
GO

CREATE TABLE GetKalaFromPymankarLoss (
    GGetKalaFromPymankarLossID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GGetKalaFromPymankarID uniqueidentifier NOT NULL,
    GKalaID uniqueidentifier NOT NULL,
    GInvId uniqueidentifier NULL,
    Quantity decimal(18, 4) NOT NULL DEFAULT 0,
    SefareshNo nvarchar(50) NULL,
    RadyabiNo nvarchar(50) NULL
)
GO

CREATE TABLE GetKalaFromPymankarService (
    GGetKalaFromPymankarServiceID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GGetKalaFromPymankarID uniqueidentifier NOT NULL,
    Quantity decimal(18, 4) NOT NULL DEFAULT 0,
    UnitPrice decimal(18, 4) NOT NULL DEFAULT 0
)
GO

CREATE TABLE PeymankarSanadSetting (
    GPeymankarSanadSettingID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GIngCostAccId uniqueidentifier NULL,
    GIngCostSubDetailId4 uniqueidentifier NULL,
    GIngCostSubDetailId5 uniqueidentifier NULL,
    GIngCostSubDetailId6 uniqueidentifier NULL,
    GAbsMaterialAccId uniqueidentifier NULL,
    GAbsMaterialSubDetailId4 uniqueidentifier NULL,
    GAbsMaterialSubDetailId5 uniqueidentifier NULL,
    GAbsMaterialSubDetailId6 uniqueidentifier NULL,
    GAbsPaymankarAccId uniqueidentifier NULL,
    GAbsPaymankarSubDetailId4 uniqueidentifier NULL,
    GAbsPaymankarSubDetailId5 uniqueidentifier NULL,
    GAbsPaymankarSubDetailId6 uniqueidentifier NULL
)
GO

-- Items of foreign purchase orders (foreign purchases; the receipt lines that brought them in are
-- tblReceiptStockItem's): what is still on its way
CREATE TABLE FOPayKala (
    GFOPayKalaID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GFOPayMahmolehID uniqueidentifier NULL,
    GKalaID uniqueidentifier NOT NULL,
    QuantityV1 decimal(18, 4) NOT NULL DEFAULT 0,
    UnitPrice decimal(18, 4) NOT NULL DEFAULT 0
)
GO

-- Stock of each item in each warehouse and financial year
CREATE VIEW View_Mojodi AS
SELECT GInvID, GKalaID, FinancialYear, SUM(Varede - Sadere) AS Mojodi
FROM SanadKala
GROUP BY GInvID, GKalaID, FinancialYear
GO

-- Item prices of the price lists, with the list's number, start date, customer group and branch
CREATE VIEW View_StatementPrice
AS
SELECT Sp.GStatementPriceID, Sp.GKalaID, Sp.Price, Spm.GStatementPriceMainID, Spm.StatementPriceNo, Spm.StartDate, Spm.GCustomerGroupID, Spm.GBranchId
FROM StatementPrice AS Sp INNER JOIN StatementPriceMain AS Spm ON Sp.GStatementPriceMainID = Spm.GStatementPriceMainID
GO

-- Pre-invoices and sale requests (sales): the stock they reserve
CREATE TABLE PreFactorMaster (
    GPreFactorMasterID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    PreFactorNo nvarchar(50) NULL,
    PreFactorDate nvarchar(10) NULL,
    PreFactorStatusCode tinyint NOT NULL DEFAULT 0,
    AccYear int NULL,
    GCustomerID uniqueidentifier NULL,
    AtfNo nvarchar(50) NULL
)
GO

CREATE TABLE PreFactorDetail (
    GPreFactorDetailID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GPreFactorMasterID uniqueidentifier NOT NULL,
    GKalaID uniqueidentifier NOT NULL,
    GInvId uniqueidentifier NULL,
    Quantity decimal(18, 4) NOT NULL DEFAULT 0,
    SefareshNo nvarchar(50) NULL,
    RadyabiNo nvarchar(50) NULL,
    Descript nvarchar(500) NULL
)
GO

CREATE TABLE SaleRequestMaster (
    GSaleRequestMasterID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    SaleRequestNo nvarchar(50) NULL,
    SaleRequestDate nvarchar(10) NULL,
    SaleRequestStatusCode tinyint NOT NULL DEFAULT 0,
    GCustomerID uniqueidentifier NULL,
    GInvId uniqueidentifier NULL
)
GO

CREATE TABLE SaleRequestDetail (
    GSaleRequestDetailID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GSaleRequestMasterID uniqueidentifier NOT NULL,
    GKalaID uniqueidentifier NOT NULL,
    Quantity decimal(18, 4) NOT NULL DEFAULT 0,
    SefareshNo nvarchar(50) NULL,
    RadyabiNo nvarchar(50) NULL,
    Descript nvarchar(500) NULL
)
GO

-- Items sold online (sales) in a warehouse while it is being counted
CREATE TABLE StoreWieldOnlineFactor (
    GStoreWieldOnlineFactorID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GInvID uniqueidentifier NOT NULL,
    GKalaID uniqueidentifier NOT NULL,
    [Date] datetime NULL,
    SefareshNo nvarchar(50) NULL,
    RadyabiNo nvarchar(50) NULL,
    [Count] int NOT NULL DEFAULT 0
)
GO

-- Sales (sales subsystem): invoices, the issues made for them, their marketers, pre-invoices, sale requests
CREATE TABLE SaleFactorMaster (
    GSaleFactorMasterID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    SaleFactorNo nvarchar(50) NULL,
    SaleFactorDate nvarchar(10) NULL,
    SaleFactorTime nvarchar(10) NULL,
    AtfNo nvarchar(50) NULL,
    AccYear int NULL,
    GSubDetailID4 uniqueidentifier NULL,
    GBranchID uniqueidentifier NULL,
    DebitTafzilID4 uniqueidentifier NULL,
    DebitTafzilID5 uniqueidentifier NULL,
    DebitTafzilID6 uniqueidentifier NULL
)
GO

-- Invoices with their customer's name (the customer: the invoice's sub-detail of level 4)
CREATE VIEW View_SaleFactorMaster AS
SELECT Sf.*, Cust.SubDetailName AS CustName FROM SaleFactorMaster AS Sf LEFT OUTER JOIN tblSubDetailGroup AS Cust ON Cust.GSubDetailID = Sf.GSubDetailID4
GO

CREATE TABLE SalefactorOrderStock (
    SalefactorId uniqueidentifier NOT NULL,
    OrderStockId uniqueidentifier NOT NULL
)
GO

-- Serials sold on an invoice, with their item, operation kind, second unit, ledger row and the invoice's number,
-- reference and customer; a sold serial is outgoing
CREATE TABLE SaleSerial (
    SaleSerialID int IDENTITY(1,1) NOT NULL,
    GSaleSerialID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GSaleFactorMasterID uniqueidentifier NOT NULL,
    GKalaID uniqueidentifier NULL,
    GInvID uniqueidentifier NULL,
    GSanadKalaID uniqueidentifier NULL,
    OperKind tinyint NULL,
    SerialNo nvarchar(100) NULL,
    Quantity decimal(18, 4) NOT NULL DEFAULT 0,
    GSecUnitID uniqueidentifier NULL,
    SecUnitQuantity decimal(18, 4) NOT NULL DEFAULT 0,
    OperationDate nvarchar(10) NULL,
    Description nvarchar(500) NULL,
    FinancialYear int NULL,
    OperationType nvarchar(50) NULL
)
GO

CREATE VIEW View_SaleSerial AS
SELECT Ss.SaleSerialID, Ss.GSaleSerialID, Ss.GKalaID, K.KalaNo, K.KalaName, K.vahed1, K.FaniNo, K.PeygiriNo, Ss.GSanadKalaID, Ss.OperKind,
    Ok.Title AS OperName, Ss.GSaleFactorMasterID AS GOperID, Sk.OperNo, Ss.SerialNo, Ss.Quantity, 0 AS Varede, Ss.Quantity AS Sadere, Ss.GSecUnitID,
    Su.SecUnitName, Ss.SecUnitQuantity, Ss.OperationDate, Ss.Description, Ss.FinancialYear, Sk.RadyabiNo, Sk.SefareshNo, Ss.GInvID, Sf.AtfNo,
    Sf.CustName AS TafzilName, Sk.Descript AS OperDesc, Sf.SaleFactorNo AS OperNo2, Sk.OperKindCode, Ss.OperationType
FROM SaleSerial AS Ss
    LEFT OUTER JOIN tblKala AS K ON K.GKalaID = Ss.GKalaID
    LEFT OUTER JOIN OperKind AS Ok ON Ok.Code = Ss.OperKind
    LEFT OUTER JOIN tblSecondaryUnits AS Su ON Su.GSecUnitID = Ss.GSecUnitID
    LEFT OUTER JOIN SanadKala AS Sk ON Sk.GSanadKalaID = Ss.GSanadKalaID
    LEFT OUTER JOIN View_SaleFactorMaster AS Sf ON Sf.GSaleFactorMasterID = Ss.GSaleFactorMasterID
GO

-- Marketers of an invoice and of a pre-invoice, their names in one text
CREATE TABLE SaleFactorToVisitor (
    GSaleFactorId uniqueidentifier NOT NULL,
    VisitorName nvarchar(200) NULL
)
GO

CREATE VIEW View_SaleFactorToVisitor AS
SELECT GSaleFactorId, STRING_AGG(VisitorName, N', ') AS Visitors FROM SaleFactorToVisitor GROUP BY GSaleFactorId
GO

CREATE TABLE PreFactorToVisitor (
    GPreFactorId uniqueidentifier NOT NULL,
    VisitorName nvarchar(200) NULL
)
GO

CREATE VIEW View_PreFactorToVisitor AS
SELECT GPreFactorId, STRING_AGG(VisitorName, N', ') AS Visitors FROM PreFactorToVisitor GROUP BY GPreFactorId
GO

-- Goods sent for an issue or an invoice (distribution)
CREATE TABLE ProductSend (
    GProductSendID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GOrderStockID uniqueidentifier NULL,
    GSaleFactorMasterId uniqueidentifier NULL
)
GO

-- Services of a CRM invoice (CRM subsystem)
CREATE TABLE CRMFactorService (
    GCRMFactorServiceID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GOrderStockID uniqueidentifier NULL
)
GO

-- Customers with their details (sales subsystem)
CREATE VIEW View_Customer AS
SELECT sd.GSubDetailID AS GSDID, sd.SubDetailCode AS Code, c.CustTitle AS PreName, sd.SubDetailName AS Name, CAST(NULL AS nvarchar(500)) AS Address,
    CAST(NULL AS nvarchar(50)) AS Phone, c.Mobile, CAST(NULL AS nvarchar(50)) AS FaxNo, CAST(NULL AS nvarchar(50)) AS EshterakNo,
    c.CustName AS CompanyName, CAST(NULL AS nvarchar(50)) AS EconomNo, CAST(NULL AS nvarchar(50)) AS RegistNo, CAST(NULL AS nvarchar(50)) AS PostCode,
    CAST(NULL AS nvarchar(100)) AS WebSite, CAST(NULL AS nvarchar(500)) AS CustDesc, CAST(NULL AS nvarchar(10)) AS CityTelCode,
    CAST(NULL AS nvarchar(100)) AS CityNameFarsi, CAST(NULL AS nvarchar(100)) AS ProvinceName, CAST(NULL AS nvarchar(100)) AS CrmIndustryTitle,
    CAST(NULL AS nvarchar(50)) AS NationalID, CAST(NULL AS nvarchar(100)) AS EshterakTypeName, CAST(NULL AS nvarchar(100)) AS RouteName,
    CAST(NULL AS nvarchar(100)) AS AreaGeoghrafiName
FROM tblSubDetailGroup AS sd LEFT OUTER JOIN tblCustomer AS c ON c.GCustomerID = sd.GSubDetailID
GO

-- Stocktaking (stocktaking area; serials read them too): stocktakings, their warehouses and items, their counts and the serials counted
CREATE TABLE StoreWield (
    StoreWieldID int IDENTITY(1,1) NOT NULL,
    GStoreWieldID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    StoreWieldNo nvarchar(50) NULL,
    FinancialYear int NULL,
    DateRegister datetime NULL,
    StoreWieldNumber nvarchar(50) NULL,
    GCompanyID uniqueidentifier NULL,
    GStoreWieldTypeCode uniqueidentifier NULL,
    GSanadID uniqueidentifier NULL,
    CountingTypeCode tinyint NULL,
    IsOffline bit NOT NULL DEFAULT 0,
    StoreWieldDesc nvarchar(500) NULL,
    SentStatusCode int NOT NULL DEFAULT 0
)
GO

CREATE TABLE StoreWieldDetailInv (
    StoreWieldDetailInvID int IDENTITY(1,1) NOT NULL,
    GStoreWieldDetailInvID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GCompanyID uniqueidentifier NULL,
    GStoreWieldID uniqueidentifier NOT NULL,
    GInvID uniqueidentifier NOT NULL
)
GO

CREATE TABLE StoreWieldDetailKala (
    StoreWieldDetailKalaID int IDENTITY(1,1) NOT NULL,
    GStoreWieldDetailKalaID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GStoreWieldID uniqueidentifier NOT NULL,
    GCompanyID uniqueidentifier NULL,
    GStoreWieldDetailInvID uniqueidentifier NOT NULL,
    GKalaID uniqueidentifier NOT NULL,
    GInvID uniqueidentifier NOT NULL,
    GKalaSecUnitID uniqueidentifier NULL,
    SefareshNo nvarchar(50) NULL,
    RadyabiNo nvarchar(50) NULL
)
GO

CREATE TABLE StoreWieldCounting (
    GStoreWieldCountingID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    Counting1 decimal(18, 4) NULL,
    Counting2 decimal(18, 4) NULL,
    Counting3 decimal(18, 4) NULL,
    AmountDisparity decimal(18, 4) NOT NULL DEFAULT 0,
    GStoreWieldID uniqueidentifier NULL,
    GCompanyID uniqueidentifier NULL,
    GStoreWieldDetailKalaID uniqueidentifier NOT NULL,
    GKalaID uniqueidentifier NULL,
    GInvID uniqueidentifier NULL,
    GKalaSecUnitID uniqueidentifier NULL,
    SecUnitQuantity1 decimal(18, 4) NOT NULL DEFAULT 0,
    SecUnitQuantity2 decimal(18, 4) NOT NULL DEFAULT 0,
    SecUnitQuantity3 decimal(18, 4) NOT NULL DEFAULT 0,
    SefareshNo nvarchar(50) NULL,
    RadyabiNo nvarchar(50) NULL
)
GO

CREATE TABLE StoreWieldSerial (
    StoreWieldSerialID int IDENTITY(1,1) NOT NULL,
    GStoreWieldSerialID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GStoreWieldDetailKalaID uniqueidentifier NULL,
    GStoreWieldID uniqueidentifier NULL,
    SerialNo nvarchar(100) NULL,
    Quantity decimal(18, 4) NOT NULL DEFAULT 0
)
GO
