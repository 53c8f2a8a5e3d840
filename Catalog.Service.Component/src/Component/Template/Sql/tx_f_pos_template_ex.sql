-- ChangeSetBundleService, first change set: every polygon vertex row of a map table set, as added.
-- ${next_table_name}: the set's polygon vertex table. CD_PRV is NULL, CD_NXT the row's hash.
SELECT N.[CAT_CD], N.[TYPE], N.[NAME], N.[SCALE], N.[GRP_ID], N.[SEQ_NO], N.[LATITUDE], N.[LONGITUDE],
       CAST(NULL AS INT) AS [CD_PRV], N.[HCODE] AS [CD_NXT]
  FROM ${next_table_name} N
