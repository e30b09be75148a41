-- Stand-in for the maker's accounting system (not available): the procedures with which it stores the vouchers
-- (tblSanad, tblSanadrad of 00_Shared.sql) that the inventory library makes through SanadData, and the columns of
-- a voucher row that only they use. Loaded by with-server.sh after database/.

ALTER TABLE tblSanadrad ADD GSubDetailIDVAT uniqueidentifier NULL, AccKind tinyint NOT NULL DEFAULT 0
GO

-- A new voucher numbered next in its year; given the id of an existing one, that voucher is written anew
CREATE PROCEDURE usp_SanadInsert
    @GSanadID uniqueidentifier,
    @SanadDate nvarchar(10),
    @SanadDesc nvarchar(500),
    @OperKind int,
    @GOperID uniqueidentifier,
    @FinancialYear int
AS
BEGIN
    IF EXISTS (SELECT 1 FROM tblSanad WHERE GSanadID = @GSanadID)
    BEGIN
        DELETE FROM tblSanadrad WHERE GSanadID = @GSanadID
        UPDATE tblSanad SET SanadDate = @SanadDate, SanadDesc = @SanadDesc, OperKind = @OperKind, GOperID = @GOperID, FinancialYear = @FinancialYear
        WHERE GSanadID = @GSanadID
    END
    ELSE
    BEGIN
        SET @GSanadID = NEWID()
        INSERT INTO tblSanad (GSanadID, SanadNo, SanadDate, SanadDesc, OperKind, GOperID, FinancialYear)
        SELECT @GSanadID, ISNULL(MAX(SanadNo), 0) + 1, @SanadDate, @SanadDesc, @OperKind, @GOperID, @FinancialYear
        FROM tblSanad WHERE FinancialYear = @FinancialYear
    END
    SELECT @GSanadID
END
GO

CREATE PROCEDURE usp_SanadradInsert
    @GSanadID uniqueidentifier,
    @GAccID uniqueidentifier,
    @GSubDetailID uniqueidentifier,
    @GSubDetailID5 uniqueidentifier,
    @GSubDetailID6 uniqueidentifier,
    @GSubDetailIDVAT uniqueidentifier,
    @AccKind tinyint,
    @Debit decimal(18, 2),
    @Credit decimal(18, 2),
    @GCurrencyTypeID uniqueidentifier,
    @CurrencyPrice decimal(18, 4),
    @CurrencyRate decimal(18, 4),
    @Description nvarchar(500)
AS
    INSERT INTO tblSanadrad (GSanadID, GAccID, GSubDetailID, GSubDetailID5, GSubDetailID6, GSubDetailIDVAT, AccKind, Debit, Credit,
        GCurrencyTypeID, CurrencyPrice, CurrencyRate, Description)
    VALUES (@GSanadID, @GAccID, @GSubDetailID, @GSubDetailID5, @GSubDetailID6, @GSubDetailIDVAT, @AccKind, @Debit, @Credit,
        @GCurrencyTypeID, @CurrencyPrice, @CurrencyRate, @Description)
GO

CREATE PROCEDURE usp_SanadDelete
    @GSanadID uniqueidentifier
AS
BEGIN
    DELETE FROM tblSanadrad WHERE GSanadID = @GSanadID
    DELETE FROM tblSanad WHERE GSanadID = @GSanadID
END
GO

CREATE PROCEDURE usp_SanadDeleteByGOperID
    @GOperID uniqueidentifier,
    @OperKind int
AS
BEGIN
    DELETE FROM tblSanadrad WHERE GSanadID IN (SELECT GSanadID FROM tblSanad WHERE GOperID = @GOperID AND OperKind = @OperKind)
    DELETE FROM tblSanad WHERE GOperID = @GOperID AND OperKind = @OperKind
END
GO

-- Merges the rows of a voucher on the same side of the same accounts, currency and description into one
CREATE PROCEDURE usp_ConvertTajmieSanadByGuid
    @GSanadID uniqueidentifier
AS
BEGIN
    SELECT GAccID, GSubDetailID, GSubDetailID5, GSubDetailID6, GSubDetailIDVAT, AccKind, SUM(Debit) AS Debit, SUM(Credit) AS Credit,
        GCurrencyTypeID, SUM(CurrencyPrice) AS CurrencyPrice, CurrencyRate, Description
    INTO #Merged
    FROM tblSanadrad WHERE GSanadID = @GSanadID
    GROUP BY GAccID, GSubDetailID, GSubDetailID5, GSubDetailID6, GSubDetailIDVAT, AccKind, GCurrencyTypeID, CurrencyRate, Description,
        CASE WHEN Debit <> 0 THEN 1 ELSE 0 END
    DELETE FROM tblSanadrad WHERE GSanadID = @GSanadID
    INSERT INTO tblSanadrad (GSanadID, GAccID, GSubDetailID, GSubDetailID5, GSubDetailID6, GSubDetailIDVAT, AccKind, Debit, Credit,
        GCurrencyTypeID, CurrencyPrice, CurrencyRate, Description)
    SELECT @GSanadID, GAccID, GSubDetailID, GSubDetailID5, GSubDetailID6, GSubDetailIDVAT, AccKind, Debit, Credit,
        GCurrencyTypeID, CurrencyPrice, CurrencyRate, Description
    FROM #Merged
    DROP TABLE #Merged
END
GO
