-- Tables that the GML import reads and writes, in their plainest form. Loading this file drops and
-- recreates them all.
DROP TABLE IF EXISTS F_COMMUNITY, F_PARCEL, F_PARCEL_LAND_USE, F_AREA_USE_DIC, F_SOIL_QUALITY_DIC,
    V_ADDRESS, V_PARCEL_PARTICIPATION, V_PARCEL_PARTICIPATION_SUB_OWNER, FX_SWDE_LOG,
    F_AROD_LAND_USE, V_ARODES_PARTICIPATION_AREA_SUB_OWNER;

CREATE TABLE F_COMMUNITY (
    COUNTY_CD text,
    DISTRICT_CD text,
    MUNICIPALITY_CD text,
    COMMUNITY_CD text,
    COMMUNITY_NAME text
);

CREATE TABLE F_PARCEL (
    PARCEL_INT_NUM integer,
    PARCEL_NR text,
    COUNTY_CD text,
    DISTRICT_CD text,
    MUNICIPALITY_CD text,
    COMMUNITY_CD text,
    PARCEL_AREA real,
    LAND_REGISTER_NR text,
    PARCEL_ADD_INFO text,
    OWNERSHIP_CD text
);

CREATE TABLE F_PARCEL_LAND_USE (
    PARCEL_INT_NUM integer,
    SHAPE_NR integer,
    SOIL_QUALITY_CD text,
    AREA_USE_CD text,
    LAND_USE_AREA real
);

CREATE TABLE F_AREA_USE_DIC (
    AREA_USE_CD text,
    AREA_USE_NAME text,
    AREA_USE_NR smallint
);

CREATE TABLE F_SOIL_QUALITY_DIC (
    SOIL_QUALITY_CD text
);

INSERT INTO F_SOIL_QUALITY_DIC (SOIL_QUALITY_CD) VALUES
    ('I'), ('II'), ('IIIa'), ('IIIb'), ('III'), ('IVa'), ('IVb'), ('IV'), ('V'), ('VI'), ('VIz');

CREATE TABLE V_ADDRESS (
    ADDR_NR integer,
    NAME_1 text,
    NAME_2 text,
    PLACE text,
    STREET text,
    POST_CD text,
    STAT_INFO text,
    TAX_NR text,
    ADDR_GRP_FL text,
    STATUS_OWNER_CD text,
    SUB_OWNER_CD text
);

CREATE TABLE V_PARCEL_PARTICIPATION (
    ADDR_NR integer,
    PARCEL_INT_NUM integer,
    PART_NUMERATOR integer,
    PART_DENOMINATOR integer,
    SECOND_ADDR_NR integer,
    CWD text
);

CREATE TABLE V_PARCEL_PARTICIPATION_SUB_OWNER (
    ADDR_NR integer,
    PARCEL_INT_NUM integer,
    PART_NUMERATOR integer,
    PART_DENOMINATOR integer,
    SECOND_ADDR_NR integer,
    CWD text,
    STATUS_OWNER_CD text,
    SUB_OWNER_CD text,
    PART_PERCENT real
);

CREATE TABLE FX_SWDE_LOG (
    SESSION_ID text,
    FILE_NAME text,
    OBJECT_TYPE text,
    PARCEL_INT_NUM integer,
    DZE_IDD text,
    DESCRIPTION text
);

CREATE TABLE F_AROD_LAND_USE (
    PARCEL_INT_NUM integer
);

CREATE TABLE V_ARODES_PARTICIPATION_AREA_SUB_OWNER (
    ADDR_NR integer
);
