-- Rows the catalogue server's jobs read, for a database made from catalog_server.sql. One batch,
-- run like that file (CatalogServer.exe --schema catalog_codes.sql).
-- Codes (CatalogCodes): map types C101 and media types C102 (VALUE is the byte/char stored in
-- packages; TAG is what the vendor resolvers give: C102 the type, C101 "Category:TypeChar", UKHO's
-- category being the element after <Digital>/<Paper> in its catalogue file); codes and values are
-- the ship's (Catalog.Client client_storage.sql), as packages carry the value,
-- message types C201 (VALUE 101-199 map catalogues, 201-299 inventory, 301-399 notices),
-- user types C202, scheduler types C204 and scheduler states C205.
-- Mail templates: files in the "template" repository: the deploy mail (220) and the catalogue
-- update's mails: found (410), change set started (420) and completed (430), failed (440).

INSERT INTO SVC.TB_CFG_CODE_CATEGORY (CAT_CD, NAME, IS_DELETED) VALUES
('C101', 'map', 'N'), ('C102', 'media', 'N'), ('C201', 'message', 'N'), ('C202', 'user', 'N'), ('C204', 'scheduler', 'N'), ('C205', 'status', 'N');

INSERT INTO SVC.TB_CFG_CODE (CODE, CAT_CD, NAME, VALUE, TAG, IS_DELETED) VALUES
('101', 'C101', 'AVCS', '1', 'ENC:D', 'N'), ('102', 'C101', 'ARCS', '2', 'ARCS:D', 'N'), ('103', 'C101', 'E_NP', '3', 'E_NP:D', 'N'),
('104', 'C101', 'ADP_TT', '4', 'ADP_TT:D', 'N'), ('105', 'C101', 'ADP_LIGHTS', '5', 'ADP_LIGHTS:D', 'N'), ('106', 'C101', 'ADRS2', '6', 'ADRS2:D', 'N'),
('107', 'C101', 'ADRS1345', '7', 'ADRS1345:D', 'N'), ('108', 'C101', 'ADRS6', '8', 'ADRS6:D', 'N'),
('121', 'C101', 'ATT', '21', 'ATT:P', 'N'), ('122', 'C101', 'ALL', '22', 'ALL:P', 'N'), ('123', 'C101', 'ALRS', '23', 'ALRS:P', 'N'),
('124', 'C101', 'ASD', '24', 'ASD:P', 'N'), ('126', 'C101', 'ADMIRALTY', '26', 'ADMIRALTY:P', 'N'),
('201', 'C101', 'Korea', '31', 'Korea:P', 'N'), ('301', 'C101', 'Japan', '41', 'Japan:P', 'N'),
('401', 'C101', 'Australia', '51', 'Australia:P', 'N'), ('501', 'C101', 'US', '61', 'US:P', 'N'),
('601', 'C101', 'Domestic', '71', 'Domestic:P', 'N'), ('602', 'C101', 'Foreign', '72', 'Foreign:P', 'N'),
('603', 'C101', 'UKHO misc', '73', 'UKHO_MISC:P', 'N'), ('604', 'C101', 'Korea misc', '74', 'KOREA_MISC:P', 'N'),
('605', 'C101', 'JCG misc', '75', 'JCG_MISC:P', 'N'), ('606', 'C101', 'AUS misc', '76', 'AUS_MISC:P', 'N'),
('607', 'C101', 'FAA misc', '77', 'FAA_MISC:P', 'N'),
('100', 'C102', 'Unknown', 'U', NULL, 'N'), ('102', 'C102', 'Digital', 'D', 'Digital', 'N'), ('103', 'C102', 'Paper', 'P', 'Paper', 'N');

INSERT INTO SVC.TB_CFG_CODE (CODE, CAT_CD, NAME, VALUE, IS_DELETED) VALUES
('101', 'C201', 'UKHO', '101', 'N'), ('102', 'C201', 'Korea', '102', 'N'), ('103', 'C201', 'Japan', '103', 'N'),
('104', 'C201', 'Australia', '104', 'N'), ('105', 'C201', 'US', '105', 'N'), ('110', 'C201', 'Domestic', '110', 'N'),
('120', 'C201', 'Foreign', '120', 'N'), ('130', 'C201', 'UKHO misc', '130', 'N'), ('140', 'C201', 'Korea misc', '140', 'N'),
('150', 'C201', 'JCG misc', '150', 'N'), ('160', 'C201', 'AUS misc', '160', 'N'), ('170', 'C201', 'FAA misc', '170', 'N'),
('201', 'C201', 'Inventory', '201', 'N'), ('301', 'C201', 'System notice', '301', 'N'), ('304', 'C201', 'Customer notice', '304', 'N'),
('305', 'C201', 'Ship notice', '305', 'N'),
('101', 'C202', 'Catalogue', '1', 'N'), ('102', 'C202', 'Ship owner', '2', 'N'), ('103', 'C202', 'IMO', '3', 'N'), ('104', 'C202', 'Ship', '4', 'N'),
('101', 'C204', 'JIT', '1', 'N'), ('102', 'C204', 'Scheduled', '2', 'N'), ('103', 'C204', 'Periodic', '3', 'N'),
('100', 'C205', 'None', '0', 'N'), ('101', 'C205', 'Wait', '1', 'N'), ('102', 'C205', 'Prepare', '2', 'N'), ('103', 'C205', 'Sending', '3', 'N'),
('201', 'C205', 'Completed', '4', 'N'), ('301', 'C205', 'Merged', '5', 'N'), ('901', 'C205', 'Partly failed', '8', 'N'), ('902', 'C205', 'Failed', '9', 'N');

INSERT INTO SVC.TB_CFG_MAIL_TEMPLATE (MAIL_TYPE, TEMPLATE_NM, IN_USE) VALUES ('220', 'deploy.xml', 'Y'),
('410', 'catalog_update.xml', 'Y'), ('420', 'catalog_update_start.xml', 'Y'), ('430', 'catalog_update_complete.xml', 'Y'),
('440', 'catalog_update_failure.xml', 'Y');
