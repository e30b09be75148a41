-- Stand-in for the maker's accounting system (not available): the procedures with which the inventory library
-- writes a voucher of a given id and its rows itself (TransferToSanadradDAL.InsertSanad). Loaded after Sanad.sql.

-- The voucher with the id the caller gives, numbered next in its year
CREATE PROCEDURE usp_SanadInsertByGuid
    @SanadID int, @GSanadID uniqueidentifier, @SanadNo nvarchar(50), @SanadDate nvarchar(10), @SanadDesc nvarchar(500),
    @OperKind int, @GOperID uniqueidentifier, @Status nvarchar(50), @FinancialYear int, @CreatedBy uniqueidentifier,
    @CreatedDate nvarchar(30), @LastUpdatedBy uniqueidentifier, @LastUpdatedDate nvarchar(30), @OkBy uniqueidentifier,
    @OkDate nvarchar(30), @ZamimeCount int, @GCompanyID uniqueidentifier
AS
BEGIN
    INSERT INTO tblSanad (GSanadID, SanadNo, SanadDate, SanadDesc, OperKind, GOperID, FinancialYear)
    SELECT @GSanadID, ISNULL(MAX(SanadNo), 0) + 1, @SanadDate, @SanadDesc, @OperKind, @GOperID, @FinancialYear
    FROM tblSanad WHERE FinancialYear = @FinancialYear
    SELECT @SanadID AS SanadID, GSanadID, SanadNo, SanadDate FROM tblSanad WHERE GSanadID = @GSanadID
END
GO

CREATE PROCEDURE usp_SanadradInsertByGuid
    @GSanadID uniqueidentifier, @GAccID uniqueidentifier, @Debit decimal(18, 2), @Credit decimal(18, 2), @AccKind tinyint,
    @SerialId int, @Description nvarchar(500), @GSubDetailID uniqueidentifier, @GSubDetailID5 uniqueidentifier,
    @GSubDetailID6 uniqueidentifier, @GCurrencyTypeID uniqueidentifier, @GCompanyID uniqueidentifier,
    @CurrencyPrice decimal(18, 4), @CurrencyRate decimal(18, 4)
AS
BEGIN
    DECLARE @GID uniqueidentifier = NEWID()
    INSERT INTO tblSanadrad (GSanadradID, GSanadID, GAccID, Debit, Credit, AccKind, Description, GSubDetailID, GSubDetailID5, GSubDetailID6,
        GCurrencyTypeID, CurrencyPrice, CurrencyRate)
    VALUES (@GID, @GSanadID, @GAccID, @Debit, @Credit, @AccKind, @Description, @GSubDetailID, @GSubDetailID5, @GSubDetailID6,
        @GCurrencyTypeID, @CurrencyPrice, @CurrencyRate)
    SELECT @GID
END
GO
