-- ChangeSetBundleService: unit-of-sale rows that differ between two map table sets.
-- ${previous_table_name}, ${next_table_name}: the unit-of-sale tables of the previous and the next set.
-- CD_PRV/CD_NXT: the row's hash in each set, NULL where the row is not in that set.
SELECT N.[CAT_CD], N.[TYPE], N.[ID], N.[CAT_NO], N.[TITLE], N.[USAGE], N.[U_TYPE],
       P.[HCODE] AS [CD_PRV], N.[HCODE] AS [CD_NXT]
  FROM ${next_table_name} N
  LEFT OUTER JOIN ${previous_table_name} P
    ON P.[CAT_CD] = N.[CAT_CD]
   AND P.[TYPE] = N.[TYPE]
   AND P.[ID] = N.[ID]
 WHERE P.[CAT_CD] IS NULL OR P.[HCODE] <> N.[HCODE]
UNION ALL
SELECT P.[CAT_CD], P.[TYPE], P.[ID], P.[CAT_NO], P.[TITLE], P.[USAGE], P.[U_TYPE],
       P.[HCODE], NULL
  FROM ${previous_table_name} P
 WHERE NOT EXISTS (SELECT * FROM ${next_table_name} N
                    WHERE P.[CAT_CD] = N.[CAT_CD]
                      AND P.[TYPE] = N.[TYPE]
                      AND P.[ID] = N.[ID])
