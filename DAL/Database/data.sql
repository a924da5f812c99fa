-- Starting rows for a new database, loaded after schema.sql: what other parts of the ERP write
-- (app users, customers, products, sales orders and lines, vendors, wood patterns) and the codes of
-- the categories that schema.sql leaves empty.
INSERT INTO app_user (user_account, name, employee_number) VALUES ('kim', 'Kim Minsu', 'E001'), ('lee', 'Lee Jiyoung', 'E002'),
    ('park', 'Park Seojun', 'E003');

INSERT INTO code (code_type_id, code_name)
SELECT t.code_type_id, v.name FROM (VALUES (1, 'MaterialType', 'Paper'), (2, 'MaterialType', 'PVC'),
    (3, 'BacksheetType', 'Kraft'), (4, 'BacksheetType', 'Nonwoven'), (5, 'AdhesiveType', 'Hotmelt'), (6, 'AdhesiveType', 'Acrylic'),
    (7, 'CoatingType', 'UV'), (8, 'CoatingType', 'Matte'), (9, 'IsPartialAdhesive', 'Yes'), (10, 'IsPartialAdhesive', 'No'),
    (11, 'PaperTubeType', '3 inch'), (12, 'PaperTubeType', '6 inch'), (13, 'FoilType', 'Gold'), (14, 'FoilType', 'Silver'),
    (15, 'EquipmentType', 'Printer'), (16, 'EquipmentType', 'Slitter'), (17, 'RollType', 'Inner'), (18, 'RollType', 'Outer'),
    (19, 'CuttingType', 'Sheet'), (20, 'CuttingType', 'Roll'), (21, 'EngravingType', 'Laser'), (22, 'EngravingType', 'Chemical'),
    (23, 'PrintingResolution', '150 lpi'), (24, 'PrintingResolution', '175 lpi'), (25, 'DotDensity', 'Low'), (26, 'DotDensity', 'High'),
    (28, 'ProductionStatus', 'Completed')) v(n, category, name)
JOIN code_type t ON t.code_type_name = v.category AND t.parent_code_type_id IS NULL ORDER BY v.n;

INSERT INTO customer (customer_name) VALUES ('Hanil Interior'), ('Daesung Furniture');

-- Finished goods (ProductType1 Product) and materials (ProductType2 codes), each with its unit.
INSERT INTO product (product_number, product_name, product_type1_id, product_type2_id, uom_id)
SELECT v.number, v.name, p1.code_id, p2.code_id, u.code_id FROM (VALUES (1, 'FG-100', 'Oak film 1200', NULL, 'm'),
    (2, 'FG-200', 'Walnut film 1200', NULL, 'm'), (3, 'RM-100', 'Base paper', 'RawMaterials', 'kg'),
    (4, 'SM-100', 'Paper tube', 'SubsidiaryMaterials', 'EA')) v(n, number, name, type2, uom)
JOIN code p1 ON p1.code_name = 'Product' AND p1.code_type_id = (SELECT code_type_id FROM code_type WHERE code_type_name = 'ProductType1')
LEFT JOIN code p2 ON p2.code_name = v.type2 AND p2.code_type_id = (SELECT code_type_id FROM code_type WHERE code_type_name = 'ProductType2')
JOIN code u ON u.code_name = v.uom AND u.code_type_id = (SELECT code_type_id FROM code_type WHERE code_type_name = 'UOM') ORDER BY v.n;

INSERT INTO sales_order (sales_order_number, customer_id, customer_order_number, requested_delivery_date)
SELECT v.number, c.customer_id, v.po, now() + interval '14 days' FROM (VALUES ('SO-0001', 'Hanil Interior', 'PO-51'),
    ('SO-0002', 'Daesung Furniture', 'PO-77')) v(number, customer, po) JOIN customer c ON c.customer_name = v.customer;
INSERT INTO sales_line (sales_order_id, product_id, expected_shipping_date, qty)
SELECT o.sales_order_id, p.product_id, now() + interval '10 days', v.qty FROM (VALUES ('SO-0001', 'FG-100', 500),
    ('SO-0001', 'FG-200', 300), ('SO-0002', 'FG-100', 800)) v(so, product, qty)
JOIN sales_order o ON o.sales_order_number = v.so JOIN product p ON p.product_number = v.product;

INSERT INTO vendor (vendor_name) VALUES ('Seoul Paper'), ('Busan Chemical');
INSERT INTO wood_pattern (wood_pattern_code, wood_pattern_description) VALUES ('WP-OAK', 'Oak'), ('WP-WAL', 'Walnut');
