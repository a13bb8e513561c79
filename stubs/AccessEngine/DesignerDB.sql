-- Made-up device catalogue for the Access stand-in (tests and example): the tables and columns
-- that the catalogue mappers query, with a few invented items. Brand 1 and 2; markets UK and DE.
CREATE TABLE tblBrandToItemCode (ItemCode TEXT, Brand INT);
CREATE TABLE tblMarketAvailability (ItemCode TEXT, Enabled_UK BIT, Enabled_BE BIT, Enabled_DE BIT, Enabled_ESP BIT, Enabled_IT BIT, Enabled_NOR BIT);
CREATE TABLE tblPanelCompatability (ItemCode TEXT, IsID50Compatible BIT, IsID60Compatible BIT, IsID2000Compatible BIT, IsID3000Compatible BIT, IsPearlCompatible BIT, IsXLS80eCompatible BIT);
CREATE TABLE tblDescriptions (ItemCode TEXT, Description_UK TEXT, Description_FR TEXT, Description_NL TEXT, Description_DE TEXT, Description_ESP TEXT, Description_SWE TEXT, Description_IT TEXT,
  Details_UK TEXT, Details_FR TEXT, Details_NL TEXT, Details_DE TEXT, Details_ESP TEXT, Details_SWE TEXT, Details_IT TEXT);
CREATE TABLE tblPartNumbers (ItemCode TEXT, PartNumber_UK TEXT, PartNumber_BE TEXT, PartNumber_DE TEXT, PartNumber_IT TEXT, PartNumber_ESP TEXT, PartNumber_NOR TEXT);
CREATE TABLE tblImageLocations (ItemCode TEXT, ImagePath TEXT);
CREATE TABLE tblAuxiliaries (ItemCode TEXT, ValidQuantity INT, QuiescentCurrentTypical DOUBLE, QuiescentCurrentWorst DOUBLE, AlarmCurrentTypical DOUBLE, AlarmCurrentWorst DOUBLE, RequiredAddition BIT);
CREATE TABLE tblExternalEquipment (ItemCode TEXT, ValidQuantity INT, QuiescentCurrentTypical DOUBLE, QuiescentCurrentWorst DOUBLE, AlarmCurrentTypical DOUBLE, AlarmCurrentWorst DOUBLE, RequiredAddition BIT);
CREATE TABLE tblPeripherals (ItemCode TEXT, ValidQuantity INT, QuiescentCurrentTypical DOUBLE, QuiescentCurrentWorst DOUBLE, AlarmCurrentTypical DOUBLE, AlarmCurrentWorst DOUBLE);
CREATE TABLE tblBatteries (ItemCode TEXT, Voltage DOUBLE, SizeAH DOUBLE);
CREATE TABLE tblBoosters (ItemCode TEXT, SupplyVoltage DOUBLE, MaxOutputCurrent DOUBLE, DutyFactor DOUBLE, LoopCardVoltageDrop DOUBLE, LoopCardResistance DOUBLE,
  QuiescentCurrentTypical DOUBLE, QuiescentCurrentWorst DOUBLE, IsolatorImpedanceTypical DOUBLE, IsolatorImpedanceWorst DOUBLE);
CREATE TABLE tblEquipment (ItemCode TEXT, Protocol TEXT, Category TEXT, IsolatorSwitchable BIT, SupportsRemoteLED BIT, NumberOfAddressesMOD INT, NumberOfAddressesSEN INT,
  QuiescentCurrentTypical DOUBLE, QuiescentCurrentWorst DOUBLE, AlarmCurrentTypical DOUBLE, AlarmCurrentWorst DOUBLE,
  InternalRedLEDCurrentTypical DOUBLE, InternalRedLEDCurrentWorst DOUBLE, InternalGreenLEDCurrentTypical DOUBLE, InternalGreenLEDCurrentWorst DOUBLE,
  InternalYellowLEDCurrentTypical DOUBLE, InternalYellowLEDCurrentWorst DOUBLE, IsolatorImpedanceTypical DOUBLE, IsolatorImpedanceWorst DOUBLE, ValidQuantity INT);
