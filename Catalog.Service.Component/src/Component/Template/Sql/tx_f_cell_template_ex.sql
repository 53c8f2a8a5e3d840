-- ChangeSetBundleService, first change set: every cell row of a map table set, as added.
-- ${next_table_name}: the set's cell table. CD_PRV is NULL, CD_NXT the row's hash.
SELECT N.[CAT_CD], N.[TYPE], N.[NAME], N.[SCALE], N.[USAGE], N.[TITLE], N.[EDITION], N.[U_ID],
       CAST(NULL AS INT) AS [CD_PRV], N.[HCODE] AS [CD_NXT]
  FROM ${next_table_name} N
