/*
 * Builds the order-statistics data set from one Oracle query and then reworks its text columns.
 * GetVK02 reads its filter values from a UI row and places them into the SQL text; the four date
 * bounds are checked first by NumericLiteral. The command is passed to Connect2Proxy. The first
 * returned table is renamed WASTAMM, several text columns are decoded again from their Latin-1
 * bytes as GB2312, and the DA day-band codes are replaced with Chinese labels. BuildVELBETORData
 * only calls GetVK02 and merges the result into a new DataSet, which the report class reads by the
 * WASTAMM name.
 */
#region 引用命名空间

using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.OracleClient;
using System.Diagnostics;
using System.Globalization;
using ReflectionStudio.Core.Events;

#endregion

namespace WPFExcelReport
{
    public class VELBETORData : BaseFunction
    {

        //constructor
        public VELBETORData()
        {
        }

        public VELBETORData(Dictionary<string, Object> DicGlobalPara)
            : base(DicGlobalPara)
        {
            
        }

		//获取订单统计数
		public DataSet GetVK02(DataRow dwUI)
		{
			//result
		    DataSet newDataSet;
		    // Holds the result that is returned; if the proxy's set has no tables, the caller
		    // still gets an empty DataSet.
		    DataSet newDataSet2 = new DataSet();
		    // FillInExcelData in VELBETORReport looks up the table by this exact name, so the two
		    // must stay in step.
		    const string strTableName = "WASTAMM";
		    //condition
		    string strPosType = dwUI["POSTYPE"].ToString().Trim().Replace("'", "''");
		    // Each filter value is trimmed and has its single quotes doubled so it can sit inside
		    // a quoted SQL literal. A DBNull becomes an empty string, and a column missing from
		    // dwUI makes the DataRow indexer throw.
		    string strKrs = dwUI["KRS"].ToString().Trim().Replace("'", "''");
		    string strLfd = dwUI["LFD"].ToString().Trim().Replace("'", "''");
			// The query treats fixed sentinel values as "no filter": 'AAA' for POSTYPE, 'AA' for
			// KRS, '000000' for LFD, '00000000' for CUSTOMER, fifteen A's for CUPO and eight A's
			// for STAFF. Any other value must match exactly, and CUPO and STAFF are compared
			// against trimmed columns.
			string strKunDnr = dwUI["CUSTOMER"].ToString().Trim().Replace("'", "''");
			string strVkpkDkomm = dwUI["CUPO"].ToString().Trim().Replace("'", "''");
			string strVkpSachBe = dwUI["STAFF"].ToString().Trim().Replace("'", "''");
			// ARTICLE and DESCR are used as LIKE '%value%' patterns, so an empty value matches
			// every row, and a % or _ in the input acts as a wildcard.
			string strVkpArt    = dwUI["ARTICLE"].ToString().Trim().Replace("'", "''");
			string strDescr     = dwUI["DESCR"].ToString().Trim().Replace("'", "''");
			// The four date bounds go into the SQL unquoted after NumericLiteral checks them, so
			// an empty or non-numeric bound throws ArgumentException before the command reaches
			// Connect2Proxy.
			string strVkpLvdat0 = dwUI["FROMDNDATE"].ToString().Trim().Replace("'", "''");
			string strVkpLvdat1 = dwUI["ENDDNDATE"].ToString().Trim().Replace("'", "''");
			// FROMDNDATE/ENDDNDATE bound VKPLIEFTERM and FROMDATE/ENDDATE bound VKPNEUDAT, both
			// inclusive at each end.
			string strVkpNeudat0 = dwUI["FROMDATE"].ToString().Trim().Replace("'", "''");
			string strVkpNeudat1 = dwUI["ENDDATE"].ToString().Trim().Replace("'", "''");
		    //拼凑查询语句
		    try
		    {
		        // The command is created on the inherited OracleDB connection but only carries the
		        // SQL text; it is then handed to Connect2Proxy.
		        orlReadCommand = OracleDB.CreateCommand();
		        // The inner select joins VKPOS to VAART, VAFARBEN, KDSTAMM and HRSTAMM as inner
		        // joins, so any position missing one of these records is dropped. VAKDBEZ, both
		        // address views (A1, A2) and the remark view A3 are outer joins marked (+). DESCR
		        // is computed inside, so its filter and the ORDER BY on ORDERNO, ITEM sit in the
		        // outer query. ORDERNO joins KRS, a dash and LFD as a number: KRS 'AB' with LFD
		        // '000123' gives 'AB-123'.
		        orlReadCommand.CommandText =
				"SELECT * FROM "+
				"(SELECT A.VKPAUFKRS||'-'||TO_NUMBER(A.VKPAUFLFD) AS ORDERNO,TO_NUMBER(A.VKPAUFPOS) AS ITEM, "+
				"  A.VKPNEUBEN,A.VKPNEUDAT,TO_NUMBER(A.VKPKUNDNR) AS BRANDCU,A.VKPSACHBE,TRIM(H.HRNNAME) AS SCHB, "+
				"  A.VKPPOSTYP,A.VKPKOLL,TRIM(A.VKPART) AS VKPART,TRIM(A.VKPFARBE) AS VKPFARBE,A.VKPMENGE1*0.01 AS QTY,VKPMEEH, "+
				"  SUM(TRUNC(A.VKPMENGE1*0.01*VKPMEEHFKT*0.000001))OVER(PARTITION BY A.VKPAUFKRS,A.VKPAUFLFD) AS MQTY, "+
				"  A.VKPPREIS*0.001 AS PRICS,A.VKPPREH,A.VKPWUTERM,A.VKPLIEFTERM,A.VKPKKOLL, "+
				"  NVL(A3.REMARK,A.VKPZUSATZ) AS REFERENCES,A.VKPKDKOMM,A.VKPWAEHRSL, "+
				"  B.VAAPRGR AS PRDGRP,(select substr(sddaten,2,20)  "+
				"  from sddat where sdsa = '0196' and substr(sdkey,24,1)='V' "+
				"  and substr(sddaten,1,1)='A' and substr(sdkey,3,3) = B.VAAPRGR ) as PRDNAME, "+
				"  B.VAAARTGRP AS ARTGRP,(select substr(sddaten,2,20)  "+
				"  from sddat where sdsa = '0178' and substr(sdkey,24,1)='V' "+
				"  and substr(sddaten,1,1)='A' and substr(sdkey,3,3) = B.VAAARTGRP ) as ARTNAME, "+
				"  B.VAATAX AS LABEL,(select substr(sddaten,2,20)  "+
				"  from sddat where sdsa = '0568' and substr(sdkey,24,1)='V' "+
				"  and substr(sddaten,1,1)='A' and substr(sdkey,3,3) = B.VAATAX ) as LABELNAME, "+
				"  VAABUSIMODE AS BRAND,(select substr(sddaten,2,20)  "+
				"  from sddat where sdsa = '0597' and substr(sdkey,24,1)='V'  "+
				"  and substr(sddaten,1,1)='A' and substr(sdkey,3,3) = VAABUSIMODE ) as BRANDN, "+
				"  VAAALTERNAT AS STR,(select substr(sddaten,52,10)  "+
				"  from sddat where sdsa = '0734' and substr(sddaten,1,1)='A'  "+
				"  and substr(sdkey,3,1) = VAAALTERNAT ) as STRNAME, "+
				"  VAABRTVON*0.01 AS VALIDWID,nvl((SELECT MAX(TRIM(T2.TXTKTEXT)) AS YARN "+
				" from txtind T1,TXTKON T2 where T1.txtitxtart = 'VAD' "+
				" AND T1.TXTIMANDANT = T2.TXTKMANDANT AND T1.TXTIPIND = T2.TXTKPIND "+
				" AND A.VKPKOLL || TRIM(A.VKPART) = TRIM(T1.TXTISIND)),B.VAABEZ) AS DESCR, "+
				" to_number(DECODE(vaagesant1,'0','',vaagesant1))||trim(VAAGESBEZ1) "+
				" ||to_number(DECODE(vaagesant2,0,'',vaagesant2))||TRIM(VAAGESBEZ2) "+
				" ||to_number(DECODE(vaagesant3,0,'',vaagesant3))||TRIM(VAAGESBEZ3) "+
				" ||to_number(DECODE(vaagesant4,0,'',vaagesant4))||TRIM(VAAGESBEZ4) "+
				" ||to_number(DECODE(vaagesant5,0,'',vaagesant5))||TRIM(VAAGESBEZ5) as COMPOSITION,  "+
				" TRIM(D.KDKNAME) AS BRANDNAME,TRIM(NVL(NVL(A2.KDANAME1,A1.KDANAME1),D.KDKNAME)) PAYCU, "+
				" C.VAFBESCHICH,(select substr(sddaten,2,20)  "+
				"  from sddat where sdsa = '0275' and substr(sddaten,1,1)='A'  "+
				"  and substr(sdkey,3,3) = SUBSTR(C.VAFBESCHICH,1,3) ) as FINISHING, "+
				" SUBSTR(A.VKPLIEFTERM,5,2) as mon,SUBSTR(A.VKPLIEFTERM,7,2) as dd, "+
				" (CASE WHEN SUBSTR(A.VKPLIEFTERM,7,2)<=10 THEN 'EARLY' "+
				"    WHEN SUBSTR(A.VKPLIEFTERM,7,2)>20 THEN 'LAST' "+
				"    WHEN TRIM(SUBSTR(A.VKPLIEFTERM,7,2)) IS NULL THEN '' ELSE 'MID' END )as DA, "+
				" (SELECT MAX(REPLACE(REPLACE(TXTKTEXT,'½»»õ·¶Î§:',''),'¡£','')) "+
				" FROM TXTIND X,TXTKON Y WHERE X.TXTIMANDANT = Y.TXTKMANDANT "+
				" AND X.TXTITXTART = 'VKT' AND X.TXTIPIND = Y.TXTKPIND "+
				" AND X.TXTISIND LIKE '%000LIEF%' AND Y.TXTKTEXT LIKE '½»»õ·¶Î§:%' "+
				" AND SUBSTR(X.TXTISIND,1,8) = A.VKPAUFKRS||A.VKPAUFLFD) AS DELNOTE, "+
				" trim(I.vakbkdartnr) AS KDART,trim(I.vakbkdartbez) AS KDARTBEZ,trim(I.vakbkdfarbnr) AS KDARTCOLOR, "+
				" A.VKPERL,A.VKPLVDAT,A.VKPZUGET*0.01 AS ALLQTY,A.VKPVERS*0.01 AS DNQTY,A.VKPFAKT*0.01 AS INQTY "+
				" FROM VKPOS A,VAART B,VAFARBEN C,KDSTAMM D,HRSTAMM H,VAKDBEZ I, "+
				" (SELECT A.VKAMANDANT,A.VKASA,A.VKAAUFKRS,A.VKAAUFLFD,B.KDANAME1  "+
				" FROM VKADR A,KUNDADR B "+
				" WHERE A.VKAMANDANT = B.KDAMANDANT AND A.VKAKUNDNR3 = B.KDAKUNDNR "+
				" AND A.VKAADRSL3 = B.KDAADRSL AND A.VKAAUFPOS='000') A1, "+
				" (SELECT A.VKAMANDANT,A.VKASA,A.VKAAUFKRS,A.VKAAUFLFD,A.VKAAUFPOS,B.KDANAME1  "+
				" FROM VKADR A,KUNDADR B "+
				" WHERE A.VKAMANDANT = B.KDAMANDANT AND A.VKAKUNDNR3 = B.KDAKUNDNR "+
				" AND A.VKAADRSL3 = B.KDAADRSL AND A.VKAAUFPOS >'000') A2, "+
				" (SELECT DISTINCT TRIM(SUBSTR(A.TXTISIND,1,8)) AS ORDERNO, "+
				" LPAD(SUBSTR(TXTKTEXT,1,INSTR(REPLACE(TXTKTEXT,'¡£','.'),'.',1)-1),3,'0') AS ITEM, "+
				" STRAGG(TRIM(SUBSTR(TXTKTEXT,INSTR(REPLACE(TXTKTEXT,'¡£','.'),'.',1)+1))) "+
				" OVER(PARTITION BY SUBSTR(TXTKTEXT,1,INSTR(REPLACE(TXTKTEXT,'¡£','.'),'.',1)-1), "+
				" SUBSTR(A.TXTISIND,1,8)) AS REMARK "+
				" FROM TXTIND A,TXTKON B WHERE A.TXTIMANDANT = B.TXTKMANDANT "+
				" AND TXTITXTART = 'VKT' AND A.TXTIPIND = B.TXTKPIND "+
				" AND A.TXTISIND LIKE '%000IVVT%') A3  "+
				" WHERE A.VKPSA <> 'AJ' AND A.VKPAUFART = 'NA' "+
				" AND A.VKPMANDANT = B.VAAMANDANT AND A.VKPKOLL = B.VAAKOLL "+
				" AND A.VKPART = B.VAAART AND A.VKPMANDANT = C.VAFMANDANT "+
				" AND A.VKPKOLL = C.VAFKOLL AND A.VKPART = C.VAFART AND A.VKPFARBE = C.VAFFARBE "+
				" AND A.VKPMANDANT = D.KDMANDANT AND A.VKPKUNDNR = D.KDKUNDNR "+
				" AND A.VKPMANDANT = H.HRMANDANT AND A.VKPSACHBE = H.HRBENID "+
				" AND A.VKPMANDANT = I.VAKBMANDANT(+) AND A.VKPKOLL = I.VAKBKOLL(+) "+
				" AND A.VKPART = I.VAKBART(+) AND A.VKPKUNDNR = I.VAKBKUNDNR(+) AND A.VKPFARBE = I.VAKBFARBE(+) "+
				" AND A.VKPMANDANT = A1.VKAMANDANT(+) AND A.VKPSA = A1.VKASA(+) "+
				" AND A.VKPAUFKRS = A1.VKAAUFKRS(+) AND A.VKPAUFLFD = A1.VKAAUFLFD(+) "+
				" AND A.VKPMANDANT = A2.VKAMANDANT(+) AND A.VKPSA = A2.VKASA(+) "+
				" AND A.VKPAUFKRS = A2.VKAAUFKRS(+) AND A.VKPAUFLFD = A2.VKAAUFLFD(+) "+
				" AND A.VKPAUFPOS = A2.VKAAUFPOS(+)  "+
				" AND A.VKPAUFKRS||A.VKPAUFLFD = A3.ORDERNO(+) "+
				" AND A.VKPAUFPOS = A3.ITEM(+) "+
				" AND (A.VKPPOSTYP = '"+strPosType+"' OR '"+strPosType+"' = 'AAA' ) "+
				" AND (A.VKPAUFKRS = '"+strKrs+"' OR '"+strKrs+"' = 'AA' ) "+
				" AND (A.VKPAUFLFD = '"+strLfd+"' OR '"+strLfd+"' = '000000' ) "+
				" AND (A.VKPKUNDNR = '"+strKunDnr+"' OR '"+strKunDnr+"' = '00000000' ) "+
				" AND (trim(A.VKPKDKOMM) = '"+strVkpkDkomm+"' OR '"+strVkpkDkomm+"' = 'AAAAAAAAAAAAAAA' ) "+
				" AND (trim(A.VKPSACHBE) = '"+strVkpSachBe+"' OR '"+strVkpSachBe+"' = 'AAAAAAAA' ) "+
				" AND A.VKPART LIKE '%"+strVkpArt+"%' "+
				" AND (A.VKPLIEFTERM >= "+NumericLiteral(strVkpLvdat0)+" AND "+
				" A.VKPLIEFTERM <= "+NumericLiteral(strVkpLvdat1)+") "+
				" AND (A.VKPNEUDAT >= "+NumericLiteral(strVkpNeudat0)+" AND "+
				" A.VKPNEUDAT <= "+NumericLiteral(strVkpNeudat1)+"))"+
				" WHERE DESCR LIKE '%"+strDescr+"%' "+
				" ORDER BY 1,2  ";
				//通過服務器來查詢訂單數據
                newDataSet = Connect2Proxy(orlReadCommand);

                // 如果返回记录数大于0
                if (newDataSet.Tables.Count > 0)
                {
                    // Each row is one order position. MQTY repeats the per-order total on every
                    // position of that order: items whose
                    // TRUNC(VKPMENGE1*0.01*VKPMEEHFKT*0.000001) is 2 and 3 both show MQTY 5.
                    newDataSet.Tables[0].TableName = strTableName;
					foreach (DataRow dwVK02  in newDataSet.Tables[strTableName].Rows)
					{
						// Latin-1 maps each character 0–255 to the same byte value, so GetBytes
						// recovers the raw bytes behind the string, and GB2312 decoding rebuilds
						// the Chinese text from them. A character above 255 would become '?' and
						// be lost. The same two steps repeat for each text column below.
						var originSCHB = System.Text.Encoding.GetEncoding("ISO-8859-1").GetBytes(dwVK02["SCHB"].ToString().Trim());
						var transSCHB = System.Text.Encoding.GetEncoding("gb2312").GetString(originSCHB);
						dwVK02["SCHB"] = transSCHB;

						// REFERENCES is the STRAGG of item remarks from A3 when one exists,
						// otherwise VKPZUSATZ. A3 splits each text at its first '.' (after one
						// REPLACE maps a fixed marker to '.'), so "5.xyz" gives ITEM '005' and
						// remark 'xyz'.
						var originRF = System.Text.Encoding.GetEncoding("ISO-8859-1").GetBytes(dwVK02["REFERENCES"].ToString().Trim());
						var transRF = System.Text.Encoding.GetEncoding("gb2312").GetString(originRF);
						dwVK02["REFERENCES"] = transRF;

						// PRDNAME, ARTNAME and the other sddat lookups take characters 2–21 of
						// sddaten; when no key matches, the value is null and ends up as an empty
						// string here.
						var originPN = System.Text.Encoding.GetEncoding("ISO-8859-1").GetBytes(dwVK02["PRDNAME"].ToString().Trim());
						var transPN = System.Text.Encoding.GetEncoding("gb2312").GetString(originPN);
						dwVK02["PRDNAME"] = transPN;

						var originAN = System.Text.Encoding.GetEncoding("ISO-8859-1").GetBytes(dwVK02["ARTNAME"].ToString().Trim());
						var transAN = System.Text.Encoding.GetEncoding("gb2312").GetString(originAN);
						dwVK02["ARTNAME"] = transAN;

						// STRNAME takes characters 52–61 of sddaten and matches only one key
						// character against VAAALTERNAT.
						var originSN = System.Text.Encoding.GetEncoding("ISO-8859-1").GetBytes(dwVK02["STRNAME"].ToString().Trim());
						var transSN = System.Text.Encoding.GetEncoding("gb2312").GetString(originSN);
						dwVK02["STRNAME"] = transSN;

						// DESCR is the article's largest 'VAD' text when one exists, otherwise
						// VAABEZ. The SQL DESCR filter has already run on the text as stored,
						// before this decoding.
						var originDESCR = System.Text.Encoding.GetEncoding("ISO-8859-1").GetBytes(dwVK02["DESCR"].ToString().Trim());
						var transDESCR = System.Text.Encoding.GetEncoding("gb2312").GetString(originDESCR);
						dwVK02["DESCR"] = transDESCR;

						var originATK = System.Text.Encoding.GetEncoding("ISO-8859-1").GetBytes(dwVK02["BRANDNAME"].ToString().Trim());
						var transATK = System.Text.Encoding.GetEncoding("gb2312").GetString(originATK);
						dwVK02["BRANDNAME"] = transATK;
						
						// PAYCU takes the position-level address name (A2) first, then the
						// order-level one where VKAAUFPOS is '000' (A1), and finally the customer
						// name.
						var originPayCU = System.Text.Encoding.GetEncoding("ISO-8859-1").GetBytes(dwVK02["PAYCU"].ToString().Trim());
						var transPayCU = System.Text.Encoding.GetEncoding("gb2312").GetString(originPayCU);
						dwVK02["PAYCU"] = transPayCU;

						// FINISHING is looked up using only the first three characters of
						// VAFBESCHICH.
						var originFH = System.Text.Encoding.GetEncoding("ISO-8859-1").GetBytes(dwVK02["FINISHING"].ToString().Trim());
						var transFH = System.Text.Encoding.GetEncoding("gb2312").GetString(originFH);
						dwVK02["FINISHING"] = transFH;

						// KDART, KDARTBEZ and KDARTCOLOR come from the outer-joined VAKDBEZ and
						// are empty when the customer has no article record for this article and
						// colour.
						var originKDART = System.Text.Encoding.GetEncoding("ISO-8859-1").GetBytes(dwVK02["KDART"].ToString().Trim());
						var transKDART = System.Text.Encoding.GetEncoding("gb2312").GetString(originKDART);
						dwVK02["KDART"] = transKDART;

						var originKDARTBEZ = System.Text.Encoding.GetEncoding("ISO-8859-1").GetBytes(dwVK02["KDARTBEZ"].ToString().Trim());
						var transKDARTBEZ = System.Text.Encoding.GetEncoding("gb2312").GetString(originKDARTBEZ);
						dwVK02["KDARTBEZ"] = transKDARTBEZ;

						var originKDARTCOLOR = System.Text.Encoding.GetEncoding("ISO-8859-1").GetBytes(dwVK02["KDARTCOLOR"].ToString().Trim());
						var transKDARTCOLOR = System.Text.Encoding.GetEncoding("gb2312").GetString(originKDARTCOLOR);
						dwVK02["KDARTCOLOR"] = transKDARTCOLOR;

						// DELNOTE is the largest matching order-level 'VKT' text whose key starts
						// with VKPAUFKRS||VKPAUFLFD, with a fixed prefix and a fixed mark removed.
						var originDELNOTE = System.Text.Encoding.GetEncoding("ISO-8859-1").GetBytes(dwVK02["DELNOTE"].ToString().Trim());
						var transDELNOTE = System.Text.Encoding.GetEncoding("gb2312").GetString(originDELNOTE);
						dwVK02["DELNOTE"] = transDELNOTE;

						// SQL sets DA from characters 7–8 of VKPLIEFTERM: day 05 gives EARLY, 15
						// gives MID, 25 gives LAST, and a blank day gives ''. Here each code is
						// replaced by its Chinese label, and any other value is kept as it is.
						string da = dwVK02["DA"].ToString().Trim();
						if(da=="EARLY") {da = "上旬";}
						if(da=="MID") {da = "中旬";}
						if(da=="LAST") {da = "下旬";}
						dwVK02["DA"] = da;
					}
                }
				//保存數據
                newDataSet2.Merge(newDataSet);
		    }
		    catch (Exception)
		    {
                // Rethrows with the original stack, so errors from NumericLiteral or the proxy
                // reach the caller.
                throw;
            }
		    // QTY, ALLQTY, DNQTY and INQTY are the stored values times 0.01 (1250 becomes 12.5),
		    // and PRICS is VKPPREIS times 0.001.
		    return newDataSet2;
		}

		/// <summary>
		/// Checks that a value parses as a decimal but returns the original text, so "007" goes
		/// into the SQL as 007, not 7.
		/// </summary>
		private static string NumericLiteral(string value)
		{
			decimal number;
			// Only a leading sign and a decimal point are allowed, read in the invariant culture:
			// "12345" and "-1.5" pass, while "1,000", "1e3", " 5" and "" fail.
			if (!decimal.TryParse(value, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out number))
			{
				throw new ArgumentException("Invalid numeric value: " + value);
			}
			return value;
		}

		//订单统计
        public DataSet BuildVELBETORData(DataRow dwUI)
        {
            // 格式化整个订单数据
            DataSet dsSource = new DataSet();
            DataSet dsData;
            try
            {
                // All filtering and text conversion happen in GetVK02; this method only merges its
                // result.
                dsData = GetVK02(dwUI);
                dsSource.Merge(dsData);
            }
            catch (Exception)
            {
                throw;
            }

            // Returns a fresh DataSet holding a copy of GetVK02's tables.
            return dsSource;
        }
    }
}