CREATE TABLE tblLibs (ItemCode TEXT, IsAnExpansionBoard BIT, QuiesCurrentDraw DOUBLE, AlarmCurrentDraw DOUBLE, CurrentLimitQuies DOUBLE, CurrentLimitAlarm DOUBLE,
  MinAllowedEOLVoltageTypical DOUBLE, MinAllowedEOLVoltageWorst DOUBLE, MaxResistanceForNormCommunicationTypical DOUBLE, MaxResistanceForNormCommunicationWorst DOUBLE,
  MaxResistanceForDualDeviceDetectionTypical DOUBLE, MaxResistanceForDualDeviceDetectionWorst DOUBLE, LoopCardVoltageDropTypical DOUBLE, LoopCardVoltageDropWorst DOUBLE,
  LoopCardResistanceTypical DOUBLE, LoopCardResistanceWorst DOUBLE);
CREATE TABLE tblPanels (ItemCode TEXT, PanelModel TEXT, PanelProtocol TEXT, LIB1ItemCode TEXT, LIB2ItemCode TEXT, LIB3ItemCode TEXT, LIB4ItemCode TEXT, PSUItemCode TEXT,
  IntrinsicQuiescentCurrent DOUBLE, IntrinsicAlarmCurrent DOUBLE, MinSystemSupplyVoltage DOUBLE, MaxSounderOutput DOUBLE, MaxAuxOutCurrent DOUBLE, MaxNumberOfLoops INT,
  MaxNumberLoopAddresses INT, MaxNumberCLIPAddresses INT, MaxNumberBoosters INT, MaxNumberLoopLEDsInAlarm INT, MaxOnBoardSounders INT);
CREATE TABLE tblDutyFactors (ItemCode TEXT, CLIPAlarmPollingDutyFactor DOUBLE, CLIPQuiescentPollingDutyFactor DOUBLE, OpalAquiescentPollingDutyFactor DOUBLE,
  OpalAalarmPollingDutyFactor DOUBLE, OpalAMaxCLIP INT, OpalBquiescentPollingDutyFactor DOUBLE, OpalBalarmPollingDutyFactor DOUBLE, OpalBMaxCLIP INT,
  OpalCquiescentPollingDutyFactor DOUBLE, OpalCalarmPollingDutyFactor DOUBLE, OpalCMaxCLIP INT);
CREATE TABLE tblPSUs (ItemCode TEXT, Klce DOUBLE, I1 DOUBLE, Kpce1 DOUBLE, I2 DOUBLE, Kpce2 DOUBLE, I3 DOUBLE, Kpce3 DOUBLE, MaxBatterySize DOUBLE, ChargeCurrent DOUBLE,
  MaxAlarmCurrent DOUBLE, MaxQuiescentCurrent DOUBLE, BackBox TEXT);
CREATE TABLE tblSounderCurrents (ID INTEGER PRIMARY KEY, ItemCode TEXT, Tone INT, LowVolTypical DOUBLE, LowVolWorst DOUBLE, MedVolTypical DOUBLE, MedVolWorst DOUBLE,
  HighVolTypical DOUBLE, HighVolWorst DOUBLE);

