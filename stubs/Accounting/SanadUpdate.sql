-- Stand-in for the maker's accounting system (not available): the procedures with which the inventory library
-- writes a stock balancing voucher and its rows itself (StockInventoryBalancingDAL.UpdateSanadRecord). Loaded after Sanad.sql.

-- A voucher written anew by the library itself (StockInventoryBalancingDAL.UpdateSanadRecord, after deleting its rows):
-- the voucher of that id is updated, or a new one numbered next in its year is made; its id is returned
CREATE PROCEDURE usp_SanadUpdate
    @GSanadID uniqueidentifier, @SanadNo nvarchar(50), @SanadDate nvarchar(10), @SanadDesc nvarchar(500), @OperKind int, @OperID int,
    @GOperID uniqueidentifier, @Status nvarchar(10), @CreatedBy uniqueidentifier, @CreatedDate nvarchar(20), @LastUpdatedBy uniqueidentifier,
    @LastUpdatedDate nvarchar(20), @OkBy uniqueidentifier, @OkDate nvarchar(20), @FinancialYear int, @GCompanyID uniqueidentifier
AS
BEGIN
    IF EXISTS (SELECT 1 FROM tblSanad WHERE GSanadID = @GSanadID)
        UPDATE tblSanad SET SanadDate = @SanadDate, SanadDesc = @SanadDesc, OperKind = @OperKind, GOperID = @GOperID,
            FinancialYear = @FinancialYear, OkBy = @OkBy
        WHERE GSanadID = @GSanadID
    ELSE
    BEGIN
        SET @GSanadID = NEWID()
        INSERT INTO tblSanad (GSanadID, SanadNo, SanadDate, SanadDesc, OperKind, GOperID, FinancialYear, OkBy)
        SELECT @GSanadID, ISNULL(MAX(SanadNo), 0) + 1, @SanadDate, @SanadDesc, @OperKind, @GOperID, @FinancialYear, @OkBy
        FROM tblSanad WHERE FinancialYear = @FinancialYear
    END
    SELECT @GSanadID
END
GO

-- A row of a voucher the library writes itself (StockInventoryBalancingDAL.UpdateSanadRecord)
CREATE PROCEDURE stp_tblSanadrad
    @GSanadID uniqueidentifier, @GAccID uniqueidentifier, @Debit decimal(18, 2), @Credit decimal(18, 2), @AccKind tinyint, @SerialId int,
    @Description nvarchar(500), @GSubDetailID uniqueidentifier, @GSubDetailID5 uniqueidentifier, @GSubDetailID6 uniqueidentifier,
    @GCurrencyTypeID uniqueidentifier, @CurrencyPrice decimal(18, 4), @CurrencyRate decimal(18, 4), @GCompanyID uniqueidentifier
AS
    INSERT INTO tblSanadrad (GSanadID, GAccID, Debit, Credit, AccKind, Description, GSubDetailID, GSubDetailID5, GSubDetailID6,
        GCurrencyTypeID, CurrencyPrice, CurrencyRate)
    VALUES (@GSanadID, @GAccID, @Debit, @Credit, @AccKind, @Description, @GSubDetailID, @GSubDetailID5, @GSubDetailID6,
        @GCurrencyTypeID, @CurrencyPrice, @CurrencyRate)
GO
