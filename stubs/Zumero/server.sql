-- Stands in for the hosted sync server's database (Zumero server, not to be had): ZumeroClient
-- builds the server database from this script the first time it is used.
-- users: the table the app's auth scheme names ({"scheme_type":"table","table":"users"}); passwords
-- are stored as the app sends them (Base64 of the UTF-8 text). partnerid ties a user to FSA_PARTNERS.
-- zumero_filters: a row of table tbl reaches a user only when tbl.col equals that user's user_col.
-- users and zumero_* tables stay on the server; every other table syncs to each client.
CREATE TABLE users (name TEXT PRIMARY KEY NOT NULL, password TEXT NOT NULL, partnerid INTEGER);
CREATE TABLE zumero_filters (tbl TEXT PRIMARY KEY NOT NULL, col TEXT NOT NULL, user_col TEXT NOT NULL);
CREATE TABLE FSA_ACTIVEINGREDIENT (
  ID INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL,
  PESTICIDEID INTEGER NOT NULL,
  ACTIVEINGREDIENT TEXT NOT NULL,
  CREATION_DATE TEXT NOT NULL,
  CREATED_BY TEXT NOT NULL,
  LAST_UPDATE_DATE TEXT NOT NULL,
  LAST_UPDATED_BY TEXT NOT NULL);
CREATE TABLE FSA_CONFIGURATION (
  ID INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL,
  ANDROID_VERSION TEXT,
  IOS_VERSION TEXT,
  CREATION_DATE TEXT,
  CREATED_BY TEXT,
  LAST_UPDATE_DATE TEXT,
  LAST_UPDATED_BY TEXT,
  IOS_BUILD_NUMBER TEXT,
  ANDROID_BUILD_NUMBER TEXT,
  SYNCINTERVAL INTEGER NOT NULL,
  DEFAULTBARCODESCANNER TEXT,
  UTCTIMEURL TEXT,
  ISOUTOFPOOLWEEKDELETEENABLED INTEGER);
CREATE TABLE FSA_ERRORTABLE (
  ID INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL,
  MESSAGE TEXT,
  STACKTRACE TEXT,
  SOURCE TEXT,
  CLASS TEXT,
  METHOD TEXT,
  LINENUMBER TEXT,
  USERID TEXT,
  DATETIME TEXT,
  APP_VERSION TEXT,
  OS TEXT,
  OS_VERSION TEXT,
  BUILD_NUMBER TEXT);
CREATE TABLE FSA_EXCEPTIONS (
  ID INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL,
  PARTNER_ID INTEGER,
  REC_DEL_DATE TEXT,
  MESSAGE TEXT,
  DSA_RANCH TEXT,
  NOAPPLICACION INTEGER,
  CREATION_DATE TEXT,
  CREATED_BY TEXT,
  LAST_UPDATE_DATE TEXT,
  LAST_UPDATED_By TEXT,
  TIMEZONEOFFSET TEXT,
  TIMEZONE TEXT);
CREATE TABLE FSA_INSPECTION_RECORDS (
  ID INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL,
  DSARANCH TEXT,
  INSPECTIONDATE TEXT,
  VALVE TEXT,
  HOOP INTEGER,
  SAMPLING_POINT INTEGER,
  SAMPLED_LEAF TEXT,
  PLAGUE_DISEASE_OR_CONDITION TEXT,
  QUANTITY_OR_VALUE INTEGER,
  TOTAL_SAMPLE_COUNT INTEGER,
  PHOTO BLOB,
  CREATED_BY TEXT,
  CREATION_DATE TEXT,
  LAST_UPDATED_BY TEXT,
  LAST_UPDATED_DATE TEXT,
  ALTERNATIVE_RANCH TEXT,
  ISRANCHAVAILABLE INTEGER,
  COMMENTS TEXT);
CREATE TABLE FSA_LANGUAGE_TRANSLATOR (
  ID INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL,
  ENGLISH_TEXT TEXT,
  SPANISH_TEXT TEXT,
  APPLICATION TEXT,
  PAGENAME TEXT,
  CREATION_DATE TEXT NOT NULL,
  CREATED_BY TEXT NOT NULL,
  LAST_UPDATE_DATE TEXT NOT NULL,
  "LAST_UPDATED-BY" TEXT NOT NULL);
CREATE TABLE FSA_METHODTYPE (
  ID INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL,
  MACHINERY TEXT,
  DESCRIPTION TEXT,
  CREATION_DATE TEXT,
  CREATED_BY TEXT,
  LAST_UPDATE_DATE TEXT,
  LAST_UPDATED_BY TEXT);
