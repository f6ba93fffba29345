-- Schema of the MySQL/MariaDB inbox that MySqlDatabaseChannel reads and writes through its two
-- stored procedures (the channel's default ReadStoredProcedureName and WriteStoredProcedureName).
-- A client inserts requests into TrxChannelRequest; the read procedure hands out the oldest one not
-- read yet, one row per call; the write procedure stores each response in TrxChannelResponse.
-- Column names are the database parameter names that LibUcfeService's MySQL inbox (008
-- CfeMessageHandler.CreateMySqlChannel) maps to the message: pCfeType the message type, the others
-- the ISO 8583 fields (pPan field 2, the UUID; pStan field 11, the request id; ...).

CREATE TABLE IF NOT EXISTS TrxChannelRequest (
  Id INT AUTO_INCREMENT PRIMARY KEY,
  pCfeType INT NOT NULL,
  pPan VARCHAR(36) NULL,
  pProcessingCode VARCHAR(6) NULL,
  pTransactionAmount VARCHAR(20) NULL,
  pAmountSettlement VARCHAR(20) NULL,
  pStan VARCHAR(20) NULL,
  pTime VARCHAR(6) NULL,
  pDate VARCHAR(8) NULL,
  pResponseCode TEXT NULL,
  pReferenceCode VARCHAR(20) NULL,
  pTerminalId VARCHAR(20) NULL,
  pMerchantId VARCHAR(20) NULL,
  pLocationName TEXT NULL,
  pAdditionalResponseData TEXT NULL,
  pTrackII TEXT NULL,
  pServicePaymentData46 TEXT NULL,
  pAdditionalData TEXT NULL,
  pAdditionalPrivateData TEXT NULL,
  pCurrency TEXT NULL,
  pExtRefField50 TEXT NULL,
  pPin LONGBLOB NULL,
  pSecurity TEXT NULL,
  pExtraAmounts TEXT NULL,
  pCurrencySettlement TEXT NULL,
  pSenderName TEXT NULL,
  pPos LONGTEXT NULL,
  pDataIds TEXT NULL,
  pAdditionalNationalData TEXT NULL,
  Leido DATETIME NULL
);

CREATE TABLE IF NOT EXISTS TrxChannelResponse (
  Id INT AUTO_INCREMENT PRIMARY KEY,
  pCfeType INT NULL,
  pPan VARCHAR(36) NULL,
  pProcessingCode VARCHAR(6) NULL,
  pTransactionAmount VARCHAR(20) NULL,
  pAmountSettlement VARCHAR(20) NULL,
  pStan VARCHAR(20) NULL,
  pTime VARCHAR(6) NULL,
  pDate VARCHAR(8) NULL,
  pResponseCode TEXT NULL,
  pReferenceCode VARCHAR(20) NULL,
  pTerminalId VARCHAR(20) NULL,
  pMerchantId VARCHAR(20) NULL,
  pLocationName TEXT NULL,
  pAdditionalResponseData TEXT NULL,
  pTrackII TEXT NULL,
  pServicePaymentData46 TEXT NULL,
  pAdditionalData TEXT NULL,
  pAdditionalPrivateData TEXT NULL,
  pCurrency TEXT NULL,
  pExtRefField50 TEXT NULL,
  pPin LONGBLOB NULL,
  pSecurity TEXT NULL,
  pExtraAmounts TEXT NULL,
  pCurrencySettlement TEXT NULL,
  pSenderName TEXT NULL,
  pPos LONGTEXT NULL,
  pDataIds TEXT NULL,
  pAdditionalNationalData TEXT NULL
);

DELIMITER //

CREATE OR REPLACE PROCEDURE TrxChannelReadMessage()
BEGIN
  DECLARE vId INT DEFAULT NULL;
  SELECT Id INTO vId FROM TrxChannelRequest WHERE Leido IS NULL ORDER BY Id LIMIT 1 FOR UPDATE;
  UPDATE TrxChannelRequest SET Leido = NOW() WHERE Id = vId;
  SELECT pCfeType, pPan, pProcessingCode, pTransactionAmount, pAmountSettlement, pStan, pTime,
         pDate, pResponseCode, pReferenceCode, pTerminalId, pMerchantId, pLocationName,
         pAdditionalResponseData, pTrackII, pServicePaymentData46, pAdditionalData,
         pAdditionalPrivateData, pCurrency, pExtRefField50, pPin, pSecurity, pExtraAmounts,
         pCurrencySettlement, pSenderName, pPos, pDataIds, pAdditionalNationalData
    FROM TrxChannelRequest WHERE Id = vId;
END//

CREATE OR REPLACE PROCEDURE TrxChannelWriteMessage(
  IN _pCfeType INT, IN _pPan VARCHAR(36), IN _pProcessingCode VARCHAR(6),
  IN _pTransactionAmount VARCHAR(20), IN _pAmountSettlement VARCHAR(20), IN _pStan VARCHAR(20),
  IN _pTime VARCHAR(6), IN _pDate VARCHAR(8), IN _pResponseCode TEXT,
  IN _pReferenceCode VARCHAR(20), IN _pTerminalId VARCHAR(20), IN _pMerchantId VARCHAR(20),
  IN _pLocationName TEXT, IN _pAdditionalResponseData TEXT, IN _pTrackII TEXT,
  IN _pServicePaymentData46 TEXT, IN _pAdditionalData TEXT, IN _pAdditionalPrivateData TEXT,
  IN _pCurrency TEXT, IN _pExtRefField50 TEXT, IN _pPin LONGBLOB, IN _pSecurity TEXT,
  IN _pExtraAmounts TEXT, IN _pCurrencySettlement TEXT, IN _pSenderName TEXT, IN _pPos LONGTEXT,
  IN _pDataIds TEXT, IN _pAdditionalNationalData TEXT)
BEGIN
  INSERT INTO TrxChannelResponse (pCfeType, pPan, pProcessingCode, pTransactionAmount, pAmountSettlement, pStan, pTime, pDate,
    pResponseCode, pReferenceCode, pTerminalId, pMerchantId, pLocationName,
    pAdditionalResponseData, pTrackII, pServicePaymentData46, pAdditionalData,
    pAdditionalPrivateData, pCurrency, pExtRefField50, pPin, pSecurity, pExtraAmounts,
    pCurrencySettlement, pSenderName, pPos, pDataIds, pAdditionalNationalData)
  VALUES (_pCfeType, _pPan, _pProcessingCode, _pTransactionAmount, _pAmountSettlement, _pStan, _pTime,
    _pDate, _pResponseCode, _pReferenceCode, _pTerminalId, _pMerchantId, _pLocationName,
    _pAdditionalResponseData, _pTrackII, _pServicePaymentData46, _pAdditionalData,
    _pAdditionalPrivateData, _pCurrency, _pExtRefField50, _pPin, _pSecurity, _pExtraAmounts,
    _pCurrencySettlement, _pSenderName, _pPos, _pDataIds, _pAdditionalNationalData);
END//

DELIMITER ;
