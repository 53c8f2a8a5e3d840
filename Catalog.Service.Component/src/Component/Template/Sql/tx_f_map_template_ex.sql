-- ChangeSetBundleService, first change set: every map catalogue row of a map table set, as added.
-- ${next_table_name}: the set's map catalogue table. CD_PRV is NULL, CD_NXT the row's hash.
SELECT N.[CAT_CD], N.[TYPE], N.[SCHEMA_VERSION], N.[EDITION], N.[DATE_STAMP],
       CAST(NULL AS INT) AS [CD_PRV], N.[HCODE] AS [CD_NXT]
  FROM ${next_table_name} N
