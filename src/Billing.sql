-- Schema of the entitlement types and what they link to; AUTOINCREMENT and the seed keys keep every new key above 1.
CREATE TABLE EntitlementType (EntitlementTypeKey INTEGER PRIMARY KEY AUTOINCREMENT, Code TEXT NOT NULL UNIQUE,
	Description TEXT, EffectiveDate TEXT, ExpireDate TEXT, ActiveMultipleAccounts INTEGER NOT NULL DEFAULT 0, Comments TEXT);
-- Rebate groups are managed elsewhere in the billing system; each version has its own effective date (yyyy-MM-dd).
CREATE TABLE RebateGroup (RebateGroupKey INTEGER PRIMARY KEY AUTOINCREMENT, RebateGroupCode TEXT NOT NULL,
	Description TEXT, EffectiveDate TEXT NOT NULL);
CREATE TABLE EntitlementTypeRebateGroup (EntitlementTypeRebateGroupKey INTEGER PRIMARY KEY AUTOINCREMENT,
	EntitlementTypeKey INTEGER NOT NULL REFERENCES EntitlementType, RebateGroupCode TEXT NOT NULL);
-- Entitlement contacts are managed elsewhere too.
CREATE TABLE EntitlementContact (EntitlementContactKey INTEGER PRIMARY KEY AUTOINCREMENT,
	EntitlementTypeKey INTEGER NOT NULL REFERENCES EntitlementType, ContactName TEXT);

INSERT INTO RebateGroup VALUES (11, 'GOLD', 'Gold rebate', '2020-01-01'), (12, 'GOLD', 'Gold rebate 2024', '2024-01-01'),
	(13, 'SILVER', 'Silver rebate', '2021-06-01'), (14, 'BRONZE', 'Bronze rebate', '2022-03-15');
INSERT INTO EntitlementType VALUES (21, 'STAFF', 'Staff entitlement', '2020-01-01', '', 1, 'Used by a contact');
INSERT INTO EntitlementTypeRebateGroup VALUES (31, 21, 'GOLD');
INSERT INTO EntitlementContact VALUES (41, 21, 'Jo Contact');
