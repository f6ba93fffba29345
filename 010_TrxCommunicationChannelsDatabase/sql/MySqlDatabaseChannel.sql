-- Schema of the MySQL/MariaDB inbox that MySqlDatabaseChannel reads and writes through its two
-- stored procedures (the channel's default ReadStoredProcedureName and WriteStoredProcedureName).
-- A client inserts requests into TrxChannelRequest; the read procedure hands out the oldest one not
-- read yet, one row per call; the write procedure stores each response in TrxChannelResponse.
-- Column names are the database parameter names that a MessageToDatabaseSink maps to fields.

CREATE TABLE IF NOT EXISTS TrxChannelRequest (
  Id INT AUTO_INCREMENT PRIMARY KEY,
  TipoMsj INT NOT NULL,
  UUID VARCHAR(36) NULL,
  TipoCfe VARCHAR(3) NULL,
  Serie VARCHAR(2) NULL,
  NumeroCfe VARCHAR(7) NULL,
  IdReq VARCHAR(20) NULL,
  FechaReq VARCHAR(8) NULL,
  HoraReq VARCHAR(6) NULL,
  CodTerminal VARCHAR(20) NULL,
  CodComercio VARCHAR(20) NULL,
  RutEmisor VARCHAR(12) NULL,
  Impresora VARCHAR(100) NULL,
  EmailEnvioPdfReceptor VARCHAR(200) NULL,
  Adenda TEXT NULL,
  Xml LONGTEXT NULL,
  Leido DATETIME NULL
);

CREATE TABLE IF NOT EXISTS TrxChannelResponse (
  Id INT AUTO_INCREMENT PRIMARY KEY,
  IdReq VARCHAR(20) NULL,
  TipoMsj INT NULL,
  TipoCfe VARCHAR(3) NULL,
  Serie VARCHAR(2) NULL,
  FechaReq VARCHAR(8) NULL,
  HoraReq VARCHAR(6) NULL,
  CodRta VARCHAR(3) NULL,
  MensajeRta TEXT NULL,
  CodTerminal VARCHAR(20) NULL,
  CodComercio VARCHAR(20) NULL,
  IdCae VARCHAR(20) NULL,
  CaeNroDesde VARCHAR(10) NULL,
  CaeNroHasta VARCHAR(10) NULL,
  VencimientoCae VARCHAR(10) NULL,
  RangoDesde VARCHAR(10) NULL,
  RangoHasta VARCHAR(10) NULL,
  UUID VARCHAR(36) NULL,
  NumeroCfe VARCHAR(7) NULL,
  Xml LONGTEXT NULL,
  DatosQR TEXT NULL,
  ImagenQR LONGBLOB NULL,
  CodigoSeguridad VARCHAR(10) NULL,
  RutEmisor VARCHAR(12) NULL,
  FechaHoraRta VARCHAR(30) NULL,
  EstadoSituacion TEXT NULL,
  Impresora VARCHAR(100) NULL,
  RechCom TEXT NULL,
  EmailEnvioPdfReceptor VARCHAR(200) NULL,
  Adenda TEXT NULL
);

DELIMITER //

CREATE OR REPLACE PROCEDURE TrxChannelReadMessage()
BEGIN
  DECLARE vId INT DEFAULT NULL;
  SELECT Id INTO vId FROM TrxChannelRequest WHERE Leido IS NULL ORDER BY Id LIMIT 1 FOR UPDATE;
  UPDATE TrxChannelRequest SET Leido = NOW() WHERE Id = vId;
  SELECT TipoMsj, UUID, TipoCfe, Serie, NumeroCfe, IdReq, FechaReq, HoraReq, CodTerminal, CodComercio,
         RutEmisor, Impresora, EmailEnvioPdfReceptor, Adenda, Xml
    FROM TrxChannelRequest WHERE Id = vId;
END//

CREATE OR REPLACE PROCEDURE TrxChannelWriteMessage(
  IN _IdReq VARCHAR(20), IN _TipoMsj INT, IN _TipoCfe VARCHAR(3), IN _Serie VARCHAR(2),
  IN _FechaReq VARCHAR(8), IN _HoraReq VARCHAR(6), IN _CodRta VARCHAR(3), IN _MensajeRta TEXT,
  IN _CodTerminal VARCHAR(20), IN _CodComercio VARCHAR(20), IN _IdCae VARCHAR(20),
  IN _CaeNroDesde VARCHAR(10), IN _CaeNroHasta VARCHAR(10), IN _VencimientoCae VARCHAR(10),
  IN _RangoDesde VARCHAR(10), IN _RangoHasta VARCHAR(10), IN _UUID VARCHAR(36), IN _NumeroCfe VARCHAR(7),
  IN _Xml LONGTEXT, IN _DatosQR TEXT, IN _ImagenQR LONGBLOB, IN _CodigoSeguridad VARCHAR(10),
  IN _RutEmisor VARCHAR(12), IN _FechaHoraRta VARCHAR(30), IN _EstadoSituacion TEXT,
  IN _Impresora VARCHAR(100), IN _RechCom TEXT, IN _EmailEnvioPdfReceptor VARCHAR(200), IN _Adenda TEXT)
BEGIN
  INSERT INTO TrxChannelResponse (IdReq, TipoMsj, TipoCfe, Serie, FechaReq, HoraReq, CodRta, MensajeRta,
    CodTerminal, CodComercio, IdCae, CaeNroDesde, CaeNroHasta, VencimientoCae, RangoDesde, RangoHasta, UUID,
    NumeroCfe, Xml, DatosQR, ImagenQR, CodigoSeguridad, RutEmisor, FechaHoraRta, EstadoSituacion, Impresora,
    RechCom, EmailEnvioPdfReceptor, Adenda)
  VALUES (_IdReq, _TipoMsj, _TipoCfe, _Serie, _FechaReq, _HoraReq, _CodRta, _MensajeRta,
    _CodTerminal, _CodComercio, _IdCae, _CaeNroDesde, _CaeNroHasta, _VencimientoCae, _RangoDesde, _RangoHasta, _UUID,
    _NumeroCfe, _Xml, _DatosQR, _ImagenQR, _CodigoSeguridad, _RutEmisor, _FechaHoraRta, _EstadoSituacion, _Impresora,
    _RechCom, _EmailEnvioPdfReceptor, _Adenda);
END//

DELIMITER ;
