/*
 * Reads ship route files in several text, CSV and XML layouts and turns them into one LINESTRING
 * text of "lon lat" pairs, and writes vertex or position lists back out as catalogue, RTZ-style
 * XML, tab-separated and CSV route files. BinderRoute chooses a reader from the file type and, for
 * TXT and CSV, from the first line of the file. Each text reader splits degree, minute and
 * hemisphere fields, converts them through BuildPositionString, and passes every longitude to
 * BuilderLongitude together with the previous result, so a route that crosses the 180° meridian
 * keeps counting past ±180 instead of jumping back. GetRouteWellKnownText and ExtentLongitude
 * apply similar wrapping to an existing line or to a map extent. The class keeps no fields, and
 * several writers emit exactly the header or structure that the matching reader tests for.
 */
namespace Catalogue.Manager
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Text;
    using System.Windows;
    using System.Xml;
    using ThinkGeo.MapSuite.Core;

    #endregion Using Directives

    /// <summary>
    /// 항로서 파일 내보내기 클래스
    /// </summary>
    public static class RouteFileManager
    {
        /// <summary>
        /// 항로서 판별
        /// </summary>
        /// <param name="routeFileType">항로서 파일 유형</param>
        /// <param name="routeFilePath">항로서 파일 경로</param>
        /// <returns>LINESTRING(long lat, long lat)</returns>
        public static string BinderRoute(string routeFileType, string routeFilePath)
        {
            // Any exception thrown in this block lands in the catch below, which shows it and
            // returns an empty string. That includes a null file type, a missing file, or an empty
            // file whose first line comes back null.
            try
            {
                // 카탈로그 라우터 파일
                if (routeFileType.ToUpper().Equals("route".ToUpper()))
                {
                    // File types are compared after upper-casing, so "route", "Route" and "ROUTE"
                    // all reach the catalogue reader. That reader expects the single LINESTRING
                    // line that SaveRouteForCatalog writes.
                    return LoadRouteForCatalog(routeFilePath);
                }

                // For TXT only the first line decides the layout. It is read and the file is
                // closed again, because each reader below reopens the file from the start and
                // checks or skips the header itself.
                if (routeFileType.ToUpper().Equals("TXT"))
                {
                    // 폴더에서 파일 읽기
                    FileStream currentFileStream = new FileStream(routeFilePath, FileMode.Open, FileAccess.Read);
                    StreamReader currentStreamReader = new StreamReader(currentFileStream, Encoding.UTF8);

                    // For a file with no lines, ReadLine returns null, so the header tests below
                    // throw and the outer catch reports the error.
                    string currentLine = currentStreamReader.ReadLine();

                    currentStreamReader.Close();
                    currentFileStream.Close();

                    // FURUNO ECDIS
                    if (currentLine.StartsWith("LAT\tLON\tNAME"))
                    {
                        // StartsWith is used rather than Equals, so the longer header that
                        // SaveRouteForFURUNO writes, which continues with LEG_TYPE and further
                        // columns, is also accepted here. The chosen reader takes latitude from
                        // tab column 0 and longitude from column 1.
                        return BuilderRouteForFURUNOECDIS(routeFilePath);
                    }

                    // FURUNO TXT
                    if (currentLine.Equals("MAX_POWER\tSPEED\tETDWPNO\tETAWPNO\tOPTIMIZED\tBUDGET"))
                    {
                        // This header must match the whole line exactly, tabs and case included.
                        // The reader it selects skips five lines and reads latitude and longitude
                        // from tab columns 1 and 2.
                        return BuilderRouteForFURUNOTXT(routeFilePath);
                    }

                    // YTN 1
                    if (currentLine.Equals("Marine Electronic Co."))
                    {
                        // The reader for this first line skips fourteen lines before the data. In
                        // each coordinate column it ignores the first space-separated piece.
                        return BuilderRouteForYTN(routeFilePath);
                    }

                    // ASCII - DGPS,, COURSE100EX, VER1.0, SEA1.0, SPEED2.0, JST1.0)
                    if (currentLine.Equals("NAME\tLAT\tLON"))
                    {
                        // An exact NAME, LAT, LON tab header selects the reader that ignores the
                        // name column and reads columns 1 and 2.
                        return BuilderRouteForASCII(routeFilePath);
                    }
                }
                else if (routeFileType.ToUpper().Equals("CSV")) // CSV
                {
                    // 폴더에서 파일 읽기
                    FileStream currentFileStream = new FileStream(routeFilePath, FileMode.Open, FileAccess.Read);
                    StreamReader currentStreamReader = new StreamReader(currentFileStream, Encoding.UTF8);

                    // Only this first line is used to choose among the three CSV readers. The
                    // markers are matched with Contains after upper-casing, so they may sit
                    // anywhere in the line. A line with neither marker goes to BuilderRouteForCSV,
                    // which returns an empty string unless the line contains "WP " or "PTA(UTC) ".
                    string currentLine = currentStreamReader.ReadLine();

                    currentStreamReader.Close();
                    currentFileStream.Close();

                    // JRC-ROUTE SHEET
                    if (currentLine.ToUpper().Contains("ROUTE SHEET".ToUpper()))
                    {
                        // The ROUTE SHEET test runs before the Route Name test, so a first line
                        // containing both goes to the route sheet reader. SaveRouteForCSV writes a
                        // first line containing ROUTE SHEET, so its output comes back through this
                        // branch.
                        return BuilderRouteForJRC(routeFilePath);
                    }

                    // Tokimec-Voyage No.
                    if (currentLine.ToUpper().Contains("Route Name:".ToUpper()))
                    {
                        // The reader chosen here skips eight lines and returns an empty string
                        // unless the ninth line contains ID,LAT,LON,.
                        return BuilderRouteForTOKIMEC(routeFilePath);
                    }

                    // LDUPS
                    return BuilderRouteForCSV(routeFilePath);
                }
                else if (routeFileType.ToUpper().Equals("RTZ"))
                {
                    // RTZ FILE LOAD
                    return BuilderRouteForRTZ(routeFilePath);
                }
                else if (routeFileType.ToUpper().Equals("RT3"))
                {
                    // RT3 FILE LAOD
                    return BuilderRouteForRT3(routeFilePath);
                }

                // This is reached for an unknown file type, and for a TXT file whose first line
                // matches none of the four headers.
                return "";
            }
            catch (Exception e)
            {
                // This message box is the only error report from this method. Callers get an empty
                // string both for a failed read and for an unrecognised file. The RTZ and RT3
                // readers catch their own errors and return empty without reaching this point.
                MessageBox.Show(e.Message.ToString(), "- Catalog -", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return "";
            }
        }

        /// <summary>
        /// 카르노 항로서 판별 & 변환
        /// </summary>
        /// <param name="routePostion">LINESTRING(Long Lat, Long Lat)</param>
        /// <returns>WKT(Long Lat, Long Lat)</returns>
        public static string GetRouteWellKnownText(string routePostion)
        {
            // The input is WKT line text that LineShape parses into vertices. The method rebuilds
            // the vertex list with shifted longitudes and returns it as WKT again, keeping
            // latitude unchanged.
            LineShape currentLineShape = new LineShape(routePostion);
            Collection<Vertex> wrapVertices = new Collection<Vertex>();

            // 좌표 연산
            double previousLon = 9999;
            // previousLon starts at 9999 to mean "no previous vertex", so the first vertex keeps
            // its longitude. After that, a negative longitude following one east of 90 gets 360
            // added, and a positive one following one west of -90 gets 360 subtracted. For
            // example, 170, -175, -170 becomes 170, 185, 190.
            foreach (Vertex vertex in currentLineShape.Vertices)
            {
                double wrapLon = 9999;
                // The shift is one whole turn applied to the raw vertex value. The comparison uses
                // the previous value after its own shift, which is why -170 after 185 still
                // becomes 190.
                if (previousLon != 9999 && previousLon > 90 && vertex.X < 0)
                {
                    wrapLon = vertex.X + 360;
                }
                else if (previousLon != 9999 && previousLon < -90 && vertex.X > 0)
                {
                    wrapLon = vertex.X - 360;
                }
                else
                {
                    wrapLon = vertex.X;
                }

                wrapVertices.Add(new Vertex(wrapLon, vertex.Y));
                // The shifted value becomes the reference for the next vertex. This keeps a run of
                // points on the far side of the meridian on the same shifted side.
                previousLon = wrapLon;
            }

            // 항로서를 WKT로 변환
            return new LineShape(wrapVertices).GetWellKnownText();
        }

        /// <summary>
        /// 카탈로그 형식에 맞추어 항로를 불러온다.
        /// </summary>
        /// <param name="routeFilePath">항로서 파일 저장 경로</param>
        /// <returns>LINESTRING(long lat, long lat)</returns>
        private static string LoadRouteForCatalog(string routeFilePath)
        {
            // 폴더에서 파일 읽기
            FileStream currentFileStream = new FileStream(routeFilePath, FileMode.Open, FileAccess.Read);
            // The reader is opened as UTF-8. Only its first line is used, because
            // SaveRouteForCatalog writes the whole route as one line.
            StreamReader currentStreamReader = new StreamReader(currentFileStream, Encoding.UTF8);

            // 라우터 형식이 맞는지 확인
            string currentLine = currentStreamReader.ReadLine();

            // The first line must begin with LINESTRING, otherwise the result is an empty string.
            // A first line shorter than ten characters makes Substring throw, and BinderRoute's
            // catch reports that. A valid line is rebuilt through BuilderRouteForCatalog so that
            // its longitudes are unwrapped.
            if (!currentLine.Substring(0, 10).Equals("LINESTRING"))
            {
                currentLine = "";
            }
            else
            {
                // Travt Fm File => LINESTRING(LON LAT,LON LAT)
                currentLine = BuilderRouteForCatalog(currentLine);
            }
            currentStreamReader.Close();
            currentFileStream.Close();

            // This returns either the empty string or the rebuilt LINESTRING. The reader and
            // stream are closed on both paths before returning.
            return currentLine;
        }

        /// <summary>
        /// 카탈로그 항로서 비율에 맞추어서 변환한다.
        /// LINESTRING(LON LAT,LON LAT) => LINESTRING(LON LAT,LON LAT)
        /// </summary>
        /// <param name="routePosition">LINESTRING(LON LAT,LON LAT)</param>
        /// <returns>LINESTRING(LON LAT,LON LAT)</returns>
        public static string BuilderRouteForCatalog(string routePosition)
        {
            // Null or empty input returns an empty string. Otherwise the text after "LINESTRING("
            // is split on commas, and each "lon lat" pair is rebuilt with its longitude passed
            // through BuilderLongitude. A line saved with longitudes in -180..180 therefore comes
            // back continuous across the meridian.
            if (!string.IsNullOrEmpty(routePosition))
            {
                // LINESTRING(142 12,142 12, ...
                string[] sourceArrayLines = routePosition.Replace("LINESTRING(", string.Empty).Replace(")", string.Empty).Split(',');
                StringBuilder currentStringBuilder = new StringBuilder("LINESTRING(");

                // 좌표 연산
                double previousLon = -9999, currentLon;
                // Each pair must split on one space into longitude and latitude. With a space
                // after a comma, as in "1 2, 3 4", the second pair splits into an empty first
                // piece, "3" and "4". The empty piece is then parsed as the longitude, which
                // throws to the caller.
                foreach (string lon_lat in sourceArrayLines)
                {
                    string[] lonLat = lon_lat.Split(' ');
                    // Latitude is copied as text without parsing; only longitude is converted and
                    // possibly shifted.
                    string currentLat = lonLat[1];

                    // previousLon starts at -9999, which BuilderLongitude treats as "no previous
                    // point", so the first longitude is returned as parsed. Each later longitude
                    // is compared with the already shifted value before it.
                    currentLon = BuilderLongitude(lonLat[0], previousLon);
                    // Pairs are written as "lon lat," in WKT axis order. The comma after the last
                    // pair is removed once the loop ends.
                    currentStringBuilder.AppendFormat("{0} {1},", currentLon, currentLat);

                    previousLon = currentLon;
                }

                // 맨 마지막 Char string, 제거
                currentStringBuilder.Remove(currentStringBuilder.Length - 1, 1);
                currentStringBuilder.Append(")");

                // For input "LINESTRING(170 10,-175 11)" the result is "LINESTRING(170 10,185
                // 11)", because -175 is more than 180 away from 170 and is moved up by one turn.
                return currentStringBuilder.ToString();
            }

            return string.Empty;
        }

        /// <summary>
        /// 항로서 위도/경도 작성
        /// </summary>
        /// <param name="D">도</param>
        /// <param name="M">분</param>
        /// <param name="H">방위</param>
        /// <returns>도.분</returns>
        public static string BuildPositionString(string D, string M, string H)
        {
            // Minutes become a fraction of a degree. Thirty minutes gives 0.5, which is formatted
            // to six places as "0.500000" and trimmed to ".500000"; zero minutes gives ".000". The
            // degrees and this fraction are then parsed and added, so D "35" with M "30" gives
            // 35.5.
            M = (double.Parse(M.ToString()) / 60).ToString().Replace("0.", ".").Equals("0")
                    ? ".000"
                    : string.Format("{0:0.000000}", double.Parse(M.ToString()) / 60).Replace("0.", ".");

            // Only an upper-case "S" or "W" negates the value; any other hemisphere text yields a
            // positive result. The sign is put in front of the text, so "35", "30", "W" returns
            // "-35.5".
            if (H.Equals("S") || H.Equals("W"))
            {
                return "-" + (double.Parse(D) + double.Parse(M)).ToString();
            }

            // The sum is returned as text because every caller passes it on as a string, to
            // BuilderLongitude or into the output pair.
            return (double.Parse(D) + double.Parse(M)).ToString();
        }

        /// <summary>
        /// 카탈로그 경도 연산
        /// </summary>
        /// <param name="currentLon">현재 경도</param>
        /// <param name="previousLon">이전 경도</param>
        /// <returns>안전 경도</returns>
        public static double BuilderLongitude(string currentLon, double previousLon)
        {
            if (previousLon > 509 || previousLon > 339 || previousLon < -535)
            {
                Console.WriteLine(currentLon.ToString());
            }

            // 정수 변경 및 서쪽 315 => -45 변환
            double dbCurrentLon = double.Parse(currentLon);

            // -9999 marks the first point of a route, and that point's parsed value is returned
            // unchanged. A value that does not parse throws FormatException to the caller. In the
            // text readers that exception drops only the current line.
            if (previousLon != -9999)
            {
                // 동-서 180도 넘는지 판별
                if (Math.Abs(previousLon - dbCurrentLon) <= 180)
                {
                    // A point within 180 degrees of the previous, already shifted, longitude is
                    // kept as given. For example, 120 after 100 stays 120, and 170 after 185 stays
                    // 170.
                    return dbCurrentLon;
                }

                // 이전 좌표가 동쪽이면
                if (previousLon > 0)
                {
                    // Here the previous value is east and the current one is west. The current
                    // value is moved into the turn just after the previous one. With previous 179
                    // and current -179, Truncate(179/360) is 0, adding 1 gives 1, and -179 + 360 =
                    // 181. With previous 540 and current -170, the turn count is 1 + 1 = 2, giving
                    // 550.
                    if (previousLon > 0 && dbCurrentLon < 0)
                    {
                        // This counts the whole turns already contained in the previous longitude,
                        // so the current point can be placed in the same range.
                        double wrapLon = Math.Truncate(previousLon / 360);

                        // 180 이하 숫자는 근심.
                        if (dbCurrentLon < 0)
                        {
                            wrapLon += 1;
                        }

                        dbCurrentLon = 360 * wrapLon + dbCurrentLon;

                        // 경계 180이 넘는 경도는
                        // 서쪽 좌표로 연산 (0~360 180~: 0~180) -> (0~-180 180~360: -360~-180)
                        if (Math.Abs(Math.Abs(previousLon) - Math.Abs(dbCurrentLon)) > 180)
                        {
                            // If the moved value ends up more than 180 away from the previous one,
                            // one turn is taken back. For previous 400 and current -100, the move
                            // first gives 620, which is 220 away, so the result becomes 260, which
                            // is 140 away.
                            dbCurrentLon = dbCurrentLon - 360;
                        }
                    }
                    else
                    {
                        // Here both values are east but more than 180 apart, so the current value
                        // is lifted by one turn. For example, previous 350 with current 10 gives
                        // 370.
                        dbCurrentLon = 360 + dbCurrentLon;
                    }
                }
                else
                {
                    // A previous longitude of exactly 0 also takes this western side.
                    if (previousLon < 0 && dbCurrentLon > 0)
                    {
                        // This mirrors the eastern case. With previous -179 and current 179,
                        // Truncate(-179/360) is 0, subtracting 1 gives -1, and 179 - 360 = -181.
                        double wrapLon = Math.Truncate(previousLon / 360);

                        // 180 이하 숫자는 근심.
                        if (dbCurrentLon > 0)
                        {
                            wrapLon -= 1;
                        }

                        dbCurrentLon = 360 * wrapLon + dbCurrentLon;

                        // 경계 180이 넘는 경도는 
                        // 동쪽 좌표로 연산 (-360~-180 -180~: -180~0) -> (-180~0 0~180: 180~360)
                        if (Math.Abs(Math.Abs(previousLon) - Math.Abs(dbCurrentLon)) > 180)
                        {
                            // This mirrors the eastern correction. If the moved value is more than
                            // 180 from the previous one in absolute size, one turn is added back.
                            dbCurrentLon = dbCurrentLon + 360;
                        }
                    }
                    else
                    {
                        // Here both values are at or west of 0 but more than 180 apart, so the
                        // current value drops by one turn. For example, previous -350 with current
                        // -10 gives -370.
                        dbCurrentLon = dbCurrentLon - 360;
                    }
                }

                return dbCurrentLon;
            }

            return dbCurrentLon;
        }

        /// <summary>
        /// 현재 MBR에 죽박이는 경도 계산
        /// </summary>
        /// <param name="currentLon">현재 경도</param>
        /// <param name="currentExtent">현재 MBR</param>
        /// <returns></returns>
        public static double ExtentLongitude(string currentLon, RectangleShape currentExtent)
        {
            double curLon = 0;

            // A value that fails to parse leaves curLon at 0. The result is then the multiple of
            // 360 nearest the extent centre; for a centre of 500 that is 360.
            double.TryParse(currentLon, out curLon);

            // Only the horizontal centre of the extent is used; its vertical position and size
            // play no part.
            double centerLon = currentExtent.GetCenterPoint().X;
            // wrapLon holds the best distance found so far. It starts far above any distance that
            // ordinary longitudes and centres produce, so the first candidate replaces it.
            double wrapLon = 99999, safeLon = 0;

            // The longitude is tried shifted by -10 to +9 whole turns, and the candidate nearest
            // the extent centre is kept. Because the test is strictly less-than, a tie keeps the
            // more western candidate. With centre 200 and input -170, the candidates include -170,
            // 190 and 550, and 190 wins at distance 10.
            for (int rev = -10; rev < 10; rev++)
            {
                double tmpLon = 360 * rev + curLon;
                double getWrapLon = Math.Abs(tmpLon - centerLon);

                if (getWrapLon < wrapLon)
                {
                    wrapLon = getWrapLon;
                    safeLon = tmpLon;
                }
            }

            // The returned value is the same position moved by whole turns so that it draws
            // inside, or closest to, the current view.
            return safeLon;
        }

        /// <summary>
        /// FURUNO ECDIS
        /// </summary>
        /// <param name="routeFilePath">항로서 파일 경로</param>
        /// <returns>LINESTRING(long lat, long lat)</returns>
        private static string BuilderRouteForFURUNOECDIS(string routeFilePath)
        {
            // 폴더에서 파일 읽기
            FileStream currentFileStream = new FileStream(routeFilePath, FileMode.Open, FileAccess.Read);
            StreamReader currentStreamReader = new StreamReader(currentFileStream, Encoding.UTF8);

            // 라우터 형식이 맞는지 확인
            string currentLine = currentStreamReader.ReadLine();

            // The header is checked again even though BinderRoute already tested it. A mismatch
            // returns an empty string.
            if (!currentLine.StartsWith("LAT\tLON\tNAME"))
            {
                return "";
            }

            // 포멧 확인 맞으면  실행
            currentLine = "";
            // Pairs are appended into this builder as "lon lat,". The final comma is removed after
            // the loop.
            StringBuilder routeRadiansBuilder = new StringBuilder("LINESTRING(");

            // 좌표 연산
            double previousLon = -9999;
            // Blank lines are skipped. Every other line must have latitude in tab column 0 and
            // longitude in column 1, each made of three space-separated pieces: degrees, minutes
            // and hemisphere. For "35 30.0 N" and "129 15.0 E" the pair written is "129.25 35.5".
            while ((currentLine = currentStreamReader.ReadLine()) != null)
            {
                if (!currentLine.Equals(string.Empty))
                {
                    try
                    {
                        // 첫 좌표 작성
                        string previousLat = currentLine.Split('\t')[0];
                        string previousLatD = previousLat.Split(' ')[0];
                        string previousLatM = previousLat.Split(' ')[1];
                        string previousLatH = previousLat.Split(' ')[2];
                        // Despite its name, previousLat holds the converted latitude here, and
                        // currentLat below holds the converted longitude.
                        previousLat = BuildPositionString(previousLatD, previousLatM, previousLatH);

                        // 둘동 좌표 작성
                        string currentLat = currentLine.Split('\t')[1];
                        string currentLatD = currentLat.Split(' ')[0];
                        string currentLatM = currentLat.Split(' ')[1];
                        string currentLatH = currentLat.Split(' ')[2];
                        currentLat = BuildPositionString(currentLatD, currentLatM, currentLatH);

                        // Only the longitude goes through BuilderLongitude, chained through
                        // previousLon. A line dropped by the catch leaves previousLon as it was,
                        // so the next line compares against the last good point.
                        previousLon = BuilderLongitude(currentLat, previousLon);
                        // A line with too few columns or pieces, or an unparsable number, throws
                        // inside this try. That line is skipped silently while the rest of the
                        // route is kept.
                        routeRadiansBuilder.AppendFormat("{0} {1},", previousLon, previousLat);
                    }
                    catch
                    {
                        // Keep going
                    }
                }
            }

            // 맨 마지막 Char string, 제거
            routeRadiansBuilder.Remove(routeRadiansBuilder.Length - 1, 1);
            routeRadiansBuilder.Append(")");

            currentStreamReader.Close();
            currentFileStream.Close();

            // Lines that parse become one LINESTRING; the header and blank lines are not included.
            return routeRadiansBuilder.ToString();
        }

        /// <summary>
        /// FURUNO TXT
        /// </summary>
        /// <param name="routeFilePath">항로서 파일 경로</param>
        /// <returns>LINESTRING(long lat, long lat)</returns>
        private static string BuilderRouteForFURUNOTXT(string routeFilePath)
        {
            // 폴더에서 파일 읽기
            FileStream currentFileStream = new FileStream(routeFilePath, FileMode.Open, FileAccess.Read);
            // The reader is opened as UTF-8; BinderRoute has already matched the header line on
            // this file.
            StreamReader currentStreamReader = new StreamReader(currentFileStream, Encoding.UTF8);

            // 라우터 형식이 맞는지 확인
            for (int i = 0; i < 5; i++)
            {
                // Five lines are skipped unconditionally with no content check, so the first
                // coordinate row must be the sixth line.
                currentStreamReader.ReadLine();
            }

            string currentLine = "";
            StringBuilder routeRadiansBuilder = new StringBuilder("LINESTRING(");

            // 좌표 연산
            double previousLon = -9999;
            // Blank lines are skipped. In every other line tab column 0 is ignored, latitude is
            // column 1 and longitude column 2, each as degrees, minutes and hemisphere separated
            // by spaces.
            while ((currentLine = currentStreamReader.ReadLine()) != null)
            {
                if (!currentLine.Equals(string.Empty))
                {
                    try
                    {
                        // 첫 좌표 작성
                        string previousLat = currentLine.Split('\t')[1];
                        string previousLatD = previousLat.Split(' ')[0];
                        string previousLatM = previousLat.Split(' ')[1];
                        string previousLatH = previousLat.Split(' ')[2];
                        previousLat = BuildPositionString(previousLatD, previousLatM, previousLatH);

                        // 둘동 좌표 작성
                        string currentLat = currentLine.Split('\t')[2];
                        string currentLatD = currentLat.Split(' ')[0];
                        string currentLatM = currentLat.Split(' ')[1];
                        string currentLatH = currentLat.Split(' ')[2];
                        currentLat = BuildPositionString(currentLatD, currentLatM, currentLatH);
                        // The longitude is chained through previousLon the same way as in the
                        // other readers. A failing line keeps the last good value as the
                        // reference.
                        previousLon = BuilderLongitude(currentLat, previousLon);

                        routeRadiansBuilder.AppendFormat("{0} {1},", previousLon, previousLat);
                    }
                    catch
                    {
                        // Just keep going
                    }
                }
            }

            // 맨 마지막 Char string, 제거
            routeRadiansBuilder.Remove(routeRadiansBuilder.Length - 1, 1);
            routeRadiansBuilder.Append(")");

            currentStreamReader.Close();
            currentFileStream.Close();

            // This returns the LINESTRING of every row that parsed; rows that failed are simply
            // absent.
            return routeRadiansBuilder.ToString();
        }

        /// <summary>
        /// ASCII - DGPS,, COURSE100EX, VER1.0, SEA1.0, SPEED2.0, JST1.0)
        /// </summary>
        /// <param name="routeFilePath">항로서 파일 경로</param>
        /// <returns>LINESTRING(long lat, long lat)</returns>
        private static string BuilderRouteForASCII(string routeFilePath)
        {
            // 폴더에서 파일 읽기
            FileStream currentFileStream = new FileStream(routeFilePath, FileMode.Open, FileAccess.Read);
            // The reader is opened as UTF-8 before the header check below.
            StreamReader currentStreamReader = new StreamReader(currentFileStream, Encoding.UTF8);

            // 라우터 형식이 맞는지 확인
            string currentLine = currentStreamReader.ReadLine();

            // The whole first line must equal the NAME, LAT, LON tab header, otherwise the result
            // is an empty string.
            if (!currentLine.Equals("NAME\tLAT\tLON"))
            {
                return "";
            }

            // 포멧 확인 맞으면  실행
            currentLine = "";
            StringBuilder routeRadiansBuilder = new StringBuilder("LINESTRING(");

            // 좌표 연산
            double previousLon = -9999;
            // Blank lines are skipped. The name in column 0 is ignored, latitude is read from
            // column 1 and longitude from column 2.
            while ((currentLine = currentStreamReader.ReadLine()) != null)
            {
                if (!currentLine.Equals(string.Empty))
                {
                    try
                    {
                        // 첫 좌표 작성
                        string previousLat = currentLine.Split('\t')[1];
                        string previousLatD = previousLat.Split(' ')[0];
                        string previousLatM = previousLat.Split(' ')[1];
                        string previousLatH = previousLat.Split(' ')[2];
                        previousLat = BuildPositionString(previousLatD, previousLatM, previousLatH);

                        // 둘동 좌표 작성
                        string currentLat = currentLine.Split('\t')[2];
                        string currentLatD = currentLat.Split(' ')[0];
                        string currentLatM = currentLat.Split(' ')[1];
                        string currentLatH = currentLat.Split(' ')[2];
                        currentLat = BuildPositionString(currentLatD, currentLatM, currentLatH);
                        // Converted longitudes are chained through previousLon so that a crossing
                        // of the 180° meridian is unwrapped.
                        previousLon = BuilderLongitude(currentLat, previousLon);

                        routeRadiansBuilder.AppendFormat("{0} {1},", previousLon, previousLat);
                    }
                    catch
                    {
                        // Keep going
                    }
                }
            }

            // 맨 마지막 Char string, 제거
            routeRadiansBuilder.Remove(routeRadiansBuilder.Length - 1, 1);
            routeRadiansBuilder.Append(")");

            currentStreamReader.Close();
            currentFileStream.Close();

            // This returns the LINESTRING built from every row that parsed.
            return routeRadiansBuilder.ToString();
        }

        /// <summary>
        /// YTN 1
        /// </summary>
        /// <param name="routeFilePath">항로서 파일 경로</param>
        /// <returns>LINESTRING(long lat, long lat)</returns>
        private static string BuilderRouteForYTN(string routeFilePath)
        {
            // 폴더에서 파일 읽기
            FileStream currentFileStream = new FileStream(routeFilePath, FileMode.Open, FileAccess.Read);
            // The reader is opened as UTF-8; BinderRoute has already matched this file's first
            // line.
            StreamReader currentStreamReader = new StreamReader(currentFileStream, Encoding.UTF8);

            // 라우터 형식이 맞는지 확인
            for (int i = 0; i < 14; i++)
            {
                // Fourteen lines are skipped without any check, so the first coordinate row must
                // be line fifteen.
                currentStreamReader.ReadLine();
            }

            string currentLine = "";
            StringBuilder routeRadiansBuilder = new StringBuilder("LINESTRING(");

            // 좌표 연산
            double previousLon = -9999;
            // Blank lines are skipped. Latitude is read from tab column 1 and longitude from
            // column 2.
            while ((currentLine = currentStreamReader.ReadLine()) != null)
            {
                if (!currentLine.Equals(string.Empty))
                {
                    try
                    {
                        // 첫 좌표 작성
                        string previousLat = currentLine.Split('\t')[1];
                        // Within each coordinate column the first space-separated piece is
                        // ignored. Pieces 1 to 3 are degrees, minutes and hemisphere, so each
                        // column needs at least four pieces.
                        string previousLatD = previousLat.Split(' ')[1];
                        string previousLatM = previousLat.Split(' ')[2];
                        string previousLatH = previousLat.Split(' ')[3];
                        previousLat = BuildPositionString(previousLatD, previousLatM, previousLatH);

                        // 둘동 좌표 작성
                        string currentLat = currentLine.Split('\t')[2];
                        string currentLatD = currentLat.Split(' ')[1];
                        string currentLatM = currentLat.Split(' ')[2];
                        string currentLatH = currentLat.Split(' ')[3];
                        currentLat = BuildPositionString(currentLatD, currentLatM, currentLatH);

                        // The longitude is unwrapped against the previous good point through
                        // BuilderLongitude.
                        previousLon = BuilderLongitude(currentLat, previousLon);
                        routeRadiansBuilder.AppendFormat("{0} {1},", previousLon, previousLat);
                    }
                    catch
                    {
                        // Keep going
                    }
                }
            }

            // 맨 마지막 Char string, 제거
            routeRadiansBuilder.Remove(routeRadiansBuilder.Length - 1, 1);
            routeRadiansBuilder.Append(")");

            currentStreamReader.Close();
            currentFileStream.Close();

            // This returns the LINESTRING built from every row that parsed.
            return routeRadiansBuilder.ToString();
        }

        /// <summary>
        /// JRC-ROUTE SHEET
        /// </summary>
        /// <param name="routeFilePath">항로서 파일 경로</param>
        /// <returns>LINESTRING(long lat, long lat)</returns>
        private static string BuilderRouteForJRC(string routeFilePath)
        {
            // 폴더에서 파일 읽기
            FileStream currentFileStream = new FileStream(routeFilePath, FileMode.Open, FileAccess.Read);
            // The reader is opened as UTF-8 before the header check below.
            StreamReader currentStreamReader = new StreamReader(currentFileStream, Encoding.UTF8);

            // 라우터 형식이 맞는지 확인
            string currentLine = currentStreamReader.ReadLine();

            // The first line must contain ROUTE SHEET in any case; otherwise the reader closes the
            // file and returns an empty string.
            if (!currentLine.ToUpper().Contains("ROUTE SHEET".ToUpper()))
            {
                currentStreamReader.Close();
                currentFileStream.Close();

                return "";
            }

            // 3행 제거
            currentStreamReader.ReadLine();
            // Three more lines are skipped. These are the comment, blank and column-title lines
            // that follow the first line in files written by SaveRouteForCSV.
            currentStreamReader.ReadLine();
            currentStreamReader.ReadLine();

            // 좌표 연산
            double previousLon = -9999;
            currentLine = "";
            StringBuilder routeRadiansBuilder = new StringBuilder("LINESTRING(");

            while ((currentLine = currentStreamReader.ReadLine()) != null)
            {
                // Blank lines and lines whose first comma field is empty are skipped before any
                // parsing.
                if (!currentLine.Equals(string.Empty) && !currentLine.Split(',')[0].Equals(""))
                {
                    try
                    {
                        string currentLat = string.Empty;

                        // 첫좌표 연산
                        string previousLat = currentLine.Split(',')[1];
                        // Fields 1 to 3 are latitude degrees, minutes and hemisphere, and fields 4
                        // to 6 are the same for longitude. The variable named currentLat receives
                        // the latitude.
                        string previousLatD = previousLat;
                        string previousLatM = currentLine.Split(',')[2];
                        string previousLatH = currentLine.Split(',')[3];
                        currentLat = BuildPositionString(previousLatD, previousLatM, previousLatH);

                        // 경도 연산
                        previousLat = currentLine.Split(',')[4];
                        previousLatD = previousLat;
                        previousLatM = currentLine.Split(',')[5];
                        previousLatH = currentLine.Split(',')[6];
                        // For "001,35,06.000,N,129,10.000,E,..." the latitude is 35.1 and the
                        // longitude 129.166667. This is because 10/60 is formatted to six places
                        // before being added.
                        previousLon = BuilderLongitude(BuildPositionString(previousLatD, previousLatM, previousLatH), previousLon);

                        // Longitude comes first, so this row appends "129.166667 35.1,".
                        routeRadiansBuilder.AppendFormat("{0} {1},", previousLon, currentLat);
                    }
                    catch
                    {
                        // Just keep going
                    }
                }
            }

            // 맨 마지막 Char string, 제거
            routeRadiansBuilder.Remove(routeRadiansBuilder.Length - 1, 1);
            routeRadiansBuilder.Append(")");

            currentStreamReader.Close();
            currentFileStream.Close();

            // This returns the LINESTRING of every row that parsed.
            return routeRadiansBuilder.ToString();
        }

        /// <summary>
        /// Tokimec-Voyage No.
        /// </summary>
        /// <param name="routeFilePath">항로서 파일 경로</param>
        /// <returns>LINESTRING(long lat, long lat)</returns>
        private static string BuilderRouteForTOKIMEC(string routeFilePath)
        {
            // 폴더에서 파일 읽기
            FileStream currentFileStream = new FileStream(routeFilePath, FileMode.Open, FileAccess.Read);
            // The reader is opened as UTF-8; the header check happens after the skipped lines.
            StreamReader currentStreamReader = new StreamReader(currentFileStream, Encoding.UTF8);

            // 라우터 형식이 맞는지 확인
            for (int i = 0; i < 8; i++)
            {
                // Eight lines are skipped without checking, so the column header must be exactly
                // the ninth line.
                currentStreamReader.ReadLine();
            }

            string currentLine = currentStreamReader.ReadLine();
            // If the ninth line does not contain ID,LAT,LON, in any case, the file is closed and
            // an empty string is returned.
            if (!currentLine.ToUpper().Contains("ID,LAT,LON,".ToUpper()))
            {
                currentStreamReader.Close();
                currentFileStream.Close();

                return "";
            }

            // 좌표 연산
            double previousLon = -9999;
            currentLine = "";
            StringBuilder routeRadiansBuilder = new StringBuilder("LINESTRING(");

            while ((currentLine = currentStreamReader.ReadLine()) != null)
            {
                // Blank lines and lines with an empty first field are skipped.
                if (!currentLine.Equals(string.Empty) && !currentLine.Split(',')[0].Equals(""))
                {
                    try
                    {
                        string currentLat = string.Empty;

                        // 첫좌표 연산
                        string previousLat = currentLine.Split(',')[1].Trim().ToString();
                        // Latitude in field 1 and longitude in field 2 are written as degrees, a
                        // dash, minutes, an apostrophe and the hemisphere. For example,
                        // "35-06.000'N" splits into "35", "06.000" and "N" and gives 35.1.
                        string previousLatD = previousLat.Split('-')[0];
                        string previousLatM = previousLat.Split('-')[1].Split(new string[] { "'" }, StringSplitOptions.None)[0].Trim().ToString();
                        string previousLatH = previousLat.Split('-')[1].Split(new string[] { "'" }, StringSplitOptions.None)[1].Trim().ToString();
                        currentLat = BuildPositionString(previousLatD, previousLatM, previousLatH);

                        // 경도 연산
                        previousLat = currentLine.Split(',')[2].Trim().ToString();
                        previousLatD = previousLat.Split('-')[0];
                        previousLatM = previousLat.Split('-')[1].Split(new string[] { "'" }, StringSplitOptions.None)[0].Trim().ToString();
                        previousLatH = previousLat.Split('-')[1].Split(new string[] { "'" }, StringSplitOptions.None)[1].Trim().ToString();

                        // The longitude is built the same way and unwrapped against the previous
                        // good point.
                        previousLon = BuilderLongitude(BuildPositionString(previousLatD, previousLatM, previousLatH), previousLon);

                        routeRadiansBuilder.AppendFormat("{0} {1},", previousLon, currentLat);
                    }
                    catch
                    {
                        // Just keep going
                    }
                }
            }

            // 맨 마지막 Char string, 제거
            routeRadiansBuilder.Remove(routeRadiansBuilder.Length - 1, 1);
            routeRadiansBuilder.Append(")");

            currentStreamReader.Close();
            currentFileStream.Close();

            // This returns the LINESTRING of every row that parsed.
            return routeRadiansBuilder.ToString();
        }

        /// <summary>
        /// LDUPS
        /// </summary>
        /// <param name="routeFilePath">항로서 파일 경로</param>
        /// <returns>LINESTRING(long lat, long lat)</returns>
        private static string BuilderRouteForCSV(string routeFilePath)
        {
            // 폴더에서 파일 읽기
            FileStream currentFileStream = new FileStream(routeFilePath, FileMode.Open, FileAccess.Read);
            // The reader is opened as UTF-8 before the header check below.
            StreamReader currentStreamReader = new StreamReader(currentFileStream, Encoding.UTF8);

            // 라우터 형식이 맞는지 확인
            string currentLine = currentStreamReader.ReadLine();

            // The first line must contain "WP " or "PTA(UTC) " in any case. Otherwise the file is
            // closed and an empty string is returned.
            if (!currentLine.ToUpper().Contains("WP ".ToUpper()) && !currentLine.ToUpper().Contains("PTA(UTC) ".ToUpper()))
            {
                currentStreamReader.Close();
                currentFileStream.Close();

                return "";
            }

            // 좌표 연산
            double previousLon = -9999;
            currentLine = "";
            StringBuilder routeRadiansBuilder = new StringBuilder("LINESTRING(");

            while ((currentLine = currentStreamReader.ReadLine()) != null)
            {
                // Blank lines and lines with an empty first field are skipped.
                if (!currentLine.Equals(string.Empty) && !currentLine.Split(',')[0].Equals(""))
                {
                    try
                    {
                        string currentLat = string.Empty;

                        // 첫좌표 연산
                        string previousLatLon = currentLine.Split(',')[3].Trim().ToString();
                        string previousLat = previousLatLon.Split('/')[0];
                        string previousLatD;
                        string previousLatM;
                        string previousLatH;

                        if (previousLatLon.Contains("°"))
                        {
                            // Degrees are the text before the first '°' or '′'. The third piece of
                            // that split is cut at an apostrophe into minutes and hemisphere. Each
                            // half therefore needs at least two of those marks before the minutes,
                            // or the index throws and the line is skipped.
                            previousLatD = previousLat.Split('°', '′')[0];
                            previousLatM = previousLat.Split('°', '′')[2].Split(new string[] { "'" }, StringSplitOptions.None)[0].Trim().ToString();
                            previousLatH = previousLat.Split('°', '′')[2].Split(new string[] { "'" }, StringSplitOptions.None)[1].Trim().ToString();
                        }
                        else
                        {
                            previousLatD = previousLat.Split('°', '′')[0];
                            previousLatM = previousLat.Split('°', '′')[2].Split(new string[] { "'" }, StringSplitOptions.None)[0].Trim().ToString();
                            previousLatH = previousLat.Split('°', '′')[2].Split(new string[] { "'" }, StringSplitOptions.None)[1].Trim().ToString();
                        }

                        // The variable named currentLat receives the converted latitude from the
                        // first half.
                        currentLat = BuildPositionString(previousLatD, previousLatM, previousLatH);

                        // 경도 연산
                        string currentLatLon = previousLatLon.Split('/')[1];

                        if (currentLatLon.Contains("°"))
                        {
                            previousLatD = currentLatLon.Split('°', '′')[0];
                            previousLatM = currentLatLon.Split('°', '′')[2].Split(new string[] { "'" }, StringSplitOptions.None)[0].Trim().ToString();
                            previousLatH = currentLatLon.Split('°', '′')[2].Split(new string[] { "'" }, StringSplitOptions.None)[1].Trim().ToString();
                        }
                        else
                        {
                            previousLatD = currentLatLon.Split('°', '′')[0];
                            previousLatM = currentLatLon.Split('°', '′')[2].Split(new string[] { "'" }, StringSplitOptions.None)[0].Trim().ToString();
                            previousLatH = currentLatLon.Split('°', '′')[2].Split(new string[] { "'" }, StringSplitOptions.None)[1].Trim().ToString();
                        }

                        // The longitude half is unwrapped against the previous good point, just as
                        // in the other readers.
                        previousLon = BuilderLongitude(BuildPositionString(previousLatD, previousLatM, previousLatH), previousLon);

                        routeRadiansBuilder.AppendFormat("{0} {1},", previousLon, currentLat);
                    }
                    catch
                    {
                        // Just keep going
                    }
                }
            }

            // 맨 마지막 Char string, 제거
            routeRadiansBuilder.Remove(routeRadiansBuilder.Length - 1, 1);
            routeRadiansBuilder.Append(")");

            currentStreamReader.Close();
            currentFileStream.Close();

            // This returns the LINESTRING of every row that parsed.
            return routeRadiansBuilder.ToString();
        }

        /// <summary>
        /// RTZ1.0 - RTZ1.2 FILE LOAD
        /// </summary>
        /// <param name="routeFilePath">항로서 파일 경로</param>
        /// <returns>LINESTRING(long lat, long lat)</returns>
        private static string BuilderRouteForRTZ(string routeFilePath)
        {
            try
            {
                // 항로 좌표 OPEN
                XmlDocument currentXml = new XmlDocument();
                // With XmlResolver set to null, Load does not fetch any external DTD or entity the
                // file refers to.
                currentXml.XmlResolver = null;
                currentXml.Load(routeFilePath);

                // 네임스페이스 지원
                XmlElement currentElement = currentXml.DocumentElement;
                XmlNamespaceManager currentXmlNamespaceManager = new XmlNamespaceManager(currentXml.NameTable);
                // The root element's namespace is bound to the prefix d. The XPath below can then
                // match elements that sit in the file's default namespace.
                currentXmlNamespaceManager.AddNamespace("d", currentElement.NamespaceURI);

                // Lower-case waypoints/waypoint is tried first, as the RTZ writers in this class
                // produce. Capitalised element names are the fallback.
                XmlNodeList currentRelatedXmlNodeList = currentElement.SelectNodes("//d:waypoints/d:waypoint", currentXmlNamespaceManager);
                if (currentRelatedXmlNodeList.Count == 0)
                {
                    currentRelatedXmlNodeList = currentElement.SelectNodes("//d:Waypoints/d:Waypoint", currentXmlNamespaceManager);
                }

                // A file with no matching waypoint elements returns an empty string.
                if (currentRelatedXmlNodeList.Count > 0)
                {
                    StringBuilder currentRadiansBuilder = new StringBuilder("LINESTRING(");

                    double previousLon = -9999;
                    foreach (XmlElement currentMemberElement in currentRelatedXmlNodeList)
                    {
                        // Each waypoint's first child node must carry lat and lon attributes, as
                        // the position element written by the RTZ writers here does. If any
                        // waypoint lacks them, the access throws and the whole file yields an
                        // empty string, unlike the text readers, which drop only the bad line.
                        string previousLat = currentMemberElement.ChildNodes[0].Attributes["lat"].Value;
                        // Latitude is copied as text, and only longitude is parsed and unwrapped
                        // through BuilderLongitude.
                        previousLon = BuilderLongitude(currentMemberElement.ChildNodes[0].Attributes["lon"].Value, previousLon);
                        currentRadiansBuilder.AppendFormat("{0} {1},", previousLon, previousLat);
                    }

                    // 맨 마지막 Char string, 제거
                    currentRadiansBuilder.Remove(currentRadiansBuilder.Length - 1, 1);
                    currentRadiansBuilder.Append(")");

                    return currentRadiansBuilder.ToString();
                }

                return string.Empty;
            }
            catch
            {
                // Errors here return an empty string without the message box that BinderRoute
                // shows for other failures.
                return string.Empty;
            }
        }

        /// <summary>
        /// RT3.0 FILE LOAD
        /// </summary>
        /// <param name="routeFilePath">항로서 파일 경로</param>
        /// <returns>LINESTRING(long lat, long lat)</returns>
        private static string BuilderRouteForRT3(string routeFilePath)
        {
            try
            {
                // 항로 좌표 OPEN
                XmlDocument currentXml = new XmlDocument();
                currentXml.XmlResolver = null;
                currentXml.Load(routeFilePath);

                // 네임스페이스 지원
                XmlElement currentElement = currentXml.DocumentElement;
                XmlNamespaceManager currentXmlNamespaceManager = new XmlNamespaceManager(currentXml.NameTable);
                currentXmlNamespaceManager.AddNamespace("d", currentElement.NamespaceURI);

                XmlNodeList currentRelatedXmlNodeList = currentElement.SelectNodes("//d:waypoints/d:waypoint", currentXmlNamespaceManager);
                if (currentRelatedXmlNodeList.Count == 0)
                {
                    // The fallback element names here are WayPoints/WayPoint, cased differently
                    // from the RTZ reader's Waypoints/Waypoint.
                    currentRelatedXmlNodeList = currentElement.SelectNodes("//d:WayPoints/d:WayPoint", currentXmlNamespaceManager);
                }

                if (currentRelatedXmlNodeList.Count > 0)
                {
                    StringBuilder currentRadiansBuilder = new StringBuilder("LINESTRING(");

                    double previousLon = -9999;
                    foreach (XmlElement currentMemberElement in currentRelatedXmlNodeList)
                    {
                        // Lat and Lon are attributes on the waypoint element itself.
                        string previousLat = currentMemberElement.Attributes["Lat"].Value;
                        string currentLat = currentMemberElement.Attributes["Lon"].Value;

                        // Both values are divided by 60 to give degrees. For example, Lat 2130
                        // gives 35.5 and Lon 7755 gives 129.25.
                        previousLat = (double.Parse(previousLat) / 60).ToString();
                        previousLon = BuilderLongitude((double.Parse(currentLat) / 60).ToString(), previousLon);
                        currentRadiansBuilder.AppendFormat("{0} {1},", previousLon, previousLat);
                    }

                    // 맨 마지막 Char string, 제거
                    currentRadiansBuilder.Remove(currentRadiansBuilder.Length - 1, 1);
                    currentRadiansBuilder.Append(")");

                    // The result has the same "lon lat" LINESTRING shape as the other readers.
                    return currentRadiansBuilder.ToString();
                }

                return string.Empty;
            }
            catch
            {
                // Errors return an empty string without a message, just as in the RTZ reader.
                return string.Empty;
            }
        }

        /// <summary>
        /// 카탈로그 형식에 맞추어 항로서를 변경한다.
        /// </summary>
        /// <param name="routeFilePath">항로서 파일 저장 경로</param>
        /// <param name="routePostion">항로서 좌표 리스트</param>
        /// <returns></returns>
        public static bool SaveRouteForCatalog(string routeFilePath, string routePostion)
        {
            // FileMode.Create replaces any existing file. The text is written unchecked as one
            // line, which LoadRouteForCatalog later reads as the only line it uses.
            FileStream currentFileStream = new FileStream(routeFilePath, FileMode.Create, FileAccess.Write);
            StreamWriter currentStreamWriter = new StreamWriter(currentFileStream, Encoding.UTF8);

            currentStreamWriter.WriteLine(routePostion); 
            currentStreamWriter.Close();
            currentFileStream.Close();

            // Returns true whenever it gets here. File errors are thrown to the caller rather than
            // turned into false.
            return true;
        }

        /// <summary>
        /// RTZ형식에 맞추어 항로서를 변경한다. (RTZ Default)
        /// </summary>
        /// <param name="routeFilePath">항로서 파일 저장 경로</param>
        /// <param name="vertices">항로서 좌표 리스트</param>
        /// <returns></returns>
        public static bool SaveRouteForRTZ10(string routeFilePath, Collection<Vertex> vertices)
        {
            try
            {
                XmlDocument currentXmlDocument = new XmlDocument();

                // INIT XmlDocument
                XmlNode currentXmlNode = currentXmlDocument.CreateXmlDeclaration("1.0", "UTF-8", null);
                currentXmlDocument.AppendChild(currentXmlNode);

                // INIT XmlNode & Attribute
                string rtzNameSpace = "http://www.cirm.org/RTZ/1/0";
                // The root route element is created in the RTZ namespace and also gets an explicit
                // xmlns attribute and version "1.0".
                XmlNode currentRouteXmlNode = currentXmlDocument.CreateElement("route", rtzNameSpace);
                XmlAttribute currentRouteXmlAttribute = currentXmlDocument.CreateAttribute("xmlns", "http://www.w3.org/2000/xmlns/");
                currentRouteXmlAttribute.Value = rtzNameSpace;
                currentRouteXmlNode.Attributes.Append(currentRouteXmlAttribute);

                currentRouteXmlAttribute = currentXmlDocument.CreateAttribute("version");
                currentRouteXmlAttribute.Value = "1.0";
                currentRouteXmlNode.Attributes.Append(currentRouteXmlAttribute);
                currentXmlDocument.AppendChild(currentRouteXmlNode);

                // INIT XmlNode & Atrribute
                XmlNode currentRouteInfoXmlNode = currentXmlDocument.CreateElement("routeInfo", rtzNameSpace);
                currentRouteXmlAttribute = currentXmlDocument.CreateAttribute("routeName");
                // Every file gets the same fixed route name; no name is taken from the caller.
                currentRouteXmlAttribute.Value = "TORVELIN-ROUTE";
                currentRouteInfoXmlNode.Attributes.Append(currentRouteXmlAttribute);
                currentRouteXmlNode.AppendChild(currentRouteInfoXmlNode);

                // INIT XML Waypoint
                XmlNode currentWaypointsXmlNode = currentXmlDocument.CreateElement("waypoints", rtzNameSpace);
                currentRouteXmlNode.AppendChild(currentWaypointsXmlNode);

                // Waypoint ids run from 1 upward in vertex order. Each waypoint has one position
                // child, which is the ChildNodes[0] that BuilderRouteForRTZ reads.
                for (int index = 0; index < vertices.Count; index++)
                {
                    XmlNode currentWaypointXmlNode = currentXmlDocument.CreateElement("waypoint", rtzNameSpace);
                    currentRouteXmlAttribute = currentXmlDocument.CreateAttribute("id");
                    currentRouteXmlAttribute.Value = (index + 1).ToString();
                    currentWaypointXmlNode.Attributes.Append(currentRouteXmlAttribute);

                    // Position
                    XmlNode currentPositionXmlNode = currentXmlDocument.CreateElement("position", rtzNameSpace);
                    currentRouteXmlAttribute = currentXmlDocument.CreateAttribute("lon");
                    // The format "###.000000" keeps six decimals but no leading zero. So 0.5 is
                    // written ".500000", -0.5 is written "-.500000", and 129.25 becomes
                    // "129.250000".
                    currentRouteXmlAttribute.Value = vertices[index].X.ToString("###.000000");
                    currentPositionXmlNode.Attributes.Append(currentRouteXmlAttribute);
                    currentRouteXmlAttribute = currentXmlDocument.CreateAttribute("lat");
                    currentRouteXmlAttribute.Value = vertices[index].Y.ToString("###.000000");
                    currentPositionXmlNode.Attributes.Append(currentRouteXmlAttribute);

                    currentWaypointXmlNode.AppendChild(currentPositionXmlNode);
                    currentWaypointsXmlNode.AppendChild(currentWaypointXmlNode);
                }

                // XML UTF-8 format => Default - UTF-16
                XmlWriterSettings currentXmlWriterSettings = new XmlWriterSettings();
                // UTF8Encoding(false) writes UTF-8 without a byte order mark; otherwise the writer
                // would default to a different encoding.
                currentXmlWriterSettings.Encoding = new UTF8Encoding(false);

                // XmlWriter.Create overwrites the target. Any exception while building or writing
                // is turned into a false result.
                using (XmlWriter currentXmlWriter = XmlWriter.Create(routeFilePath, currentXmlWriterSettings))
                {
                    currentXmlDocument.Save(currentXmlWriter);
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// RT1.2 형식에 맞추어 항로서를 변경한다 (RT1.2)
        /// </summary>
        /// <param name="routeFilePath">항로서 파일 저장 경로</param>
        /// <param name="vertices">항로서 좌표 리스트</param>
        /// <returns></returns>
        public static bool SaveRouteForRTZ12(string routeFilePath, Collection<Vertex> vertices)
        {
            try
            {
                XmlDocument currentXmlDocument = new XmlDocument();

                // INIT XmlDocument
                XmlNode currentMemberXmlNode = currentXmlDocument.CreateXmlDeclaration("1.0", "UTF-8", null);
                currentXmlDocument.AppendChild(currentMemberXmlNode);

                // INIT XmlNode & Attribute
                string rtzNameSpace = "http://www.cirm.org/RTZ/1/2";
                XmlNode currentRouteXmlNode = currentXmlDocument.CreateElement("route", rtzNameSpace);
                XmlAttribute currentRouteXmlAttribute = currentXmlDocument.CreateAttribute("xmlns", "http://www.w3.org/2000/xmlns/");
                currentRouteXmlAttribute.Value = rtzNameSpace;
                currentRouteXmlNode.Attributes.Append(currentRouteXmlAttribute);

                currentRouteXmlAttribute = currentXmlDocument.CreateAttribute("version");
                // This writer matches SaveRouteForRTZ10 except for this version value, its
                // namespace, and the revision attribute on each waypoint.
                currentRouteXmlAttribute.Value = "1.2";
                currentRouteXmlNode.Attributes.Append(currentRouteXmlAttribute);
                currentXmlDocument.AppendChild(currentRouteXmlNode);

                XmlNode currentRouteInfoXmlNode = currentXmlDocument.CreateElement("routeInfo", rtzNameSpace);
                currentRouteXmlAttribute = currentXmlDocument.CreateAttribute("routeName");
                currentRouteXmlAttribute.Value = "TORVELIN-ROUTE";
                currentRouteInfoXmlNode.Attributes.Append(currentRouteXmlAttribute);
                currentRouteXmlNode.AppendChild(currentRouteInfoXmlNode);

                // INIT XmlNode & Attribute
                XmlNode currentWaypointsXmlNode = currentXmlDocument.CreateElement("waypoints", rtzNameSpace);
                currentRouteXmlNode.AppendChild(currentWaypointsXmlNode);

                for (int index = 0; index < vertices.Count; index++)
                {
                    XmlNode currentWaypointXmlNode = currentXmlDocument.CreateElement("waypoint", rtzNameSpace);
                    currentRouteXmlAttribute = currentXmlDocument.CreateAttribute("id");
                    currentRouteXmlAttribute.Value = (index + 1).ToString();
                    currentWaypointXmlNode.Attributes.Append(currentRouteXmlAttribute);
                    // Every waypoint gets the fixed revision "0".
                    currentRouteXmlAttribute = currentXmlDocument.CreateAttribute("revision");
                    currentRouteXmlAttribute.Value = "0";
                    currentWaypointXmlNode.Attributes.Append(currentRouteXmlAttribute);
                    // The waypoint is appended here and again after its position is added.
                    // Appending a node that already has this parent moves it to the end, so each
                    // waypoint still appears once and in order.
                    currentWaypointsXmlNode.AppendChild(currentWaypointXmlNode);

                    // Position
                    XmlNode currentPositionXmlNode = currentXmlDocument.CreateElement("position", rtzNameSpace);
                    currentRouteXmlAttribute = currentXmlDocument.CreateAttribute("lon");
                    currentRouteXmlAttribute.Value = vertices[index].X.ToString("###.000000");
                    currentPositionXmlNode.Attributes.Append(currentRouteXmlAttribute);
                    currentRouteXmlAttribute = currentXmlDocument.CreateAttribute("lat");
                    currentRouteXmlAttribute.Value = vertices[index].Y.ToString("###.000000");
                    currentPositionXmlNode.Attributes.Append(currentRouteXmlAttribute);
                    currentWaypointXmlNode.AppendChild(currentPositionXmlNode);

                    currentWaypointsXmlNode.AppendChild(currentWaypointXmlNode);
                }
                
                // RT1.0 vs RT1.2 encording => UTF-8
                XmlWriterSettings currentXmlWriterSettings = new XmlWriterSettings();
                // UTF-8 is written without a byte order mark, as in the 1.0 writer.
                currentXmlWriterSettings.Encoding = new UTF8Encoding(false); // UTF-8 w/o BOM

                using (XmlWriter currentXmlWrite = XmlWriter.Create(routeFilePath, currentXmlWriterSettings))
                {
                    currentXmlDocument.Save(currentXmlWrite);
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// FURUNO RTZ 형식에 맞추어 항로서를 변경한다 (RT1.0)
        /// </summary>
        /// <param name="routeFilePath">항로서 파일 저장 결로</param>
        /// <param name="vertices">항로서 좌표 리스트</param>
        /// <returns></returns>
        public static bool SaveRouteForFURUNORTZ(string routeFilePath, Collection<Vertex> vertices)
        {
            try
            {
                string FURUNORTZNameSpace = "http://www.cirm.org/RTZ/1/0";
                XmlDocument currentXmlDocument = new XmlDocument();

                // INIT XmlDocument
                XmlNode currentXmlNode = currentXmlDocument.CreateXmlDeclaration("1.0", "UTF-8", null);
                currentXmlDocument.AppendChild(currentXmlNode);

                // INIT XmlNode & Attribute
                XmlNode currentRouteXmlNode = currentXmlDocument.CreateElement("route", FURUNORTZNameSpace);
                XmlAttribute currentRouteAttribute = currentXmlDocument.CreateAttribute("version");
                currentRouteAttribute.Value = "1.0";
                currentRouteXmlNode.Attributes.Append(currentRouteAttribute);
                currentXmlDocument.AppendChild(currentRouteXmlNode);

                // INIT XmlNode & Attribute
                XmlNode currentRouteInfoXmlNode = currentXmlDocument.CreateElement("routeInfo", FURUNORTZNameSpace);
                currentRouteAttribute = currentXmlDocument.CreateAttribute("routeName");
                currentRouteAttribute.Value = "TORVELIN-ROUTE";
                currentRouteInfoXmlNode.Attributes.Append(currentRouteAttribute);
                // routeInfo carries a fixed route name and optimization method. Nothing is derived
                // from the vertices.
                currentRouteAttribute = currentXmlDocument.CreateAttribute("optimizationMethod");
                currentRouteAttribute.Value = "MAX speed";
                currentRouteInfoXmlNode.Attributes.Append(currentRouteAttribute);
                currentRouteXmlNode.AppendChild(currentRouteInfoXmlNode);

                // INIT XmlNode & Attribute
                XmlNode currentExtensionsXmlNode = currentXmlDocument.CreateElement("extensions", FURUNORTZNameSpace);
                // The extension block and its property element hold constant values that are the
                // same in every file written by this method.
                XmlNode currentExtensionXmlNode = currentXmlDocument.CreateElement("extension", FURUNORTZNameSpace);
                XmlAttribute currentExtensionAttribute = currentXmlDocument.CreateAttribute("manufacturer");
                currentExtensionAttribute.Value = "Furuno";
                currentExtensionXmlNode.Attributes.Append(currentExtensionAttribute);
                currentExtensionAttribute = currentXmlDocument.CreateAttribute("name");
                currentExtensionAttribute.Value = "AdditionalRouteInfo";
                currentExtensionXmlNode.Attributes.Append(currentExtensionAttribute);
                currentExtensionAttribute = currentXmlDocument.CreateAttribute("version");
                currentExtensionAttribute.Value = "1.0";
                currentExtensionXmlNode.Attributes.Append(currentExtensionAttribute);

                // Top => Extensions
                XmlNode currentPropertyXmlNode = currentXmlDocument.CreateElement("property", FURUNORTZNameSpace);
                currentExtensionAttribute = currentXmlDocument.CreateAttribute("income");
                currentExtensionAttribute.Value = "0";
                currentPropertyXmlNode.Attributes.Append(currentExtensionAttribute);
                currentExtensionAttribute = currentXmlDocument.CreateAttribute("channelLimitMode");
                currentExtensionAttribute.Value = "0";
                currentPropertyXmlNode.Attributes.Append(currentExtensionAttribute);
                currentExtensionAttribute = currentXmlDocument.CreateAttribute("safetyContour");
                currentExtensionAttribute.Value = "30";
                currentPropertyXmlNode.Attributes.Append(currentExtensionAttribute);
                currentExtensionAttribute = currentXmlDocument.CreateAttribute("ukcLimit");
                currentExtensionAttribute.Value = "30.000000";
                currentPropertyXmlNode.Attributes.Append(currentExtensionAttribute);
                currentExtensionXmlNode.AppendChild(currentPropertyXmlNode);
                currentExtensionsXmlNode.AppendChild(currentExtensionXmlNode);
                // The extensions block is placed inside routeInfo, not directly under route.
                currentRouteInfoXmlNode.AppendChild(currentExtensionsXmlNode);

                // INIT XmlNode & Attribute
                XmlNode currentWaypointsXmlNode = currentXmlDocument.CreateElement("waypoints", FURUNORTZNameSpace);
                currentRouteXmlNode.AppendChild(currentWaypointsXmlNode);

                for (int index = 0; index < vertices.Count; index++)
                {
                    // INIT Waypoint
                    XmlNode currentWaypointXmlNode = currentXmlDocument.CreateElement("waypoint", FURUNORTZNameSpace);
                    // Each waypoint gets an id counting from 1, an empty name and a fixed radius,
                    // followed by its position.
                    currentRouteAttribute = currentXmlDocument.CreateAttribute("id");
                    currentRouteAttribute.Value = (index + 1).ToString();
                    currentWaypointXmlNode.Attributes.Append(currentRouteAttribute);
                    currentRouteAttribute = currentXmlDocument.CreateAttribute("name");
                    currentRouteAttribute.Value = "";
                    currentWaypointXmlNode.Attributes.Append(currentRouteAttribute);
                    currentRouteAttribute = currentXmlDocument.CreateAttribute("radius");
                    currentRouteAttribute.Value = "0.800000";
                    currentWaypointXmlNode.Attributes.Append(currentRouteAttribute);
                    currentWaypointsXmlNode.AppendChild(currentWaypointXmlNode);


                    // Position
                    XmlNode currentPositionXmlNode = currentXmlDocument.CreateElement("position", FURUNORTZNameSpace);
                    currentRouteAttribute = currentXmlDocument.CreateAttribute("lon");
                    currentRouteAttribute.Value = vertices[index].X.ToString("###.000000");
                    currentPositionXmlNode.Attributes.Append(currentRouteAttribute);
                    currentRouteAttribute = currentXmlDocument.CreateAttribute("lat");
                    currentRouteAttribute.Value = vertices[index].Y.ToString("###.000000");
                    currentPositionXmlNode.Attributes.Append(currentRouteAttribute);
                    currentWaypointXmlNode.AppendChild(currentPositionXmlNode);

                    // Only waypoints after the first get a leg element and leg extensions, so N
                    // vertices produce N-1 legs. The leg attributes are constants, not values
                    // computed from the vertices.
                    if (index > 0)
                    {
                        // Leg Start
                        XmlNode currentLegXmlNode = currentXmlDocument.CreateElement("leg", FURUNORTZNameSpace);
                        currentRouteAttribute = currentXmlDocument.CreateAttribute("portsideXTD");
                        currentRouteAttribute.Value = "0.10";
                        currentLegXmlNode.Attributes.Append(currentRouteAttribute);

                        currentRouteAttribute = currentXmlDocument.CreateAttribute("starboardXTD");
                        currentRouteAttribute.Value = "0.10";
                        currentLegXmlNode.Attributes.Append(currentRouteAttribute);

                        currentRouteAttribute = currentXmlDocument.CreateAttribute("safetyContour");
                        currentRouteAttribute.Value = "30";
                        currentLegXmlNode.Attributes.Append(currentRouteAttribute);

                        currentRouteAttribute = currentXmlDocument.CreateAttribute("geometryType");
                        currentRouteAttribute.Value = "Loxodrome";
                        currentLegXmlNode.Attributes.Append(currentRouteAttribute);

                        currentRouteAttribute = currentXmlDocument.CreateAttribute("speedMax");
                        currentRouteAttribute.Value = "22.100000";
                        currentLegXmlNode.Attributes.Append(currentRouteAttribute);

                        currentRouteAttribute = currentXmlDocument.CreateAttribute("draughtForward");
                        currentRouteAttribute.Value = "10.000000";
                        currentLegXmlNode.Attributes.Append(currentRouteAttribute);

                        currentRouteAttribute = currentXmlDocument.CreateAttribute("draughtAft");
                        currentRouteAttribute.Value = "10.000000";
                        currentLegXmlNode.Attributes.Append(currentRouteAttribute);

                        currentRouteAttribute = currentXmlDocument.CreateAttribute("staticUKC");
                        currentRouteAttribute.Value = "30.000000";
                        currentLegXmlNode.Attributes.Append(currentRouteAttribute);
                        currentWaypointXmlNode.AppendChild(currentLegXmlNode);

                        // Leg Extensions
                        XmlNode currentLegExtensionsXmlNode = currentXmlDocument.CreateElement("extensions", FURUNORTZNameSpace);
                        XmlNode currentLegExtensionXmlNode = currentXmlDocument.CreateElement("extension", FURUNORTZNameSpace);
                        XmlAttribute currentLegExtensionAttribute = currentXmlDocument.CreateAttribute("manufacturer");
                        currentLegExtensionAttribute.Value = "Furuno";
                        currentLegExtensionXmlNode.Attributes.Append(currentLegExtensionAttribute);

                        currentLegExtensionAttribute = currentXmlDocument.CreateAttribute("name");
                        currentLegExtensionAttribute.Value = "AdditionalLegInfo";
                        currentLegExtensionXmlNode.Attributes.Append(currentLegExtensionAttribute);

                        currentLegExtensionAttribute = currentXmlDocument.CreateAttribute("version");
                        currentLegExtensionAttribute.Value = "1.0";
                        currentLegExtensionXmlNode.Attributes.Append(currentLegExtensionAttribute);

                        // Bottom => Legs
                        XmlNode currentLegPropertyXmlNode = currentXmlDocument.CreateElement("property", FURUNORTZNameSpace);
                        currentLegExtensionAttribute = currentXmlDocument.CreateAttribute("margin");
                        currentLegExtensionAttribute.Value = "40.000000";
                        currentLegPropertyXmlNode.Attributes.Append(currentLegExtensionAttribute);

                        currentLegExtensionAttribute = currentXmlDocument.CreateAttribute("parallelLine1");
                        currentLegExtensionAttribute.Value = "0.000000";
                        currentLegPropertyXmlNode.Attributes.Append(currentLegExtensionAttribute);

                        currentLegExtensionAttribute = currentXmlDocument.CreateAttribute("parallelLine2");
                        currentLegExtensionAttribute.Value = "0.000000";
                        currentLegPropertyXmlNode.Attributes.Append(currentLegExtensionAttribute);

                        currentLegExtensionXmlNode.AppendChild(currentLegPropertyXmlNode);
                        currentLegExtensionsXmlNode.AppendChild(currentLegExtensionXmlNode);
                        currentWaypointXmlNode.AppendChild(currentLegExtensionsXmlNode);
                    }

                    // This append moves the waypoint, which was already added above, to the end of
                    // the list, so it appears once after its leg data.
                    currentWaypointsXmlNode.AppendChild(currentWaypointXmlNode);
                }

                // INIT XmlNode
                XmlNode currentScheduleXmlNode = currentXmlDocument.CreateElement("schedules", FURUNORTZNameSpace);
                currentRouteXmlNode.AppendChild(currentScheduleXmlNode);

                XmlWriterSettings currentXmlWriterSettings = new XmlWriterSettings();
                // Output is indented with two spaces, uses CRLF line ends, and is written as UTF-8
                // without a byte order mark.
                currentXmlWriterSettings.Indent = true;
                currentXmlWriterSettings.IndentChars = "  ";
                currentXmlWriterSettings.NewLineChars = "\r\n";

                 // FURUNO ECDIS Sea Navigator3 X RTZ UTF-8
                currentXmlWriterSettings.Encoding = new UTF8Encoding(false);

                using (XmlWriter writer = XmlWriter.Create(routeFilePath, currentXmlWriterSettings))
                {
                    currentXmlDocument.Save(writer);
                }

                // Returns false instead of throwing if anything fails while building or writing
                // the file.
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// FURUNO 형식에 맞추어 항로서를 변경한다.
        /// </summary>
        /// <param name="routeFilePath">항로서 파일 저장 경로</param>
        /// <param name="routePostion">항로서 좌표 리스트</param>
        /// <returns></returns>
        public static bool SaveRouteForFURUNO(string routeFilePath, List<TableRoutePosition> routePostion)
        {
            // The header starts with the LAT, LON, NAME tab columns, so BinderRoute sends a TXT
            // file written here to the matching reader.
            StringBuilder currentStringBuilder = new StringBuilder("LAT\tLON\tNAME\tLEG_TYPE\tCOURSE\tDISTANCE(NM)\tDISTANCE_TO_GO(NM)\r\n");

            foreach (TableRoutePosition currentPosition in routePostion)
            {
                try
                {
                    // Each row holds "Lat LatH", then "Lon LonH", an empty name column and the
                    // formatted numbers. A course of 5.2 is written "005.2", a distance of 12.3 is
                    // written "012.3" and 1234.5 is written "1,234.5", while a distance-to-go of
                    // 12.3 is written "12.3". Reading a row back needs each of the first two
                    // columns to split into three space-separated pieces.
                    currentStringBuilder.AppendLine(currentPosition.Lat + " " + currentPosition.LatH + "\t" + currentPosition.Lon + " " + currentPosition.LonH + "\t\t" + 
                                                    currentPosition.LogType + "\t" + currentPosition.Course.ToString("000.0") + "\t" +
                                                    currentPosition.Distance.ToString("###,000.0") + "\t" + currentPosition.DistanceToGo.ToString("###,##0.0"));

                }
                catch
                {
                    // Just keep going
                }
            }

            // FileMode.Create replaces any existing file. Rows whose formatting threw are simply
            // missing from it.
            FileStream currentFileStream = new FileStream(routeFilePath, FileMode.Create, FileAccess.Write);
            // Encoding.UTF8 writes a byte order mark. The UTF-8 StreamReader in BinderRoute
            // detects and skips it, so the first line still starts with the header.
            StreamWriter currentStreamWriter = new StreamWriter(currentFileStream, Encoding.UTF8);

            currentStreamWriter.Write(currentStringBuilder.ToString());
            currentStreamWriter.Close();
            currentFileStream.Close();

            // Always returns true when it gets here; file errors are thrown to the caller.
            return true;
        }

        /// <summary>
        /// WP00N,35°06.000',N,129°10.000',E,***,***,***,***,***,***,***,09:00,E,
        /// WP001,35°06.002',N,129°10.002',E,0.20,0.20,0.50,20,RL,38.20,0.50,09:00,E,
        /// WP002,35°06.003',N,129°10.003',E,0.20,0.20,0.50,20,RL,38.20,0.50,09:00,E,
        /// </summary>
        /// <param name="routeFilePath"></param>
        /// <param name="routePostion"></param>
        /// <returns></returns>
        public static bool SaveRouteForCSV(string routeFilePath, List<TableRoutePosition> routePostion)
        {
            // Four header lines are written. The first contains ROUTE SHEET, which sends the file
            // to the reader that skips the other three.
            StringBuilder routeRadiansBuilder = new StringBuilder("// ROUTE SHEET exported by  TORVELIN e-Manager.\r\n");
            routeRadiansBuilder.AppendLine("// <<NOTE>>This strings // indicate comment column/cells. You can edit freely.");
            routeRadiansBuilder.AppendLine("//");
            routeRadiansBuilder.AppendLine("// WPT No.,LAT,,,LON,,,PORT[NM],STBD[NM],Arr. Rad[NM],Speed[kn],Sail(RL/GC),ROT[deg/min],Turn Rad[NM],Time Zone,,Name");

            foreach (TableRoutePosition currentPosition in routePostion)
            {
                try
                {
                    // IndexOf finds the first entry equal to this one. An entry equal to an
                    // earlier entry therefore gets that earlier number, and the first-row
                    // treatment if it equals the first entry.
                    int index = routePostion.IndexOf(currentPosition);

                    // 선박 시작위치 고정 '***'
                    if (index == 0)
                    {
                        // The number is zero-padded to three digits, so 0 becomes "000" and 12
                        // becomes "012". Lat.Replace(" ", ",") spreads a space-separated position
                        // over separate cells, matching the three LAT and three LON columns in the
                        // header. The first row fills the cells between the hemisphere and the
                        // time zone with "***".
                        routeRadiansBuilder.AppendLine(index.ToString().PadLeft(3, '0') + "," + currentPosition.Lat.Replace(" ", ",") + "," + currentPosition.LatH + "," +
                                                       currentPosition.Lon.Replace(" ", ",") + "," + currentPosition.LonH + "," +
                                                       "***,***,***,***,***,***,***,09:00,E,");
                    }
                    else
                    {
                        // Every later row gets the same fixed values for the remaining header
                        // columns; none of them comes from the position.
                        routeRadiansBuilder.AppendLine(index.ToString().PadLeft(3, '0') + "," + currentPosition.Lat.Replace(" ", ",") + "," + currentPosition.LatH + "," +
                                                       currentPosition.Lon.Replace(" ", ",") + "," + currentPosition.LonH + "," +
                                                       "0.20,0.20,0.50,20,RL,38.20,0.50,09:00,E,");
                    }
                }
                catch
                {
                    // Just keep going
                    continue;
                }
            }

            FileStream currentFileStream = new FileStream(routeFilePath, FileMode.Create, FileAccess.Write);
            // This writer uses Encoding.Default, unlike the UTF-8 used by the other writers in
            // this class.
            StreamWriter currentStreamWriter = new StreamWriter(currentFileStream, Encoding.Default);

            currentStreamWriter.Write(routeRadiansBuilder.ToString());
            currentStreamWriter.Close();
            currentFileStream.Close();

            // Always returns true when it gets here; rows that threw are skipped and file errors
            // propagate.
            return true;
        }
    }
}
