-- Database of the production module (PostgreSQL 15). Tables carry the names and snake_case columns
-- that the services read. No foreign keys: each section stands alone.

-- ==== app users (login) ====
CREATE TABLE app_user (
    app_user_id serial PRIMARY KEY,
    user_account varchar(50) NOT NULL UNIQUE,
    name varchar(100) NOT NULL,
    email varchar(100),
    employee_number varchar(50),
    organizational_unit_id integer,
    deleted_flag boolean NOT NULL DEFAULT false
);
INSERT INTO app_user (user_account, name) VALUES ('admin', 'Administrator');

-- ==== code lists (code_type, code, code_translation) ====
-- A category is a top-level code_type (parent_code_type_id null, code_type_name = the name the code
-- lists use); its sub code types (UOM: Length/Weight, DefectiveType: the defect groups,
-- ProcessAttribute: the attributes) have it as parent. A code belongs to a category and optionally to
-- a sub code type (DefectiveReason codes point at DefectiveType's sub code types).
CREATE TABLE code_type (
    code_type_id serial PRIMARY KEY,
    code_type_name varchar(100) NOT NULL,
    parent_code_type_id integer
);
CREATE TABLE code (
    code_id serial PRIMARY KEY,
    code_type_id integer NOT NULL,
    sub_code_type_id integer,
    code_name varchar(100) NOT NULL,
    deleted_flag boolean NOT NULL DEFAULT false,
    created_by integer,
    modified_by integer,
    modified_date timestamp NOT NULL DEFAULT now()
);
CREATE TABLE code_translation (
    code_translation_id serial PRIMARY KEY,
    code_id integer NOT NULL,
    culture varchar(20),
    translation varchar(200),
    UNIQUE (code_id, culture)
);
CREATE TABLE organizational_unit (
    organizational_unit_id serial PRIMARY KEY,
    organizational_unit_name varchar(100) NOT NULL
);
CREATE TABLE quality_value_type (
    quality_value_type_id serial PRIMARY KEY,
    quality_value_type_name varchar(100) NOT NULL,
    quality_value_type_description varchar(200) NOT NULL DEFAULT '',
    created_by integer
);
INSERT INTO code_type (code_type_name) VALUES ('UOM'), ('ProductType1'), ('ProductType2'), ('ProductionStatus'),
    ('ProductionOrderStatus'), ('MaterialType'), ('BacksheetType'), ('AdhesiveType'), ('CoatingType'),
    ('IsPartialAdhesive'), ('PaperTubeType'), ('FoilType'), ('EquipmentType'), ('RollType'), ('CuttingType'),
    ('EngravingType'), ('PrintingResolution'), ('DotDensity'), ('ProcessType'), ('EquipmentStatus'), ('WorkerType'),
    ('OccurrenceType'), ('DefectiveType'), ('DefectiveReason'), ('DisposalRecord'), ('ProcessAttribute'),
    ('ExtraAttributeValueType'), ('ProductionBOMType'), ('UnitPeriod'), ('QualityResultType'), ('QualityCheckType'),
    ('QualityResult'), ('Culture'), ('MenuLevel'), ('FileAttachType');
INSERT INTO code_type (code_type_name, parent_code_type_id)
SELECT v.name, p.code_type_id FROM (VALUES (1, 'UOM', 'Length'), (2, 'UOM', 'Weight'), (3, 'UOM', 'Quantity'),
    (4, 'DefectiveType', 'Appearance'), (5, 'DefectiveType', 'Dimension'),
    (6, 'ProcessAttribute', 'Color'), (7, 'ProcessAttribute', 'Thickness')) v(n, parent, name)
JOIN code_type p ON p.code_type_name = v.parent AND p.parent_code_type_id IS NULL ORDER BY v.n;
INSERT INTO code (code_type_id, sub_code_type_id, code_name)
SELECT t.code_type_id, s.code_type_id, v.name FROM (VALUES
    (1, 'UOM', 'Length', 'm'), (2, 'UOM', 'Weight', 'kg'), (3, 'UOM', 'Quantity', 'EA'), (4, 'ProductType1', NULL, 'Product'),
    (5, 'ProductType2', NULL, 'SubsidiaryMaterials'), (6, 'ProductType2', NULL, 'RawMaterials'), (7, 'ProductionOrderStatus', NULL, 'New'),
    (8, 'ProductionOrderStatus', NULL, 'Created'), (9, 'ProductionOrderStatus', NULL, 'InProduction'),
    (10, 'ProductionOrderStatus', NULL, 'Completed'), (11, 'ProcessType', NULL, 'Printing'), (12, 'EquipmentStatus', NULL, 'Running'),
    (13, 'EquipmentStatus', NULL, 'Stopped'), (14, 'WorkerType', NULL, 'Individual'), (15, 'WorkerType', NULL, 'Organization'),
    (16, 'OccurrenceType', NULL, 'Customer'), (17, 'DefectiveReason', 'Appearance', 'Scratch'),
    (18, 'DefectiveReason', 'Appearance', 'Stain'), (19, 'DefectiveReason', 'Dimension', 'Width'), (20, 'DisposalRecord', NULL, 'Rework'),
    (21, 'DisposalRecord', NULL, 'Scrap'), (22, 'ProcessAttribute', 'Color', 'White'), (23, 'ProductionBOMType', NULL, 'Inputs'),
    (24, 'UnitPeriod', NULL, 'Hour'), (25, 'QualityResultType', NULL, 'SelectOne'), (26, 'QualityResultType', NULL, 'InputNumeric'),
    (27, 'QualityCheckType', NULL, 'InProductionQI'), (28, 'QualityCheckType', NULL, 'ProductionQI'),
    (29, 'QualityCheckType', NULL, 'ReceivingQI'), (30, 'QualityResult', NULL, 'Passed'), (31, 'QualityResult', NULL, 'Failed'),
    (32, 'Culture', NULL, 'ko-KR'), (33, 'Culture', NULL, 'en-US'), (34, 'Culture', NULL, 'ja-JP'), (35, 'FileAttachType', NULL, 'Joint'),
    (36, 'FileAttachType', NULL, 'Packing'), (37, 'ProductionStatus', NULL, 'New')) v(n, category, sub, name)
JOIN code_type t ON t.code_type_name = v.category AND t.parent_code_type_id IS NULL
LEFT JOIN code_type s ON s.code_type_name = v.sub AND s.parent_code_type_id IS NOT NULL ORDER BY v.n;

-- ==== workers, equipment, organizational units ====
CREATE TABLE worker (
    worker_id serial PRIMARY KEY,
    worker_name varchar(100) NOT NULL,
    worker_type_id integer NOT NULL,
    app_user_id integer,
    deleted_flag boolean NOT NULL DEFAULT false,
    created_by integer,
    modified_by integer,
    modified_date timestamp NOT NULL DEFAULT now()
);
CREATE TABLE map_worker_to_worker (
    worker_id integer NOT NULL,
    sub_worker_id integer NOT NULL,
    PRIMARY KEY (worker_id, sub_worker_id)
);
CREATE TABLE equipment (
    equipment_id serial PRIMARY KEY,
    equipment_code varchar(50),
    equipment_name varchar(100),
    equipment_description text,
    manufacturer varchar(100),
    model varchar(100),
    acquisition_date timestamp,
    width double precision,
    height double precision,
    depth double precision,
    size_uom_id integer,
    weight double precision,
    weight_uom_id integer,
    ip_address varchar(50),
    equipment_status_id integer NOT NULL,
    deleted_flag boolean NOT NULL DEFAULT false,
    created_by integer,
    modified_by integer,
    modified_date timestamp NOT NULL DEFAULT now()
);

-- ==== manufacturing processes and attributes ====
CREATE TABLE manufacturing_process (
    manufacturing_process_id serial PRIMARY KEY,
    manufacturing_process_name varchar(100),
    manufacturing_process_description text,
    process_type_id integer,
    color varchar(20),
    sort_order integer,
    is_quality_check_required boolean NOT NULL DEFAULT false,
    is_optical_inspection_available boolean NOT NULL DEFAULT false,
    deleted_flag boolean NOT NULL DEFAULT false,
    created_by integer,
    created_date timestamp NOT NULL DEFAULT now(),
    modified_by integer,
    modified_date timestamp NOT NULL DEFAULT now()
);
CREATE TABLE extra_attribute (
    extra_attribute_id serial PRIMARY KEY,
    extra_attribute_name varchar(100),
    extra_attribute_description text,
    translation varchar(100),
    extra_attribute_value_type_id integer,
    number_of_lines integer,
    decimal_position integer,
    checkbox_default_value boolean NOT NULL DEFAULT false
);
INSERT INTO extra_attribute (extra_attribute_name, extra_attribute_description) VALUES ('Speed', 'Line speed');
CREATE TABLE manufacturing_process_attribute (
    manufacturing_process_attribute_id serial PRIMARY KEY,
    manufacturing_process_id integer NOT NULL,
    extra_attribute_id integer NOT NULL,
    sort_order integer NOT NULL DEFAULT 0,
    created_by integer,
    modified_by integer,
    modified_date timestamp NOT NULL DEFAULT now()
);
CREATE TABLE manufacturing_process_quality_attribute (
    manufacturing_process_quality_attribute_id serial PRIMARY KEY,
    manufacturing_process_id integer NOT NULL,
    extra_attribute_id integer NOT NULL,
    sort_order integer NOT NULL DEFAULT 0,
    created_by integer,
    modified_by integer,
    modified_date timestamp NOT NULL DEFAULT now()
);
CREATE TABLE sales_line_process_attribute (
    sales_line_id integer PRIMARY KEY,
    wood_pattern_id integer NOT NULL,
    changeable_label_text text,
    special_notes text
);

-- ==== quality values, check points, check lists ====
CREATE TABLE quality_check_list (
    quality_check_list_id serial PRIMARY KEY,
    quality_check_list_name varchar(100),
    quality_check_list_description text,
    created_by integer,
    created_date timestamp NOT NULL DEFAULT now(),
    modified_by integer,
    modified_date timestamp NOT NULL DEFAULT now(),
    deleted_flag boolean NOT NULL DEFAULT false
);
CREATE TABLE quality_check_point (
    quality_check_point_id serial PRIMARY KEY,
    quality_check_point_name varchar(100),
    quality_check_point_instruction text,
    quality_result_type_id integer NOT NULL,
    quality_value_type_id integer NOT NULL, -- 0 for a point without value type (InputNumeric)
    tolerance_min double precision,
    tolerance_max double precision,
    created_by integer,
    created_date timestamp NOT NULL DEFAULT now(),
    modified_by integer,
    modified_date timestamp NOT NULL DEFAULT now(),
    deleted_flag boolean NOT NULL DEFAULT false
);
-- The points of a check list (a point can be in several lists).
CREATE TABLE quality_check_list_point (
    quality_check_list_id integer NOT NULL,
    quality_check_point_id integer NOT NULL,
    PRIMARY KEY (quality_check_list_id, quality_check_point_id)
);
CREATE TABLE quality_value (
    quality_value_id serial PRIMARY KEY,
    quality_value_type_id integer NOT NULL,
    quality_value_name varchar(100) NOT NULL,
    is_passed boolean NOT NULL DEFAULT false,
    deleted_flag boolean NOT NULL DEFAULT false,
    created_by integer,
    modified_by integer,
    modified_date timestamp NOT NULL DEFAULT now()
);
CREATE TABLE quality_value_translation (
    quality_value_translation_id serial PRIMARY KEY,
    quality_value_id integer NOT NULL,
    culture_id integer,
    translation varchar(200)
);

-- ==== products, routings, BOM, product check lists ====
CREATE TABLE product (
    product_id serial PRIMARY KEY,
    product_number varchar(50),
    product_name varchar(100),
    product_description text,
    product_type1_id integer NOT NULL,
    product_type2_id integer,
    uom_id integer NOT NULL,
    unit_decimal_point integer NOT NULL DEFAULT 0,
    inventory_controlled boolean NOT NULL DEFAULT true,
    deleted_flag boolean NOT NULL DEFAULT false
);
-- A product's routing: one step per manufacturing process, with its attributes and consumption rows.
CREATE TABLE product_manufacturing_process (
    product_manufacturing_process_id serial PRIMARY KEY,
    product_id integer NOT NULL,
    manufacturing_process_id integer NOT NULL,
    process_order integer NOT NULL DEFAULT 0,
    unit_production_qty double precision,
    unit_production_uom_id integer,
    is_last_process boolean NOT NULL DEFAULT false,
    special_notes text,
    quality_check_list_id integer,
    created_by integer,
    modified_by integer,
    modified_date timestamp NOT NULL DEFAULT now(),
    UNIQUE (product_id, manufacturing_process_id)
);
CREATE TABLE product_manufacturing_process_attribute (
    product_manufacturing_process_attribute_id serial PRIMARY KEY,
    product_manufacturing_process_id integer NOT NULL,
    sub_code_type_id integer NOT NULL,
    process_attribute_value_id integer,
    process_attribute_text_value text,
    created_by integer,
    modified_by integer,
    modified_date timestamp NOT NULL DEFAULT now(),
    UNIQUE (product_manufacturing_process_id, sub_code_type_id)
);
CREATE TABLE production_bom_consumption (
    production_bom_consumption_id serial PRIMARY KEY,
    product_manufacturing_process_id integer NOT NULL,
    bom_type_id integer NOT NULL,
    product_id integer NOT NULL,
    qty double precision NOT NULL,
    created_by integer,
    modified_by integer,
    modified_date timestamp NOT NULL DEFAULT now()
);
-- A product's check list per quality check type (ProductionQI, ReceivingQI).
CREATE TABLE product_quality_check_list (
    product_id integer NOT NULL,
    quality_check_type_id integer NOT NULL,
    quality_check_list_id integer NOT NULL,
    created_by integer,
    modified_by integer,
    modified_date timestamp NOT NULL DEFAULT now(),
    PRIMARY KEY (product_id, quality_check_type_id)
);

-- ==== customers, sales orders, sales production, production orders, wood patterns ====
CREATE TABLE customer (
    customer_id serial PRIMARY KEY,
    customer_name varchar(100),
    customer_description text,
    deleted_flag boolean NOT NULL DEFAULT false
);
CREATE TABLE sales_order (
    sales_order_id serial PRIMARY KEY,
    sales_order_number varchar(50),
    customer_id integer NOT NULL,
    customer_order_number varchar(100),
    ordered_date timestamp NOT NULL DEFAULT now(),
    requested_delivery_date timestamp,
    delivered_date timestamp,
    invoiced_date timestamp,
    taxable boolean NOT NULL DEFAULT false,
    total_price numeric NOT NULL DEFAULT 0,
    total_tax numeric NOT NULL DEFAULT 0,
    created_date timestamp NOT NULL DEFAULT now(),
    modified_date timestamp NOT NULL DEFAULT now()
);
CREATE TABLE sales_line (
    sales_line_id serial PRIMARY KEY,
    sales_order_id integer NOT NULL,
    product_id integer NOT NULL,
    expected_shipping_date timestamp,
    qty double precision NOT NULL DEFAULT 0
);
CREATE TABLE vendor (
    vendor_id serial PRIMARY KEY,
    vendor_name varchar(100),
    vendor_description text
);
-- A production request (sales production) for a sales line. Its status is a ProductionStatus code.
CREATE TABLE sales_production (
    sales_production_id serial PRIMARY KEY,
    sales_order_id integer NOT NULL,
    sales_line_id integer NOT NULL,
    due_date timestamp,
    product_id integer NOT NULL,
    qty_requested double precision,
    production_status_id integer NOT NULL,
    created_by integer,
    created_date timestamp NOT NULL DEFAULT now(),
    modified_by integer,
    modified_date timestamp NOT NULL DEFAULT now()
);
-- The request's product and process attributes (one row per request); the product-level copies below
-- have the same attribute columns, one row per product and sales line (the latest written is current).
CREATE TABLE production_product_attribute (
    production_product_attribute_id serial PRIMARY KEY,
    sales_production_id integer NOT NULL UNIQUE,
    material1_type_id integer, material1_backsheet_type_id integer, material1_adhesive_type_id integer, material1_vendor_id integer,
    material1_width double precision, material1_height double precision, material1_number_of_colors integer, material1_material_width double precision,
    material1_cmyk boolean NOT NULL DEFAULT false, material1_color1 varchar(50), material1_color2 varchar(50), material1_color3 varchar(50), material1_color4 varchar(50),
    material1_color5 varchar(50), material1_color6 varchar(50), material1_color7 varchar(50), material1_color8 varchar(50), material1_color9 varchar(50), material1_color10 varchar(50),
    material2_type_id integer, material2_backsheet_type_id integer, material2_adhesive_type_id integer, material2_vendor_id integer,
    material2_width double precision, material2_height double precision, material2_number_of_colors integer, material2_material_width double precision,
    material2_cmyk boolean NOT NULL DEFAULT false, material2_color1 varchar(50), material2_color2 varchar(50), material2_color3 varchar(50), material2_color4 varchar(50),
    material2_color5 varchar(50), material2_color6 varchar(50), material2_color7 varchar(50), material2_color8 varchar(50), material2_color9 varchar(50), material2_color10 varchar(50),
    coating_type_id integer, coating_others varchar(200), partial_adhesive_standard varchar(200), paper_tube_type_id integer,
    foil_standard varchar(200), number_of_foil integer,
    created_by integer,
    modified_by integer,
    modified_date timestamp NOT NULL DEFAULT now()
);
CREATE TABLE production_process_attribute (
    production_process_attribute_id serial PRIMARY KEY,
    sales_production_id integer NOT NULL UNIQUE,
    equipment_type_id integer, cylinder_phi double precision, cylinder_size1 double precision, cylinder_size2 double precision,
    cylinder_size3 double precision, scale_down_rate double precision, print_width double precision, space_vertical double precision,
    space_horizontal double precision, roll_type_id integer, cutting_type_id integer, sheet_per_set integer, arrangement varchar(200),
    backsheet_numbering varchar(200), engraving_type_id integer, printing_resolution_id integer, dot_density_id integer,
    created_by integer,
    modified_by integer,
    modified_date timestamp NOT NULL DEFAULT now()
);
CREATE TABLE product_product_attribute (
    product_product_attribute_id serial PRIMARY KEY,
    product_id integer NOT NULL,
    sales_line_id integer NOT NULL,
    LIKE production_product_attribute INCLUDING DEFAULTS,
    UNIQUE (product_id, sales_line_id)
);
ALTER TABLE product_product_attribute DROP COLUMN production_product_attribute_id, DROP COLUMN sales_production_id;
CREATE TABLE product_process_attribute (
    product_process_attribute_id serial PRIMARY KEY,
    product_id integer NOT NULL,
    sales_line_id integer NOT NULL,
    LIKE production_process_attribute INCLUDING DEFAULTS,
    UNIQUE (product_id, sales_line_id)
);
ALTER TABLE product_process_attribute DROP COLUMN production_process_attribute_id, DROP COLUMN sales_production_id;
-- An order of a production request, or (sales_production_id null) one made for a product alone.
CREATE TABLE production_order (
    production_order_id serial PRIMARY KEY,
    sales_production_id integer,
    product_id integer NOT NULL,
    manufacturing_process_id integer NOT NULL,
    process_order integer NOT NULL DEFAULT 0,
    is_last_process boolean NOT NULL DEFAULT false,
    special_notes text,
    equipment_id integer,
    worker_id integer,
    estimated_production_time double precision,
    ordered_date timestamp,
    due_date timestamp,
    production_order_status_id integer NOT NULL,
    start_date timestamp,
    qty double precision,
    qty_half_finished double precision,
    is_vision_inspection_requested boolean NOT NULL DEFAULT false,
    use_intermediate_product boolean NOT NULL DEFAULT false,
    notes text,
    default_issuing_location_id integer,
    default_receiving_location_id integer,
    is_quality_check_passed boolean,
    is_optical_inspection_passed boolean,
    wood_pattern_id integer,
    deleted_flag boolean NOT NULL DEFAULT false,
    created_by integer,
    modified_by integer,
    modified_date timestamp NOT NULL DEFAULT now()
);
CREATE TABLE wood_pattern (
    wood_pattern_id serial PRIMARY KEY,
    wood_pattern_code varchar(50),
    wood_pattern_description text
);

-- ==== production quality results, conformity ====
CREATE TABLE production_quality_check_result (
    production_quality_check_result_id serial PRIMARY KEY,
    production_order_id integer NOT NULL,
    quality_check_type_id integer NOT NULL,
    quality_check_list_id integer NOT NULL,
    quality_check_date timestamp NOT NULL,
    sampling_qty numeric NOT NULL,
    passed_qty numeric,
    created_by integer,
    modified_by integer,
    modified_date timestamp NOT NULL DEFAULT now()
);
CREATE TABLE production_quality_check_result_details (
    production_quality_check_result_details_id serial PRIMARY KEY,
    production_quality_check_result_id integer NOT NULL,
    quality_check_point_id integer NOT NULL,
    qty double precision NOT NULL,
    value double precision,
    quality_value_id integer,
    result_id integer NOT NULL,
    deleted_flag boolean NOT NULL DEFAULT false,
    created_by integer,
    created_date timestamp NOT NULL DEFAULT now(),
    modified_by integer,
    modified_date timestamp NOT NULL DEFAULT now()
);
CREATE TABLE conformity (
    conformity_id serial PRIMARY KEY,
    sales_production_id integer NOT NULL,
    sales_order_id integer NOT NULL,
    product_id integer NOT NULL,
    customer_id integer NOT NULL,
    occurrence_type_id integer NOT NULL,
    conformity_date timestamp NOT NULL,
    qty double precision,
    price double precision,
    defective_type_id integer NOT NULL,
    defective_reason_id integer NOT NULL,
    result text,
    disposal_record_id integer,
    worker_name varchar(100),
    created_by integer,
    modified_by integer,
    modified_date timestamp NOT NULL DEFAULT now()
);

-- ==== files ====
-- A file attached to an owner (owner_type "ProductionOrder" and its id), stored as {file_attach_id}_{file_name}{extension}
-- in the program's files folder (App.config FilesFolder).
CREATE TABLE file_attach (
    file_attach_id serial PRIMARY KEY,
    owner_id integer NOT NULL,
    owner_type varchar(50) NOT NULL,
    file_attach_type_id integer NOT NULL,
    file_name varchar(200) NOT NULL,
    extension varchar(20) NOT NULL
);
