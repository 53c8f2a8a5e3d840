-- SchedulerTriggerService.SelectTargets/SelectTarget: the catalogue categories the vessel ${imo}
-- still lacks. One row per category: code, catalogue version, version sent to the vessel (NULL
-- when none was sent). The catalogue version is the highest one granted to the vessel through
-- its deploy setup (in use): the default owner (user type 101, TORVELIN), its ship owner (102,
-- CUST_CD), its IMO (103) or its ship code (104), as SchedulerVersionCriteria selects them.
SELECT V.[CAT_CD], V.[CAT_VER], V.[SENT_VER]
  FROM (SELECT C.[TYPE] AS [CAT_CD], MAX(C.[VERSION]) AS [CAT_VER],
               (SELECT MAX(S.[VERSION]) FROM SCH.TB_INFO_SENT_VERSION S
                 WHERE S.[CUST_CD] = '${imo}' AND S.[TYPE] = C.[TYPE]) AS [SENT_VER]
          FROM SCH.TB_CFG_INST_DEPLOY_SETUP D
         INNER JOIN SCH.TB_CFG_CAT_VERSION C
            ON (C.[S_TYPE] = '101' AND C.[CUST_CD] = 'TORVELIN')
            OR (C.[S_TYPE] = '102' AND C.[CUST_CD] = D.[CUST_CD])
            OR (C.[S_TYPE] = '103' AND C.[CUST_CD] = D.[IMO])
            OR (C.[S_TYPE] = '104' AND C.[CUST_CD] = D.[SHIP_CD])
         WHERE D.[IMO] = '${imo}' AND D.[IN_USE] = 'Y'
         GROUP BY C.[TYPE]) V
 WHERE V.[SENT_VER] IS NULL OR V.[SENT_VER] < V.[CAT_VER]
 ORDER BY V.[CAT_CD]