-- Panels: P-50 (ID50, UK and DE) and P-3000 (ID3000_Opal, UK only), both with PSU-1 and LIB-1.
INSERT INTO tblPanels VALUES ('P-50', 'ID50', 'Opal', 'LIB-1', NULL, NULL, NULL, 'PSU-1', 0.1, 0.2, 19.5, 1.0, 0.5, 2, 250, 32, 4, 20, 2);
INSERT INTO tblPanels VALUES ('P-3000', 'ID3000_Opal', 'Opal', 'LIB-1', NULL, NULL, NULL, 'PSU-1', 0.15, 0.3, 20.0, 2.0, 1.0, 8, 250, 99, 8, 20, 4);
INSERT INTO tblDutyFactors VALUES ('P-50', 0.05, 0.01, 0.02, 0.03, 30, 0.02, 0.04, 99, 0.02, 0.06, 99);
INSERT INTO tblDutyFactors VALUES ('P-3000', 0.05, 0.01, 0.02, 0.07, 20, 0.02, 0.08, 40, 0.02, 0.09, 99);
INSERT INTO tblPSUs VALUES ('PSU-1', 1.1, 0.5, 1.2, 1.0, 1.3, 2.0, 1.4, 38, 1.5, 3.0, 1.0, 'BB-1');
INSERT INTO tblLibs VALUES ('LIB-1', 0, 0.01, 0.02, 0.4, 0.5, 17.0, 16.0, 40, 30, 60, 50, 0.8, 1.0, 2.0, 2.5);
INSERT INTO tblBatteries VALUES ('BAT-7', 12, 7);
INSERT INTO tblBatteries VALUES ('BAT-38', 12, 38);
INSERT INTO tblBoosters VALUES ('002-629', 24, 0.5, 0.95, 0.7, 1.5, 0.002, 0.003, 0.1, 0.2);
-- Loop devices: detector, call point, sounder, module, isolator (ID3000 only) and a brand 2 detector.
INSERT INTO tblEquipment VALUES ('DET-1', 'Opal', 'SEN', 1, 1, 0, 1, 0.0002, 0.0004, 0.003, 0.005, 0.003, 0.004, 0.002, 0.003, 0.001, 0.002, 0.1, 0.2, 250);
INSERT INTO tblEquipment VALUES ('CAL-1', 'CLIP', 'CAL', 0, 0, 0, 1, 0.0001, 0.0002, 0.002, 0.004, 0.003, 0.004, 0, 0, 0, 0, 0.1, 0.2, 250);
INSERT INTO tblEquipment VALUES ('SND-1', 'Opal', 'SND', 1, 0, 1, 0, 0.0003, 0.0005, 0.01, 0.02, 0, 0, 0, 0, 0, 0, 0.1, 0.2, 250);
INSERT INTO tblEquipment VALUES ('MOD-1', 'Opal', 'MOD', 0, 0, 2, 0, 0.0004, 0.0006, 0.004, 0.006, 0.003, 0.004, 0, 0, 0, 0, 0.1, 0.2, 125);
INSERT INTO tblEquipment VALUES ('ISO-1', 'Opal', 'ISO', 0, 0, 0, 0, 0.0001, 0.0001, 0.0001, 0.0001, 0, 0, 0, 0, 0, 0, 0.05, 0.1, 125);
INSERT INTO tblEquipment VALUES ('DET-2', 'Opal', 'SEN', 1, 1, 0, 1, 0.0002, 0.0004, 0.003, 0.005, 0.003, 0.004, 0, 0, 0, 0, 0.1, 0.2, 250);
INSERT INTO tblSounderCurrents VALUES (1, 'SND-1', 1, 0.004, 0.005, 0.006, 0.007, 0.008, 0.009);
INSERT INTO tblSounderCurrents VALUES (2, 'SND-1', 2, 0.005, 0.006, 0.007, 0.008, 0.009, 0.010);
INSERT INTO tblPeripherals VALUES ('PER-1', 4, 0.01, 0.02, 0.03, 0.04);
INSERT INTO tblAuxiliaries VALUES ('AUX-1', 2, 0.02, 0.03, 0.05, 0.06, 0);
INSERT INTO tblExternalEquipment VALUES ('EXT-1', 3, 0.03, 0.04, 0.07, 0.08, 0);

INSERT INTO tblBrandToItemCode VALUES ('P-50', 1), ('P-3000', 1), ('PSU-1', 1), ('LIB-1', 1), ('BAT-7', 1), ('BAT-38', 1), ('002-629', 1),
  ('DET-1', 1), ('CAL-1', 1), ('SND-1', 1), ('MOD-1', 1), ('ISO-1', 1), ('DET-2', 2), ('PER-1', 1), ('AUX-1', 1), ('EXT-1', 1);
-- Everything is sold in the UK; P-3000, BAT-38 and SND-1 are not sold in Germany.
INSERT INTO tblMarketAvailability VALUES ('P-50', 1, 0, 1, 0, 0, 0), ('P-3000', 1, 0, 0, 0, 0, 0), ('PSU-1', 1, 0, 1, 0, 0, 0), ('LIB-1', 1, 0, 1, 0, 0, 0),
  ('BAT-7', 1, 0, 1, 0, 0, 0), ('BAT-38', 1, 0, 0, 0, 0, 0), ('002-629', 1, 0, 1, 0, 0, 0), ('DET-1', 1, 0, 1, 0, 0, 0), ('CAL-1', 1, 0, 1, 0, 0, 0),
  ('SND-1', 1, 0, 0, 0, 0, 0), ('MOD-1', 1, 0, 1, 0, 0, 0), ('ISO-1', 1, 0, 1, 0, 0, 0), ('DET-2', 1, 0, 1, 0, 0, 0), ('PER-1', 1, 0, 1, 0, 0, 0),
  ('AUX-1', 1, 0, 1, 0, 0, 0), ('EXT-1', 1, 0, 1, 0, 0, 0);