CREATE TABLE FSA_MOBJOBS (
  ID INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL,
  JOB TEXT NOT NULL,
  DSARANCH TEXT NOT NULL,
  LANDTYPE TEXT NOT NULL,
  ORGANICNUMBER TEXT,
  BLOCK TEXT NOT NULL,
  VARIETY TEXT NOT NULL,
  APPLICATION TEXT NOT NULL,
  TIMING TEXT NOT NULL,
  COMPANY TEXT NOT NULL,
  CREATION_DATE TEXT NOT NULL,
  CREATED_BY TEXT NOT NULL,
  LAST_UPDATE_DATE TEXT NOT NULL,
  LAST_UPDATED_BY TEXT NOT NULL,
  ISVISIBLE INTEGER NOT NULL,
  PRODUCT TEXT);
CREATE TABLE FSA_PARTNERS (
  PARTNERID INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL,
  PRODUCTOR TEXT NOT NULL,
  PASSWORD TEXT NOT NULL,
  EMAILADDRESS TEXT NOT NULL,
  RANCHO TEXT NOT NULL,
  DE_RANCH TEXT NOT NULL,
  CREATION_DATE TEXT NOT NULL,
  CREATED_BY TEXT NOT NULL,
  LAST_UPDATE_DATE TEXT NOT NULL,
  LAST_UPDATED_BY TEXT NOT NULL,
  CIUDAD TEXT,
  ESTADO TEXT);
CREATE TABLE FSA_PARTNER_DETAIL (
  PARTNER_DETAILID INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL,
  PARTNER_ID INTEGER NOT NULL,
  DSA_RANCHNAME TEXT,
  FECHA TEXT NOT NULL,
  PRODUCTCO TEXT,
  DOSIS INTEGER,
  UNIT INTEGER,
  METRICS TEXT,
  BLOQUES TEXT,
  ACRES INTEGER,
  CREATION_DATE TEXT NOT NULL,
  CREATED_BY TEXT NOT NULL,
  LAST_UPDATE_DATE TEXT NOT NULL,
  LAST_UPDATED_BY TEXT NOT NULL,
  METRICS2 TEXT,
  VARIEDAD TEXT,
  PLAGA TEXT,
  METODO TEXT,
  MACUINARIA TEXT,
  INTERVALO_DE_ENTRADA TEXT,
  DIAS_A_COSECHA TEXT,
  STARTTIME TEXT,
  ENDTIME TEXT,
  PESTICIDE TEXT,
  REPORT_STARTTIME TEXT,
  REPORT_ENDTIME TEXT,
  TECHNICIAN_NAME TEXT,
  TEMPERATURE INTEGER,
  WEATHER_CONDITION TEXT,
  OPERATOR_NAME TEXT,
  FINALIDAD TEXT,
  ENDDATE TEXT NOT NULL,
  NOAPLICACION INTEGER,
  POOLWEEKSTARTDATE TEXT,
  POOLWEEKENDDATE TEXT,
  ISRANCHAVAILABLE INTEGER,
  ALTERNATIVERANCHIDENTIFIER TEXT,
  LANDTYPE TEXT,
  DSA_SUBMISSION_DATE TEXT,
  LASTSTATUS_CHANGED_DATETIME TEXT,
  LAST_RESPONSE TEXT,
  ERRORMESSAGE TEXT,
  TIMEZONE TEXT,
  LAST_STATUSCODE TEXT,
  HECTARE INTEGER,
  DOSE_PER_HECTARE INTEGER,
  ISSYNCED INTEGER,
  PRODUCT TEXT);
CREATE TABLE FSA_PDFREPORT (
  FROMDATE TEXT,
  CREATION_DATE TEXT NOT NULL,
  LAST_UPDATE_DATE TEXT NOT NULL,
  ID INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL,
  USER_ID INTEGER NOT NULL,
  USERNAME TEXT NOT NULL,
  EMAIL TEXT NOT NULL,
  TODATE TEXT,
  RANCH TEXT,
  CREATED_BY TEXT NOT NULL,
  LAST_UPDATED_BY TEXT NOT NULL,
  PROCESSED INTEGER,
  LANGUAGE INTEGER,
  TIMEZONE TEXT);
CREATE TABLE FSA_PESTICIDE (
  CREATION_DATE TEXT NOT NULL,
  LAST_UPDATE_DATE TEXT NOT NULL,
  PESTICIDEID INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL,
  PESTICIDE_NAME TEXT NOT NULL,
  PESTICIDE_DESC TEXT NOT NULL,
  CREATED_BY TEXT NOT NULL,
  LAST_UPDATED_BY TEXT NOT NULL,
  PLAGA TEXT,
  INTERVALO_DE_ENTRADA TEXT,
  DIAS_A_COSECHA TEXT,
  PERMITIDO_PARA TEXT,
  PERMITIDO_PARA1 TEXT,
  METHOD_OF_APPLICATION TEXT,
  MAX_DOSE_PER_APP INTEGER,
  MEASURING_UNIT1 TEXT,
  MAX_DOSE_PER_SEASON INTEGER,
  MEASURING_UNIT2 TEXT);
