-- SchedulerTriggerService.SelectVersionTable: the version table of the vessel ${imo}. One row per
-- catalogue category granted to it: code, catalogue version, version sent to the vessel (NULL
-- when none was sent). Catalogue versions are chosen as in sch_version_query.sql.
SELECT C.[TYPE] AS [CAT_CD], MAX(C.[VERSION]) AS [CAT_VER],
       (SELECT MAX(S.[VERSION]) FROM SCH.TB_INFO_SENT_VERSION S
         WHERE S.[CUST_CD] = '${imo}' AND S.[TYPE] = C.[TYPE]) AS [SENT_VER]
  FROM SCH.TB_CFG_INST_DEPLOY_SETUP D
 INNER JOIN SCH.TB_CFG_CAT_VERSION C
    ON (C.[S_TYPE] = '101' AND C.[CUST_CD] = 'TORVELIN')
    OR (C.[S_TYPE] = '102' AND C.[CUST_CD] = D.[CUST_CD])
    OR (C.[S_TYPE] = '103' AND C.[CUST_CD] = D.[IMO])
    OR (C.[S_TYPE] = '104' AND C.[CUST_CD] = D.[SHIP_CD])
 WHERE D.[IMO] = '${imo}' AND D.[IN_USE] = 'Y'
 GROUP BY C.[TYPE]
 ORDER BY C.[TYPE]
