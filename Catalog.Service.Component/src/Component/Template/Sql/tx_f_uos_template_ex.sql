-- ChangeSetBundleService, first change set: every unit-of-sale row of a map table set, as added.
-- ${next_table_name}: the set's unit-of-sale table. CD_PRV is NULL, CD_NXT the row's hash.
SELECT N.[CAT_CD], N.[TYPE], N.[ID], N.[CAT_NO], N.[TITLE], N.[USAGE], N.[U_TYPE],
       CAST(NULL AS INT) AS [CD_PRV], N.[HCODE] AS [CD_NXT]
  FROM ${next_table_name} N