CREATE TABLE FSA_PLAGUES_DISEASES (
  ID INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL,
  DESCRIPTION_EN TEXT,
  DESCRIPTION_ES TEXT,
  SCIENTIFIC_NAME TEXT,
  IMPACT_CALCULATION TEXT,
  LOW_IMPACT INTEGER,
  MEDIUM_IMPACT INTEGER,
  HIGH_IMPACT INTEGER,
  SEVERITY_CALCULATION TEXT,
  LOW_SEVERITY INTEGER,
  MEDIUM_SEVERITY INTEGER,
  HIGH_SEVERITY INTEGER,
  CREATED_BY TEXT,
  CREATION_DATE TEXT,
  LAST_UPDATED_BY TEXT,
  LAST_UPDATED_DATE TEXT);
CREATE TABLE FSA_PURPOSE (
  ID INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL,
  PURPOSEOFAPP TEXT NOT NULL,
  CREATION_DATE TEXT NOT NULL,
  CREATED_BY TEXT NOT NULL,
  LAST_UPDATE_DATE TEXT NOT NULL,
  LAST_UPDATED_BY TEXT NOT NULL);
CREATE TABLE FSA_SAMPLED_LEAF (
  ID INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL,
  LEAF_DESCRIPTION_EN TEXT,
  LEAF_ACRONYM_EN TEXT,
  LEAF_DESCRIPTION_ES TEXT,
  LEAF_ACRONYM_ES TEXT,
  CREATED_BY TEXT,
  CREATION_DATE TEXT,
  LAST_UPDATED_BY TEXT,
  LAST_UPDATED_DATE TEXT);
CREATE TABLE FSA_USERROLE (
  ID INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL,
  PARTNERID INTEGER,
  ROLENAME TEXT,
  CREATED_BY TEXT,
  CREATION_DATE TEXT,
  LAST_UPDATED_BY TEXT,
  LAST_UPDATED_DATE TEXT);
CREATE TABLE FSA_WEATHERCONDITION (
  ID INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL,
  CONDITION_ES TEXT NOT NULL,
  CONDITION_MX TEXT NOT NULL,
  CREATION_DATE TEXT,
  CREATED_BY TEXT,
  LAST_UPDATE_DATE TEXT,
  LAST_UPDATED_BY TEXT);

INSERT INTO users (name, password, partnerid) VALUES
  ('grower1', 'Z3Jvd2VyMTIz', 1),
  ('inspector1', 'aW5zcGVjdG9yMTIz', 2),
  ('supervisor1', 'c3VwZXJ2aXNvcjEyMw==', 3);

INSERT INTO zumero_filters (tbl, col, user_col) VALUES
  ('FSA_PARTNERS', 'PARTNERID', 'partnerid'),
  ('FSA_USERROLE', 'PARTNERID', 'partnerid'),
  ('FSA_PARTNER_DETAIL', 'PARTNER_ID', 'partnerid'),
  ('FSA_EXCEPTIONS', 'PARTNER_ID', 'partnerid'),
  ('FSA_PDFREPORT', 'USER_ID', 'partnerid'),
  ('FSA_ERRORTABLE', 'USERID', 'name');

