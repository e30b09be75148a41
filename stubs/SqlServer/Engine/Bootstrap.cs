// Part of the stand-in for Microsoft SQL Server (no real SQL Server can run here): PostgreSQL does the work.
// Run once when the PostgreSQL database behind a SQL database is created: the engine's catalog tables,
// T-SQL's implicit conversions (1/0 for bit, strings for uniqueidentifier and datetime), string +,
// and the T-SQL built-in functions as PostgreSQL functions.
namespace SqlServerStandIn;

/// <summary>
/// Several built-ins here differ from SQL Server. STR pads with lpad, which cuts a number longer
/// than the given length, where SQL Server returns asterisks. ISNUMERIC accepts only digits, a
/// sign, a point and an exponent, so '$' or '1,000' give 0 here but 1 in SQL Server. DATALENGTH
/// counts two bytes per character even where SQL Server's varchar would count one. OBJECT_ID
/// ignores its second, type argument, which SQL Server uses to return NULL for an object of another
/// type.
/// </summary>
static class Bootstrap
{
    /// <summary>
    /// Unlike SQL Server, DATEPART weekday is always Sunday = 1 whatever SET DATEFIRST says, and
    /// week gives the ISO week rather than counting from 1 January. tsql_identity reads lastval, so
    /// a value generated inside a trigger counts, which SCOPE_IDENTITY ignores. CONVERT of a date
    /// with style 0, 100 or an unlisted style gives 'YYYY-MM-DD HH24:MI:SS' instead of 'mon dd yyyy
    /// hh:miAM'. numeric_precision in information_schema.columns is NULL for int columns, where SQL
    /// Server gives 10.
    /// </summary>
    public const string Sql = """
ALTER DATABASE "{DB}" SET search_path = public, pg_catalog;
SET search_path = public, pg_catalog;

CREATE TABLE tsql_procs (name text PRIMARY KEY, id integer GENERATED ALWAYS AS IDENTITY, def text NOT NULL);
CREATE TABLE tsql_names (lname text PRIMARY KEY, name text NOT NULL);

-- bit columns compared with and assigned 1/0
UPDATE pg_cast SET castcontext = 'i' WHERE castsource = 'int4'::regtype AND casttarget = 'bool'::regtype;
-- uniqueidentifier and datetime compared with strings
CREATE CAST (text AS uuid) WITH INOUT AS IMPLICIT;
CREATE CAST (varchar AS uuid) WITH INOUT AS IMPLICIT;
CREATE CAST (text AS timestamp) WITH INOUT AS IMPLICIT;
CREATE CAST (varchar AS timestamp) WITH INOUT AS IMPLICIT;
-- '' (or blanks) stored into an int column is 0
CREATE FUNCTION tsql_text_int(text) RETURNS integer LANGUAGE sql IMMUTABLE AS $$SELECT CASE WHEN btrim($1) = '' THEN 0 ELSE int4in(btrim($1)::cstring) END$$;
CREATE CAST (text AS integer) WITH FUNCTION tsql_text_int(text) AS ASSIGNMENT;
-- text columns are citext: compared case-insensitively, as under SQL Server's default collation
CREATE EXTENSION citext;
CREATE CAST (citext AS uuid) WITH INOUT AS IMPLICIT;
CREATE CAST (citext AS timestamp) WITH INOUT AS IMPLICIT;
-- a text column compared with an int: the text is converted to int, as SQL Server does
DO $$DECLARE op text; fn text; BEGIN
    FOREACH op IN ARRAY ARRAY['=', '<>', '<', '>', '<=', '>='] LOOP
        fn := 'tsql_cmp_' || md5(op);
        EXECUTE format('CREATE FUNCTION %I(citext, integer) RETURNS boolean LANGUAGE sql IMMUTABLE AS %L', fn, 'SELECT tsql_text_int($1::text) ' || op || ' $2');
        EXECUTE format('CREATE FUNCTION %I(integer, citext) RETURNS boolean LANGUAGE sql IMMUTABLE AS %L', fn, 'SELECT $1 ' || op || ' tsql_text_int($2::text)');
        EXECUTE format('CREATE OPERATOR %s (LEFTARG = citext, RIGHTARG = integer, FUNCTION = %I)', op, fn);
        EXECUTE format('CREATE OPERATOR %s (LEFTARG = integer, RIGHTARG = citext, FUNCTION = %I)', op, fn);
    END LOOP;
END$$;

-- string concatenation with +
CREATE OPERATOR + (LEFTARG = text, RIGHTARG = text, FUNCTION = textcat);
-- datetime +/- a number of days
CREATE FUNCTION tsql_ts_plus(timestamp, integer) RETURNS timestamp LANGUAGE sql IMMUTABLE AS 'SELECT $1 + make_interval(days => $2)';
CREATE FUNCTION tsql_ts_minus(timestamp, integer) RETURNS timestamp LANGUAGE sql IMMUTABLE AS 'SELECT $1 - make_interval(days => $2)';
CREATE OPERATOR + (LEFTARG = timestamp, RIGHTARG = integer, FUNCTION = tsql_ts_plus);
CREATE OPERATOR - (LEFTARG = timestamp, RIGHTARG = integer, FUNCTION = tsql_ts_minus);

-- SUM/AVG of int give int, as in SQL Server (found before pg_catalog's through the search path)
CREATE AGGREGATE sum(integer) (SFUNC = int4pl, STYPE = integer);
CREATE AGGREGATE sum(bigint) (SFUNC = int8pl, STYPE = bigint);
CREATE FUNCTION tsql_avg_int_final(bigint[]) RETURNS integer LANGUAGE sql IMMUTABLE AS 'SELECT CASE WHEN $1[1] = 0 THEN NULL ELSE ($1[2] / $1[1])::integer END';
CREATE AGGREGATE avg(integer) (SFUNC = int4_avg_accum, STYPE = bigint[], FINALFUNC = tsql_avg_int_final, INITCOND = '{0,0}');

-- ISNULL(x, <integer literal>): also for bit columns
CREATE FUNCTION isnull(boolean, boolean) RETURNS boolean LANGUAGE sql IMMUTABLE AS 'SELECT COALESCE($1, $2)';
CREATE FUNCTION isnull(integer, integer) RETURNS integer LANGUAGE sql IMMUTABLE AS 'SELECT COALESCE($1, $2)';
CREATE FUNCTION isnull(bigint, bigint) RETURNS bigint LANGUAGE sql IMMUTABLE AS 'SELECT COALESCE($1, $2)';
CREATE FUNCTION isnull(numeric, numeric) RETURNS numeric LANGUAGE sql IMMUTABLE AS 'SELECT COALESCE($1, $2)';
CREATE FUNCTION isnull(double precision, double precision) RETURNS double precision LANGUAGE sql IMMUTABLE AS 'SELECT COALESCE($1, $2)';
CREATE FUNCTION isnull(text, text) RETURNS text LANGUAGE sql IMMUTABLE AS 'SELECT COALESCE($1, $2)';

-- CAST(x AS int) truncates
CREATE FUNCTION tsql_trunc(numeric) RETURNS numeric LANGUAGE sql IMMUTABLE AS 'SELECT trunc($1)';
CREATE FUNCTION tsql_trunc(double precision) RETURNS double precision LANGUAGE sql IMMUTABLE AS 'SELECT trunc($1)';
CREATE FUNCTION tsql_trunc(real) RETURNS double precision LANGUAGE sql IMMUTABLE AS 'SELECT trunc($1)';
CREATE FUNCTION tsql_trunc(integer) RETURNS integer LANGUAGE sql IMMUTABLE AS 'SELECT $1';
CREATE FUNCTION tsql_trunc(bigint) RETURNS bigint LANGUAGE sql IMMUTABLE AS 'SELECT $1';
CREATE FUNCTION tsql_trunc(smallint) RETURNS smallint LANGUAGE sql IMMUTABLE AS 'SELECT $1';
CREATE FUNCTION tsql_trunc(boolean) RETURNS boolean LANGUAGE sql IMMUTABLE AS 'SELECT $1';
CREATE FUNCTION tsql_trunc(text) RETURNS text LANGUAGE sql IMMUTABLE AS 'SELECT btrim($1)';

-- string built-ins
CREATE FUNCTION len(text) RETURNS integer LANGUAGE sql IMMUTABLE AS $$SELECT length(rtrim($1, ' '))$$;
CREATE FUNCTION len(bigint) RETURNS integer LANGUAGE sql IMMUTABLE AS 'SELECT length($1::text)';
CREATE FUNCTION len(numeric) RETURNS integer LANGUAGE sql IMMUTABLE AS 'SELECT length($1::text)';
CREATE FUNCTION datalength(text) RETURNS integer LANGUAGE sql IMMUTABLE AS 'SELECT 2 * length($1)';
CREATE FUNCTION datalength(bytea) RETURNS integer LANGUAGE sql IMMUTABLE AS 'SELECT length($1)';
CREATE FUNCTION charindex(text, text) RETURNS integer LANGUAGE sql IMMUTABLE AS 'SELECT strpos($2, $1)';
CREATE FUNCTION charindex(text, text, integer) RETURNS integer LANGUAGE sql IMMUTABLE AS
  'SELECT CASE WHEN $3 <= 1 THEN strpos($2, $1) WHEN strpos(substr($2, $3), $1) = 0 THEN 0 ELSE strpos(substr($2, $3), $1) + $3 - 1 END';
CREATE FUNCTION stuff(text, integer, integer, text) RETURNS text LANGUAGE sql IMMUTABLE AS 'SELECT overlay($1 placing $4 from $2 for $3)';
CREATE FUNCTION square(double precision) RETURNS double precision LANGUAGE sql IMMUTABLE AS 'SELECT $1 * $1';
CREATE FUNCTION round(double precision, integer) RETURNS double precision LANGUAGE sql IMMUTABLE AS 'SELECT round($1::numeric, $2)::double precision';
CREATE FUNCTION round(numeric, integer, integer) RETURNS numeric LANGUAGE sql IMMUTABLE AS 'SELECT CASE WHEN $3 <> 0 THEN trunc($1, $2) ELSE round($1, $2) END';
CREATE FUNCTION isnumeric(text) RETURNS integer LANGUAGE sql IMMUTABLE AS
  $$SELECT CASE WHEN $1 ~ '^\s*[-+]?(\d+\.?\d*|\.\d+)([eE][-+]?\d+)?\s*$' THEN 1 ELSE 0 END$$;
CREATE FUNCTION isdate(text) RETURNS integer LANGUAGE plpgsql IMMUTABLE AS
  $$BEGIN PERFORM $1::timestamp; RETURN 1; EXCEPTION WHEN others THEN RETURN 0; END$$;
CREATE FUNCTION str(double precision, integer DEFAULT 10, integer DEFAULT 0) RETURNS text LANGUAGE sql IMMUTABLE AS
  'SELECT lpad(round($1::numeric, $3)::text, $2)';

-- date built-ins
CREATE FUNCTION getdate() RETURNS timestamp LANGUAGE sql STABLE AS 'SELECT statement_timestamp()::timestamp(3)';
CREATE FUNCTION year(timestamp) RETURNS integer LANGUAGE sql IMMUTABLE AS 'SELECT extract(year FROM $1)::integer';
CREATE FUNCTION month(timestamp) RETURNS integer LANGUAGE sql IMMUTABLE AS 'SELECT extract(month FROM $1)::integer';
CREATE FUNCTION day(timestamp) RETURNS integer LANGUAGE sql IMMUTABLE AS 'SELECT extract(day FROM $1)::integer';
CREATE FUNCTION eomonth(timestamp) RETURNS date LANGUAGE sql IMMUTABLE AS $$SELECT (date_trunc('month', $1) + interval '1 month - 1 day')::date$$;
CREATE FUNCTION dateadd(text, integer, timestamp) RETURNS timestamp LANGUAGE sql IMMUTABLE AS $$
  SELECT CASE $1
    WHEN 'year' THEN $3 + make_interval(years => $2)
    WHEN 'quarter' THEN $3 + make_interval(months => 3 * $2)
    WHEN 'month' THEN $3 + make_interval(months => $2)
    WHEN 'week' THEN $3 + make_interval(weeks => $2)
    WHEN 'hour' THEN $3 + make_interval(hours => $2)
    WHEN 'minute' THEN $3 + make_interval(mins => $2)
    WHEN 'second' THEN $3 + make_interval(secs => $2)
    WHEN 'millisecond' THEN $3 + make_interval(secs => $2 / 1000.0)
    ELSE $3 + make_interval(days => $2) END$$;
CREATE FUNCTION datediff(text, timestamp, timestamp) RETURNS integer LANGUAGE sql IMMUTABLE AS $$
  SELECT (CASE $1
    WHEN 'year' THEN extract(year FROM $3) - extract(year FROM $2)
    WHEN 'quarter' THEN (extract(year FROM $3) * 4 + extract(quarter FROM $3)) - (extract(year FROM $2) * 4 + extract(quarter FROM $2))
    WHEN 'month' THEN (extract(year FROM $3) * 12 + extract(month FROM $3)) - (extract(year FROM $2) * 12 + extract(month FROM $2))
    WHEN 'week' THEN floor(($3::date - date '1900-01-07') / 7.0) - floor(($2::date - date '1900-01-07') / 7.0)
    WHEN 'hour' THEN (extract(epoch FROM date_trunc('hour', $3)) - extract(epoch FROM date_trunc('hour', $2))) / 3600
    WHEN 'minute' THEN (extract(epoch FROM date_trunc('minute', $3)) - extract(epoch FROM date_trunc('minute', $2))) / 60
    WHEN 'second' THEN extract(epoch FROM date_trunc('second', $3)) - extract(epoch FROM date_trunc('second', $2))
    WHEN 'millisecond' THEN round((extract(epoch FROM $3) - extract(epoch FROM $2)) * 1000)
    ELSE $3::date - $2::date END)::integer$$;
CREATE FUNCTION datepart(text, timestamp) RETURNS integer LANGUAGE sql IMMUTABLE AS $$
  SELECT (CASE $1
    WHEN 'year' THEN extract(year FROM $2) WHEN 'quarter' THEN extract(quarter FROM $2)
    WHEN 'month' THEN extract(month FROM $2) WHEN 'dayofyear' THEN extract(doy FROM $2)
    WHEN 'week' THEN extract(week FROM $2) WHEN 'weekday' THEN extract(dow FROM $2) + 1
    WHEN 'hour' THEN extract(hour FROM $2) WHEN 'minute' THEN extract(minute FROM $2)
    WHEN 'second' THEN floor(extract(second FROM $2)) WHEN 'millisecond' THEN floor(extract(milliseconds FROM $2)) % 1000
    ELSE extract(day FROM $2) END)::integer$$;

-- CONVERT(varchar, x, style) and CONVERT(datetime, s, style)
CREATE FUNCTION tsql_fmt(anyelement, integer) RETURNS text LANGUAGE plpgsql IMMUTABLE AS $$
DECLARE t timestamp;
BEGIN
  IF pg_typeof($1) NOT IN ('timestamp without time zone'::regtype, 'date'::regtype, 'timestamp with time zone'::regtype) THEN
    RETURN $1::text;
  END IF;
  t := $1::timestamp;
  RETURN CASE $2 % 100
    WHEN 1 THEN to_char(t, CASE WHEN $2 > 100 THEN 'MM/DD/YYYY' ELSE 'MM/DD/YY' END)
    WHEN 2 THEN to_char(t, CASE WHEN $2 > 100 THEN 'YYYY.MM.DD' ELSE 'YY.MM.DD' END)
    WHEN 3 THEN to_char(t, CASE WHEN $2 > 100 THEN 'DD/MM/YYYY' ELSE 'DD/MM/YY' END)
    WHEN 4 THEN to_char(t, CASE WHEN $2 > 100 THEN 'DD.MM.YYYY' ELSE 'DD.MM.YY' END)
    WHEN 5 THEN to_char(t, CASE WHEN $2 > 100 THEN 'DD-MM-YYYY' ELSE 'DD-MM-YY' END)
    WHEN 8 THEN to_char(t, 'HH24:MI:SS')
    WHEN 11 THEN to_char(t, CASE WHEN $2 > 100 THEN 'YYYY/MM/DD' ELSE 'YY/MM/DD' END)
    WHEN 12 THEN to_char(t, CASE WHEN $2 > 100 THEN 'YYYYMMDD' ELSE 'YYMMDD' END)
    WHEN 20 THEN to_char(t, 'YYYY-MM-DD HH24:MI:SS')
    WHEN 21 THEN to_char(t, 'YYYY-MM-DD HH24:MI:SS.MS')
    WHEN 23 THEN to_char(t, 'YYYY-MM-DD')
    WHEN 26 THEN to_char(t, 'YYYY-MM-DD"T"HH24:MI:SS.MS')
    WHEN 27 THEN to_char(t, 'YYYY-MM-DD"T"HH24:MI:SS.MS')
    ELSE to_char(t, 'YYYY-MM-DD HH24:MI:SS') END;
END$$;
CREATE FUNCTION tsql_todate(text, integer) RETURNS timestamp LANGUAGE sql IMMUTABLE AS $$
  SELECT CASE $2 % 100
    WHEN 1 THEN to_timestamp($1, 'MM/DD/YYYY')::timestamp
    WHEN 3 THEN to_timestamp($1, 'DD/MM/YYYY')::timestamp
    WHEN 4 THEN to_timestamp($1, 'DD.MM.YYYY')::timestamp
    WHEN 5 THEN to_timestamp($1, 'DD-MM-YYYY')::timestamp
    WHEN 11 THEN to_timestamp($1, 'YYYY/MM/DD')::timestamp
    WHEN 12 THEN to_timestamp($1, 'YYYYMMDD')::timestamp
    ELSE $1::timestamp END$$;

-- @@IDENTITY / SCOPE_IDENTITY(): the last identity value generated in this session
CREATE FUNCTION tsql_identity() RETURNS numeric(38,0) LANGUAGE plpgsql VOLATILE AS $$
BEGIN RETURN lastval(); EXCEPTION WHEN others THEN RETURN NULL; END$$;
CREATE FUNCTION ident_current(text) RETURNS numeric(38,0) LANGUAGE plpgsql VOLATILE AS $$
DECLARE s text; v bigint;
BEGIN
  s := pg_get_serial_sequence(lower(regexp_replace(replace(replace($1, '[', ''), ']', ''), '^.*\.', '')), (SELECT a.attname FROM pg_attribute a
       WHERE a.attrelid = lower(regexp_replace(replace(replace($1, '[', ''), ']', ''), '^.*\.', ''))::regclass AND a.attidentity <> '' LIMIT 1));
  EXECUTE 'SELECT last_value FROM ' || s INTO v;
  RETURN v;
EXCEPTION WHEN others THEN RETURN NULL;
END$$;

-- OBJECT_ID: tables, views, functions, the engine's procedures, #temp tables
CREATE FUNCTION object_id(text, text DEFAULT NULL) RETURNS integer LANGUAGE plpgsql STABLE AS $$
DECLARE nm text; r integer;
BEGIN
  nm := lower(regexp_replace(replace(replace($1, '[', ''), ']', ''), '^.*\.', ''));
  IF left(nm, 1) = '#' THEN
    SELECT c.oid::integer INTO r FROM pg_class c WHERE c.relname = nm AND c.relnamespace = pg_my_temp_schema();
    RETURN r;
  END IF;
  SELECT c.oid::integer INTO r FROM pg_class c JOIN pg_namespace s ON s.oid = c.relnamespace
    WHERE c.relname = nm AND s.nspname = 'public' AND c.relkind IN ('r', 'v', 'm', 'p') LIMIT 1;
  IF r IS NOT NULL THEN RETURN r; END IF;
  SELECT p.oid::integer INTO r FROM pg_proc p JOIN pg_namespace s ON s.oid = p.pronamespace
    WHERE p.proname = nm AND s.nspname = 'public' LIMIT 1;
  IF r IS NOT NULL THEN RETURN r; END IF;
  SELECT 1000000000 + id INTO r FROM tsql_procs WHERE name = nm;
  RETURN r;
END$$;

CREATE VIEW "sys.objects" AS
  SELECT COALESCE(n.name, c.relname)::varchar(128) AS name, c.oid::integer AS object_id,
         (CASE c.relkind WHEN 'v' THEN 'V' ELSE 'U' END)::char(2) AS type,
         (CASE c.relkind WHEN 'v' THEN 'VIEW' ELSE 'USER_TABLE' END)::varchar(60) AS type_desc, 1 AS schema_id
  FROM pg_class c JOIN pg_namespace s ON s.oid = c.relnamespace LEFT JOIN tsql_names n ON n.lname = c.relname
  WHERE s.nspname = 'public' AND c.relkind IN ('r', 'v') AND c.relname NOT IN ('tsql_procs', 'tsql_names')
  UNION ALL
  SELECT COALESCE(n.name, p.proname)::varchar(128), p.oid::integer,
         (CASE WHEN p.proretset THEN 'IF' ELSE 'FN' END)::char(2),
         (CASE WHEN p.proretset THEN 'SQL_INLINE_TABLE_VALUED_FUNCTION' ELSE 'SQL_SCALAR_FUNCTION' END)::varchar(60), 1
  FROM pg_proc p JOIN pg_namespace s ON s.oid = p.pronamespace LEFT JOIN tsql_names n ON n.lname = p.proname
  WHERE s.nspname = 'public' AND p.prokind = 'f' AND EXISTS (SELECT 1 FROM tsql_names x WHERE x.lname = p.proname)
  UNION ALL
  SELECT COALESCE(n.name, t.name)::varchar(128), 1000000000 + t.id, 'P'::char(2), 'SQL_STORED_PROCEDURE'::varchar(60), 1
  FROM tsql_procs t LEFT JOIN tsql_names n ON n.lname = t.name;
CREATE VIEW "sys.tables" AS SELECT name, object_id, type, type_desc, schema_id FROM "sys.objects" WHERE type = 'U';
CREATE VIEW "sys.views" AS SELECT name, object_id, type, type_desc, schema_id FROM "sys.objects" WHERE type = 'V';
CREATE VIEW "sys.procedures" AS SELECT name, object_id, type, type_desc, schema_id FROM "sys.objects" WHERE type = 'P';
CREATE VIEW "information_schema.tables" AS
  SELECT current_database()::varchar(128) AS table_catalog, 'dbo'::varchar(128) AS table_schema,
         COALESCE(n.name, c.relname)::varchar(128) AS table_name,
         (CASE c.relkind WHEN 'v' THEN 'VIEW' ELSE 'BASE TABLE' END)::varchar(10) AS table_type
  FROM pg_class c JOIN pg_namespace s ON s.oid = c.relnamespace LEFT JOIN tsql_names n ON n.lname = c.relname
  WHERE s.nspname = 'public' AND c.relkind IN ('r', 'v') AND c.relname NOT IN ('tsql_procs', 'tsql_names') AND c.relname NOT LIKE '%.%';
CREATE VIEW "information_schema.columns" AS
  SELECT current_database()::varchar(128) AS table_catalog, 'dbo'::varchar(128) AS table_schema,
         COALESCE(n.name, c.relname)::varchar(128) AS table_name, COALESCE(cn.name, a.attname)::varchar(128) AS column_name,
         a.attnum::integer AS ordinal_position, pg_get_expr(d.adbin, d.adrelid)::varchar(4000) AS column_default,
         (CASE WHEN a.attnotnull THEN 'NO' ELSE 'YES' END)::varchar(3) AS is_nullable,
         (CASE t.typname WHEN 'int4' THEN 'int' WHEN 'int8' THEN 'bigint' WHEN 'int2' THEN 'smallint' WHEN 'bool' THEN 'bit'
            WHEN 'numeric' THEN 'decimal' WHEN 'uuid' THEN 'uniqueidentifier' WHEN 'timestamp' THEN 'datetime' WHEN 'timestamptz' THEN 'datetimeoffset'
            WHEN 'float8' THEN 'float' WHEN 'float4' THEN 'real' WHEN 'bytea' THEN 'varbinary' WHEN 'varchar' THEN 'nvarchar' WHEN 'citext' THEN 'nvarchar'
            WHEN 'text' THEN 'nvarchar' WHEN 'bpchar' THEN 'nchar' ELSE t.typname END)::varchar(128) AS data_type,
         (CASE WHEN t.typname IN ('varchar', 'bpchar') AND a.atttypmod > 4 THEN a.atttypmod - 4
               WHEN t.typname IN ('text', 'bytea', 'citext') OR t.typname = 'varchar' THEN -1 END)::integer AS character_maximum_length,
         (CASE WHEN t.typname = 'numeric' AND a.atttypmod > 4 THEN ((a.atttypmod - 4) >> 16) & 65535 END)::smallint AS numeric_precision,
         (CASE WHEN t.typname = 'numeric' AND a.atttypmod > 4 THEN (a.atttypmod - 4) & 65535 END)::integer AS numeric_scale
  FROM pg_class c JOIN pg_namespace s ON s.oid = c.relnamespace
  JOIN pg_attribute a ON a.attrelid = c.oid AND a.attnum > 0 AND NOT a.attisdropped
  JOIN pg_type t ON t.oid = a.atttypid
  LEFT JOIN pg_attrdef d ON d.adrelid = c.oid AND d.adnum = a.attnum
  LEFT JOIN tsql_names n ON n.lname = c.relname LEFT JOIN tsql_names cn ON cn.lname = a.attname
  WHERE s.nspname = 'public' AND c.relkind IN ('r', 'v') AND c.relname NOT IN ('tsql_procs', 'tsql_names') AND c.relname NOT LIKE '%.%';
CREATE VIEW sysobjects AS SELECT name, object_id AS id, type AS xtype, type FROM "sys.objects";
""";
}