-- Everything fits ID50 and ID3000 panels except ISO-1 (ID3000 only).
INSERT INTO tblPanelCompatability VALUES ('PSU-1', 1, 0, 0, 1, 0, 0), ('LIB-1', 1, 0, 0, 1, 0, 0), ('BAT-7', 1, 0, 0, 1, 0, 0), ('BAT-38', 1, 0, 0, 1, 0, 0),
  ('002-629', 1, 0, 0, 1, 0, 0), ('DET-1', 1, 0, 0, 1, 0, 0), ('CAL-1', 1, 0, 0, 1, 0, 0), ('SND-1', 1, 0, 0, 1, 0, 0), ('MOD-1', 1, 0, 0, 1, 0, 0),
  ('ISO-1', 0, 0, 0, 1, 0, 0), ('DET-2', 1, 0, 0, 1, 0, 0), ('PER-1', 1, 0, 0, 1, 0, 0), ('AUX-1', 1, 0, 0, 1, 0, 0), ('EXT-1', 1, 0, 0, 1, 0, 0);
-- English and German texts; the other languages are left NULL.
INSERT INTO tblDescriptions (ItemCode, Description_UK, Description_DE, Details_UK, Details_DE) VALUES
  ('P-50', 'Two loop panel', 'Zweiringzentrale', 'Panel, 2 loops', 'Zentrale, 2 Ringe'),
  ('P-3000', 'Eight loop panel', 'Achtringzentrale', 'Panel, 8 loops', 'Zentrale, 8 Ringe'),
  ('PSU-1', 'Power supply', 'Netzteil', '3 A', '3 A'),
  ('LIB-1', 'Loop card', 'Ringkarte', 'One loop', 'Ein Ring'),
  ('BAT-7', 'Battery 7 Ah', 'Batterie 7 Ah', '12 V', '12 V'),
  ('BAT-38', 'Battery 38 Ah', 'Batterie 38 Ah', '12 V', '12 V'),
  ('DET-1', 'Optical detector', 'Optischer Melder', 'Smoke', 'Rauch'),
  ('CAL-1', 'Call point', 'Handmelder', 'Red', 'Rot'),
  ('SND-1', 'Sounder', 'Sirene', 'Red', 'Rot'),
  ('MOD-1', 'Input module', 'Eingangsmodul', 'Two inputs', 'Zwei Eingänge'),
  ('ISO-1', 'Isolator', 'Trenner', 'Loop isolator', 'Ringtrenner'),
  ('DET-2', 'Heat detector', 'Wärmemelder', 'Heat', 'Wärme'),
  ('PER-1', 'Repeater', 'Tableau', 'Display', 'Anzeige'),
  ('AUX-1', 'Relay board', 'Relaiskarte', 'Four relays', 'Vier Relais'),
  ('EXT-1', 'Door holder', 'Türhaftmagnet', '24 V', '24 V');
INSERT INTO tblPartNumbers (ItemCode, PartNumber_UK, PartNumber_DE) VALUES ('P-50', 'UK-P-50', 'DE-P-50'), ('P-3000', 'UK-P-3000', NULL),
  ('PSU-1', 'UK-PSU-1', 'DE-PSU-1'), ('LIB-1', 'UK-LIB-1', 'DE-LIB-1'), ('BAT-7', 'UK-BAT-7', 'DE-BAT-7'), ('BAT-38', 'UK-BAT-38', NULL),
  ('DET-1', 'UK-DET-1', 'DE-DET-1'), ('CAL-1', 'UK-CAL-1', 'DE-CAL-1'), ('SND-1', 'UK-SND-1', NULL), ('MOD-1', 'UK-MOD-1', 'DE-MOD-1'),
  ('ISO-1', 'UK-ISO-1', 'DE-ISO-1'), ('DET-2', 'UK-DET-2', 'DE-DET-2'), ('PER-1', 'UK-PER-1', 'DE-PER-1'), ('AUX-1', 'UK-AUX-1', 'DE-AUX-1'),
  ('EXT-1', 'UK-EXT-1', 'DE-EXT-1');
INSERT INTO tblImageLocations VALUES ('DET-1', 'Images/DET-1.png');