INSERT INTO FSA_PARTNERS (PARTNERID, PRODUCTOR, PASSWORD, EMAILADDRESS, RANCHO, DE_RANCH, CREATION_DATE, CREATED_BY, LAST_UPDATE_DATE, LAST_UPDATED_BY, CIUDAD, ESTADO) VALUES
  (1, 'grower1', 'Z3Jvd2VyMTIz', 'grower1@example.com', 'R101,R102', 'Rancho El Sauce', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin', 'Zamora', 'Michoacán'),
  (2, 'inspector1', 'aW5zcGVjdG9yMTIz', 'inspector1@example.com', 'R201,R202', 'Rancho La Loma', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin', 'Jacona', 'Michoacán'),
  (3, 'supervisor1', 'c3VwZXJ2aXNvcjEyMw==', 'supervisor1@example.com', 'R101,R201', 'Rancho Central', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin', 'Zamora', 'Michoacán');

INSERT INTO FSA_USERROLE (ID, PARTNERID, ROLENAME, CREATED_BY, CREATION_DATE, LAST_UPDATED_BY, LAST_UPDATED_DATE) VALUES
  (1, 1, 'Food Safety User', 'admin', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000'),
  (2, 2, 'Food Safety Inspection', 'admin', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000'),
  (3, 3, 'Food Safety User', 'admin', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000'),
  (4, 3, 'Food Safety Inspection', 'admin', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000');

INSERT INTO FSA_CONFIGURATION (ID, ANDROID_VERSION, IOS_VERSION, CREATION_DATE, CREATED_BY, LAST_UPDATE_DATE, LAST_UPDATED_BY, IOS_BUILD_NUMBER, ANDROID_BUILD_NUMBER, SYNCINTERVAL, DEFAULTBARCODESCANNER, UTCTIMEURL, ISOUTOFPOOLWEEKDELETEENABLED) VALUES
  (1, '1.0', '1.0', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin', '1', '1', 15, 'ZXING', 'http://127.0.0.1:5081/utc', 1);

INSERT INTO FSA_MOBJOBS (ID, JOB, DSARANCH, LANDTYPE, ORGANICNUMBER, BLOCK, VARIETY, APPLICATION, TIMING, COMPANY, CREATION_DATE, CREATED_BY, LAST_UPDATE_DATE, LAST_UPDATED_BY, ISVISIBLE, PRODUCT) VALUES
  (1, 'J-101', 'R101', 'NONORGANIC', NULL, 'B1', 'Albion', 'Foliar', 'Weekly', 'Berry Growers', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin', 1, 'Strawberry'),
  (2, 'J-102', 'R102', 'ORGANIC', 'ORG-102', 'B2', 'Monterey', 'Foliar', 'Weekly', 'Berry Growers', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin', 1, 'Strawberry'),
  (3, 'J-201', 'R201', 'NONORGANIC', NULL, 'B1', 'Tulameen', 'Drip', 'Biweekly', 'Berry Growers', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin', 1, 'Raspberry'),
  (4, 'J-202', 'R202', 'ORGANIC', 'ORG-202', 'B3', 'Ventura', 'Foliar', 'Weekly', 'Berry Growers', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin', 1, 'Blueberry');

INSERT INTO FSA_PESTICIDE (PESTICIDEID, PESTICIDE_NAME, PESTICIDE_DESC, CREATION_DATE, CREATED_BY, LAST_UPDATE_DATE, LAST_UPDATED_BY, PLAGA, INTERVALO_DE_ENTRADA, DIAS_A_COSECHA, PERMITIDO_PARA, PERMITIDO_PARA1, METHOD_OF_APPLICATION, MAX_DOSE_PER_APP, MEASURING_UNIT1, MAX_DOSE_PER_SEASON, MEASURING_UNIT2) VALUES
  (1, 'Acramite 50WS', 'Miticide', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin', 'Two-spotted spider mite', '12 h', '1', 'Straw NonOrg, Rasp NonOrg', NULL, 'Foliar', 1, 'lb', 2, 'lb/acre'),
  (2, 'Entrust SC', 'Insecticide', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin', 'Western flower thrips', '4 h', '1', 'Straw NonOrg, Straw Org, Blue Org', NULL, 'Foliar', 8, 'fl oz', 29, 'fl oz/acre'),
  (3, 'Switch 62.5WG', 'Fungicide', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin', 'Gray mold', '12 h', '0', 'Straw NonOrg, Rasp NonOrg, Blue NonOrg', NULL, 'Foliar', 14, 'oz', 56, 'oz/acre'),
  (4, 'Oxidate 2.0', 'Bactericide and fungicide', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin', 'Powdery mildew', '1 h', '0', 'Straw Org, Rasp Org, Blue Org', NULL, 'Drip', 1, 'gal', 10, 'gal/acre');

INSERT INTO FSA_ACTIVEINGREDIENT (ID, PESTICIDEID, ACTIVEINGREDIENT, CREATION_DATE, CREATED_BY, LAST_UPDATE_DATE, LAST_UPDATED_BY) VALUES
  (1, 1, 'Bifenazate', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (2, 2, 'Spinosad', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (3, 3, 'Cyprodinil + Fludioxonil', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (4, 4, 'Hydrogen peroxide + Peroxyacetic acid', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin');

INSERT INTO FSA_WEATHERCONDITION (ID, CONDITION_ES, CONDITION_MX, CREATION_DATE, CREATED_BY, LAST_UPDATE_DATE, LAST_UPDATED_BY) VALUES
  (1, 'Soleado', 'Soleado', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (2, 'Nublado', 'Nublado', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (3, 'Lluvioso', 'Lluvia ligera', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (4, 'Ventoso', 'Viento', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin');

INSERT INTO FSA_PURPOSE (ID, PURPOSEOFAPP, CREATION_DATE, CREATED_BY, LAST_UPDATE_DATE, LAST_UPDATED_BY) VALUES
  (1, 'Preventivo', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (2, 'Curativo', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (3, 'Monitoreo', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin');

INSERT INTO FSA_METHODTYPE (ID, MACHINERY, DESCRIPTION, CREATION_DATE, CREATED_BY, LAST_UPDATE_DATE, LAST_UPDATED_BY) VALUES
  (1, 'Aspersora de mochila', 'Backpack sprayer', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (2, 'Tractor con aspersora', 'Tractor sprayer', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (3, 'Sistema de riego', 'Drip irrigation', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin');

INSERT INTO FSA_PLAGUES_DISEASES (ID, DESCRIPTION_EN, DESCRIPTION_ES, SCIENTIFIC_NAME, CREATED_BY, CREATION_DATE, LAST_UPDATED_BY, LAST_UPDATED_DATE) VALUES
  (1, 'Two-spotted spider mite', 'Araña roja', 'Tetranychus urticae', 'admin', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000'),
  (2, 'Western flower thrips', 'Trips occidental', 'Frankliniella occidentalis', 'admin', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000'),
  (3, 'Gray mold', 'Moho gris', 'Botrytis cinerea', 'admin', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000'),
  (4, 'Powdery mildew', 'Cenicilla', 'Podosphaera aphanis', 'admin', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000');

INSERT INTO FSA_SAMPLED_LEAF (ID, LEAF_DESCRIPTION_EN, LEAF_ACRONYM_EN, LEAF_DESCRIPTION_ES, LEAF_ACRONYM_ES, CREATED_BY, CREATION_DATE, LAST_UPDATED_BY, LAST_UPDATED_DATE) VALUES
  (1, 'Young leaf', 'YL', 'Hoja joven', 'HJ', 'admin', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000'),
  (2, 'Middle leaf', 'ML', 'Hoja media', 'HM', 'admin', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000'),
  (3, 'Old leaf', 'OL', 'Hoja vieja', 'HV', 'admin', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000');

INSERT INTO FSA_LANGUAGE_TRANSLATOR (ID, ENGLISH_TEXT, SPANISH_TEXT, APPLICATION, PAGENAME, CREATION_DATE, CREATED_BY, LAST_UPDATE_DATE, "LAST_UPDATED-BY") VALUES
  (1, 'Email', 'Correo electrónico', 'FoodSafety', 'PDFReport', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (2, 'Search', 'Buscar', 'FoodSafety', 'Common', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (3, 'Ranch', 'Rancho', 'FoodSafety', 'Common', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (4, 'Submit', 'Enviar', 'FoodSafety', 'Common', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (5, 'Cancel', 'Cancelar', 'FoodSafety', 'Common', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (6, 'Logout', 'Cerrar sesión', 'FoodSafety', 'Common', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (7, 'Weather', 'Clima', 'FoodSafety', 'CreateApplication', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (8, 'Add Product', 'Agregar producto', 'FoodSafety', 'ListProduct', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (9, 'Last synced today at {0}', 'Última sincronización hoy a las {0}', 'FoodSafety', 'Common', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (10, 'Last synced yesterday at {0}', 'Última sincronización ayer a las {0}', 'FoodSafety', 'Common', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (11, 'Last synced {0} at {1}', 'Última sincronización {0} a las {1}', 'FoodSafety', 'Common', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (12, 'Sync', 'Sincronizar', 'FoodSafety', 'Common', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (13, 'Sync in progress. Please try after sometime.', 'Sincronización en curso. Por favor, inténtelo más tarde.', 'FoodSafety', 'Common', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (14, 'No Application', 'No Aplicación', 'FoodSafety', 'ListApplication', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (15, 'Start Date', 'Fecha Inicial', 'FoodSafety', 'Common', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (16, 'Start Time', 'Hora Inicial', 'FoodSafety', 'Common', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (17, 'Trade Name', 'Nombre Comercial', 'FoodSafety', 'Common', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (18, 'Alt Ranch', 'Alt Rancho', 'FoodSafety', 'Common', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (19, 'Valve', 'Válvula / Llave', 'FoodSafety', 'Inspection', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (20, 'Sampling Point', 'Punto de Muestreo', 'FoodSafety', 'Inspection', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (21, 'Plague, Disease or Condition', 'Plaga, Enfermedad o Condición', 'FoodSafety', 'Inspection', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (22, 'Quantity or Value', 'Cantidad o Valor', 'FoodSafety', 'Inspection', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (23, 'Inspection Date', 'Fecha de Monitoreo', 'FoodSafety', 'Inspection', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (24, 'DSA Ranch', 'Rancho DSA', 'FoodSafety', 'Common', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (25, 'Variety', 'Variedad', 'FoodSafety', 'Common', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (26, 'Active Ingredient', 'Ingrediente Activo', 'FoodSafety', 'AddProduct', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (27, 'Measure Unit1', 'Métricas 1', 'FoodSafety', 'AddProduct', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (28, 'Block/Lot/Sector', 'Bloque/Lote/Sector', 'FoodSafety', 'Common', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (29, 'Total Amount of Product', 'Cantidad Total de Producto', 'FoodSafety', 'AddProduct', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (30, 'Measure Unit 2', 'Métricas 2', 'FoodSafety', 'AddProduct', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (31, 'What does it Control or Reason of the Application (Monitoring)', 'Qué Controla o Motivo de la Aplicación (Monitoreo)', 'FoodSafety', 'AddProduct', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (32, 'Method of Application', 'Método de Aplicación', 'FoodSafety', 'CreateApplication', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (33, 'Equipment Used', 'Maquinaria o Equipo Empleado', 'FoodSafety', 'CreateApplication', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (34, 'Pre-Harvest Interval', 'Días a Cosecha', 'FoodSafety', 'AddProduct', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (35, 'End Time', 'Hora Final', 'FoodSafety', 'CreateApplication', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (36, 'End Date', 'Fecha Final', 'FoodSafety', 'CreateApplication', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (37, 'Finality', 'Finalidad', 'FoodSafety', 'CreateApplication', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (38, 'Name of Technician', 'Nombre del Técnico', 'FoodSafety', 'CreateApplication', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (39, 'Temperature', 'Temperatura', 'FoodSafety', 'CreateApplication', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (40, 'Name of Applicator', 'Nombre del Aplicador', 'FoodSafety', 'CreateApplication', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (41, 'Record saved successfully', 'Guardar', 'FoodSafety', 'Common', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (42, 'Please enter Alternative Ranch Identifier', 'Por favor, introduzca Identificador Alternativo del Rancho', 'FoodSafety', 'Common', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (43, 'Please enter DSA Ranch name', 'Por favor, introduzca el nombre de DSA Ranch', 'FoodSafety', 'Common', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (44, 'Please enter Trade name', 'Por favor, introduzca el nombre comercial', 'FoodSafety', 'AddProduct', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (45, 'Please enter Measure Unit 2', 'Por favor, introduzca Métricas 2', 'FoodSafety', 'AddProduct', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (46, 'Please enter Block/Lot/Sector', 'Por favor, introduzca Bloque / Lote / Sector', 'FoodSafety', 'CreateApplication', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (47, 'Please enter Quantity Total Product', 'Por favor, introduzca la cantidad total del producto', 'FoodSafety', 'AddProduct', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (48, 'Please enter field [What does it control or reason of the application monitoring]', 'Por favor [¿Qué controla ni razón de la monitorización de aplicaciones]', 'FoodSafety', 'AddProduct', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (49, 'Please enter Method', 'Por favor, introduzca Método', 'FoodSafety', 'CreateApplication', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (50, 'Please enter Equipment Used', 'Por favor, introduzca la máquinaria o equipo empleado', 'FoodSafety', 'CreateApplication', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (51, 'Please enter Finality', 'Por favor, introduzca la Finalidad', 'FoodSafety', 'CreateApplication', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (52, 'Please enter Name of Technician', 'Por favor, introduzca el nombre de Técnico', 'FoodSafety', 'CreateApplication', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (53, 'Please enter Temperature', 'Por favor, introduzca la temperatura', 'FoodSafety', 'CreateApplication', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (54, 'Please enter Weather', 'Por favor, introduzca el clima', 'FoodSafety', 'CreateApplication', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (55, 'Please enter Name of Applicator', 'Por favor, introduzca el nombre del aplicador', 'FoodSafety', 'CreateApplication', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (56, 'End Date should be equal or greater than the Start Date', 'Fecha de finalización debe ser igual o mayor que la fecha de inicio', 'FoodSafety', 'CreateApplication', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (57, 'End Time should be greater than the Start Time', 'Hora de finalización debe ser mayor que la hora de inicio', 'FoodSafety', 'CreateApplication', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (58, 'Select Ranch', 'Seleccionar Rancho', 'FoodSafety', 'Common', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (59, 'No Ranch Selected', 'Sin Ranch seleccionada', 'FoodSafety', 'PDFReport', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (60, 'DSA Ranch #', '# Rancho DSA', 'FoodSafety', 'Common', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (61, 'Alternative Ranch Identifier', 'Identificador Alternativo del Rancho', 'FoodSafety', 'Common', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (62, 'The Application already exists for the given ranch and date. Please choose a different date', 'Ya existe una aplicación para el rancho y fecha seleccionados. Por favor seleccione una fecha diferente', 'FoodSafety', 'CreateApplication', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (63, 'From', 'De', 'FoodSafety', 'PDFReport', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (64, 'To', 'A', 'FoodSafety', 'PDFReport', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (65, 'Generate Report', 'Generar Reporte', 'FoodSafety', 'PDFReport', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (66, 'Email is Mandatory', 'El correo electrónico es obligatorio', 'FoodSafety', 'PDFReport', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (67, 'Please provide a valid Email Address', 'Por favor proporcione una dirección de correo electrónico vaild', 'FoodSafety', 'PDFReport', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (68, 'To Date should be greater than From Date', 'Hasta la fecha debe ser superior a partir de la fecha', 'FoodSafety', 'PDFReport', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (69, 'PDF Report will be send to you via Email', 'Informe PDF se envía vía correo electrónico', 'FoodSafety', 'PDFReport', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (70, 'Filter by Date', 'Filtrar por fecha', 'FoodSafety', 'PDFReport', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (71, 'Select Measurement Unit 1', 'Seleccionar métrica', 'FoodSafety', 'AddProduct', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (72, 'Select Measurement Unit 2', 'Seleccionar métrica', 'FoodSafety', 'AddProduct', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (73, 'Select Finality', 'Seleccionar Finalidad', 'FoodSafety', 'CreateApplication', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (74, 'Add Email', 'Añadir Correo', 'FoodSafety', 'PDFReport', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (75, 'Can''t insert these many email addresses.', 'No se puede insertar estas muchas direcciones de correo electrónico', 'FoodSafety', 'PDFReport', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (76, 'Invalid blocks entered', 'Los bloques no válidos entraron', 'FoodSafety', 'CreateApplication', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (77, 'There is a new version of the app available. Please update.', 'Hay una nueva versión de la aplicación disponible. Por favor actualice.', 'FoodSafety', 'ListApplication', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (78, 'Update', 'Actualizar', 'FoodSafety', 'Common', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (79, 'Next Time', 'La próxima vez', 'FoodSafety', 'ListApplication', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (80, 'Add', 'Agregar', 'FoodSafety', 'Common', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (81, 'Total Amount', 'Cantidad Total', 'FoodSafety', 'Common', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (82, 'Dose', 'Dosis', 'FoodSafety', 'AddProduct', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (83, 'Measure Unit 1', 'Métricas 1', 'FoodSafety', 'AddProduct', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (84, 'Edit', 'Editar', 'FoodSafety', 'AddProduct', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (85, 'Enter at least one product', 'Por favor registre al menos un producto.', 'FoodSafety', 'ListProduct', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (86, 'Hoop', 'Túnel', 'FoodSafety', 'Inspection', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (87, 'Sampled Leaf', 'Hoja Muestreada', 'FoodSafety', 'Inspection', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (88, 'Total Sample Count', 'Conteo total de la Muestra', 'FoodSafety', 'Inspection', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (89, 'Take Photo', 'Tomar Foto', 'FoodSafety', 'Inspection', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (90, 'You do not have the permission', 'Usted no tiene permisos de monitoreador.', 'FoodSafety', 'ListApplication', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (91, 'Please enter the date.', 'Por favor introduzca la fecha.', 'FoodSafety', 'Inspection', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (92, 'Please enter the valve number.', 'Por favor introduzca el número de válvula.', 'FoodSafety', 'Inspection', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (93, 'The valve number is invalid, it must be two characters long.', 'El número de válvula es inválido, debe constar de dos caracteres.', 'FoodSafety', 'Inspection', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (94, 'The valve has invalid characters.', 'La válvula contiene caracteres inválidos.', 'FoodSafety', 'Inspection', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (95, 'Please enter the sampling point number.', 'Por favor introduzca el número del punto de muestreo.', 'FoodSafety', 'Inspection', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (96, 'Please enter the plague, disease or condition.', 'Por favor introduzca la plaga, enfermedad o condición.', 'FoodSafety', 'Inspection', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (97, 'Please enter the quantity or value.', 'Por favor introduzca la cantidad o valor.', 'FoodSafety', 'Inspection', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (98, 'Photo not supported', 'Foto no compatible', 'FoodSafety', 'Inspection', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (99, 'Please select a method to add inspection again.', 'Seleccione un método para agregar otro registro de monitoreo.', 'FoodSafety', 'Inspection', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (100, 'Inspection already exists.', 'Ya existe un registro idéntico.', 'FoodSafety', 'Inspection', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (101, 'Invalid barcode.', 'Código de barras inválido.', 'FoodSafety', 'Inspection', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (102, 'Comments', 'Comentarios', 'FoodSafety', 'Inspection', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (103, 'Clone', 'Clon', 'FoodSafety', 'ApplicationDetail', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (104, 'Previous Inspection', 'Inspección previa', 'FoodSafety', 'Inspection', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (105, 'Next Inspection', 'Siguiente inspección', 'FoodSafety', 'Inspection', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (106, 'You don''t have roles assigned. Please contact the administrator.', 'No tiene roles asignados. Póngase en contacto con el administrador.', 'FoodSafety', 'Login', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (107, 'No record found.', 'Ningún record fue encontrado.', 'FoodSafety', 'Inspection', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (108, 'Hectare', 'Hectárea', 'FoodSafety', 'Common', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (109, 'Dose (Kg or L per Hectare)', 'Dósis (Kg o L por Hectárea)', 'FoodSafety', 'Common', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (110, 'Enter hactare.', 'Por favor, introduzca las hectáreas.', 'FoodSafety', 'CreateApplication', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin'),
  (111, 'Oops, something went wrong!! Might be camera permission or user cancellation.', '¡Algo salió mal! Puede ser el permiso de la cámara o una cancelación del usuario.', 'FoodSafety', 'Inspection', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin');

INSERT INTO FSA_PARTNER_DETAIL (PARTNER_DETAILID, PARTNER_ID, DSA_RANCHNAME, FECHA, PRODUCTCO, DOSIS, UNIT, METRICS, BLOQUES, ACRES, CREATION_DATE, CREATED_BY, LAST_UPDATE_DATE, LAST_UPDATED_BY, METRICS2, VARIEDAD, PLAGA, METODO, MACUINARIA, INTERVALO_DE_ENTRADA, DIAS_A_COSECHA, STARTTIME, ENDTIME, PESTICIDE, TECHNICIAN_NAME, TEMPERATURE, WEATHER_CONDITION, OPERATOR_NAME, FINALIDAD, ENDDATE, NOAPLICACION, POOLWEEKSTARTDATE, POOLWEEKENDDATE, ISRANCHAVAILABLE, LANDTYPE, TIMEZONE, HECTARE, DOSE_PER_HECTARE, ISSYNCED, PRODUCT) VALUES
  (1, 1, 'R101', '2024-03-05 00:00:00.000', 'Acramite 50WS', 404858, 4000000, 'lb', 'B1', 9880000, '2024-03-05 09:00:00.000', 'grower1', '2024-03-05 09:00:00.000', 'grower1', 'lb/acre', 'Albion', 'Two-spotted spider mite', 'Foliar', 'Aspersora de mochila', '12 h', '1', '07:00:00.0000000', '08:30:00.0000000', 'Bifenazate', 'Juan Pérez', 18, 'Soleado', 'Luis Gómez', 'Preventivo', '2024-03-05 00:00:00.000', 0, '2024-03-03 00:00:00.000', '2024-03-09 00:00:00.000', 1, 'NonOrg', '-06:00', 4000000, 1000000, 1, 'STRAW NonOrg');

INSERT INTO FSA_INSPECTION_RECORDS (ID, DSARANCH, INSPECTIONDATE, VALVE, HOOP, SAMPLING_POINT, SAMPLED_LEAF, PLAGUE_DISEASE_OR_CONDITION, QUANTITY_OR_VALUE, TOTAL_SAMPLE_COUNT, CREATED_BY, CREATION_DATE, LAST_UPDATED_BY, LAST_UPDATED_DATE, ALTERNATIVE_RANCH, ISRANCHAVAILABLE, COMMENTS) VALUES
  (1, 'R201', '2024-03-06 10:15:00.000', 'V1', 3, 2, 'Young leaf', 'Two-spotted spider mite', 4, 20, 'inspector1', '2024-03-06 10:20:00.000', 'inspector1', '2024-03-06 10:20:00.000', NULL, 1, 'Low pressure');

INSERT INTO FSA_INSPECTION_RECORDS (ID, DSARANCH, INSPECTIONDATE, VALVE, HOOP, SAMPLING_POINT, SAMPLED_LEAF, PLAGUE_DISEASE_OR_CONDITION, QUANTITY_OR_VALUE, TOTAL_SAMPLE_COUNT, CREATED_BY, CREATION_DATE, LAST_UPDATED_BY, LAST_UPDATED_DATE, ALTERNATIVE_RANCH, ISRANCHAVAILABLE, COMMENTS) VALUES
  (2, 'R101', '2024-03-08 11:30:00.000', 'B4', 1, 5, 'Middle leaf', 'Powdery mildew', 2, 15, 'supervisor1', '2024-03-08 11:40:00.000', 'supervisor1', '2024-03-08 11:40:00.000', NULL, 1, 'Edge rows');

-- A liquid product for R101 (strawberry, non-organic): its measure unit 2 limits the units offered to volumes.
INSERT INTO FSA_PESTICIDE (PESTICIDEID, PESTICIDE_NAME, PESTICIDE_DESC, CREATION_DATE, CREATED_BY, LAST_UPDATE_DATE, LAST_UPDATED_BY, PLAGA, INTERVALO_DE_ENTRADA, DIAS_A_COSECHA, PERMITIDO_PARA, PERMITIDO_PARA1, METHOD_OF_APPLICATION, MAX_DOSE_PER_APP, MEASURING_UNIT1, MAX_DOSE_PER_SEASON, MEASURING_UNIT2) VALUES
  (5, 'Movento 150 OD', 'Insecticide', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin', 'Greenhouse whitefly', '24 h', '3', 'Straw NonOrg', NULL, 'Foliar', 1, 'Mililitros', 2, 'Litro');
INSERT INTO FSA_ACTIVEINGREDIENT (ID, PESTICIDEID, ACTIVEINGREDIENT, CREATION_DATE, CREATED_BY, LAST_UPDATE_DATE, LAST_UPDATED_BY) VALUES
  (5, 5, 'Spirotetramat', '2024-01-15 08:00:00.000', 'admin', '2024-01-15 08:00:00.000', 'admin');
