/*
 * Static tables and lookups that tell the monitor window how to label, colour, format and place
 * each value a device sends. A model name becomes a CommForm.ModelType through Get_index. That
 * value indexes the per-model rows of typDef, prmM, svEna, pvEna and dispIndices. A one-character
 * identifier from incoming data is resolved to a RcvID by scanning prmRcv, and slot numbers from
 * prmM select rows of prmDef for names, units and colours. Val_to_String, GetTextBox and
 * Get_SvPvTextBox_Index then turn a raw integer into text and pick the SV or PV box for it.
 * InfoTextBox is a read-only TextBox whose background painting is suppressed.
 */
using System;
using System.Collections.Generic;

using System.Drawing;
using System.Windows.Forms;

namespace ESMon2026
{
    /**
     * 表示用情報クラス
     */
    class InfoDisp
    {
        /**
         * 表示パラメータ
         */
        public enum PrmID {
            /// <summary>
            /// Each member's integer value is a row number in prmDef, so the enum and the table
            /// must keep the same order. For example, (int)PrmID.IUV is 5, which selects the sixth
            /// row, the 積UV entry.
            /// </summary>
            Tmp,    // 温度
            Hum,    // 湿度
            Lx,     // 照度
            ILx,    // 積照
            UV,     // ＵＶ
            IUV,    // 積uv
            /// <summary>
            /// Tmp0 to Tmp5 are rows 6 to 11. They share the temperature name, unit and SV colour
            /// and differ only in PV colour, which lets six temperature curves be told apart. The
            /// last prmM row and prmRcv rows 11 to 17 use them.
            /// </summary>
            Tmp0,   // 温度<-AG:E
            Tmp1,
            Tmp2,
            Tmp3,
            Tmp4,
            Tmp5,
        }
        /// <summary>
        /// Names and unit symbols shared by prmDef and svPrms. RH holds full-width letters for the
        /// panel label, while rh holds ASCII letters for the set-value dialog text.
        /// </summary>
        const string Ondo = "温度";
        const string Shitudo = "湿度";
        const string Syoudo = "照度";
        const string Sekisyo = "積照";
        const string UV = "ＵＶ";
        const string SekiUV = "積UV";
        const string Cels = "℃";
        const string RH = "%ＲＨ";
        /// <summary>
        /// The only constant here that is public, so code outside this class can read the lux unit.
        /// </summary>
        public const string lx = "lx";
        const string klxh = "klx h";
        const string mW = "mW/cm2";
        const string mWh = "mW/cm2 h";
        const string rh = "%RH";
        /*
         * 表示パラメータの定義
         */
        public static DispPrm[] prmDef = new DispPrm[] {
            new DispPrm() {
                // Get_PrmIndex results index this table directly, with no range check, so it needs
                // all twelve rows in PrmID order. ss1 and ss2 are read by Get_MyLab1String and
                // Get_MyLab2String, svC and pvC by Get_SvColor and Get_PvColor, and prmRcv copies
                // colours from here as it is built.
                ss1 = Ondo,     // パラメータ名称
                ss2 = Cels,     // パラメータ単位記号
                svC = Color.Magenta,  // 設定値表示色  設定値と計測値が加算されるのでgreenは使わない
                pvC = Color.Red,    // 計測値表示色
            },
            new DispPrm() {
                ss1 = Shitudo,     // パラメータ名称
                ss2 = RH,       // パラメータ単位記号
                svC = Color.Cyan,  // 設定値表示色
                pvC = Color.Blue,     // 計測値表示色
            },
            new DispPrm() {
                ss1 = Syoudo, // パラメータ名称
                ss2 = lx,       // パラメータ単位記号
                svC = Color.LightGreen,    // 設定値表示色
                pvC = Color.Green,    // 計測値表示色
            },
            new DispPrm() {
                ss1 = Sekisyo,    // パラメータ名称
                ss2 = klxh,     // パラメータ単位記号
                svC = Color.White,    // 設定値表示色
                pvC = Color.White,       // 計測値表示色 
            },
            new DispPrm() {
                ss1 = UV,       // パラメータ名称
                ss2 = mW,     // パラメータ単位記号
                svC = Color.White,    // 設定値表示色
                pvC = Color.Orange,       // 計測値表示色 
            },
            new DispPrm() {
                ss1 = SekiUV,       // パラメータ名称
                ss2 = mWh,     // パラメータ単位記号
                svC = Color.White,    // 設定値表示色
                pvC = Color.White,       // 計測値表示色 
            },
            new DispPrm() {
                ss1 = Ondo,     // パラメータ名称
                ss2 = Cels,     // パラメータ単位記号
                svC = Color.Magenta,  // 設定値表示色  設定値と計測値が加算されるのでgreenは使わない
                pvC = Color.Red,    // 計測値表示色
            },
            new DispPrm() {
                ss1 = Ondo,     // パラメータ名称
                ss2 = Cels,     // パラメータ単位記号
                svC = Color.Magenta,  // 設定値表示色  設定値と計測値が加算されるのでgreenは使わない
                pvC = Color.Blue,    // 計測値表示色
            },
            new DispPrm() {
                ss1 = Ondo,     // パラメータ名称
                ss2 = Cels,     // パラメータ単位記号
                svC = Color.Magenta,  // 設定値表示色  設定値と計測値が加算されるのでgreenは使わない
                pvC = Color.Green,    // 計測値表示色
            },
            new DispPrm() {
                ss1 = Ondo,     // パラメータ名称
                ss2 = Cels,     // パラメータ単位記号
                svC = Color.Magenta,  // 設定値表示色  設定値と計測値が加算されるのでgreenは使わない
                pvC = Color.Cyan,    // 計測値表示色
            },
            new DispPrm() {
                ss1 = Ondo,     // パラメータ名称
                ss2 = Cels,     // パラメータ単位記号
                svC = Color.Magenta,  // 設定値表示色  設定値と計測値が加算されるのでgreenは使わない
                pvC = Color.Purple,    // 計測値表示色
            },
            new DispPrm() {
                ss1 = Ondo,     // パラメータ名称
                ss2 = Cels,     // パラメータ単位記号
                svC = Color.Magenta,  // 設定値表示色  設定値と計測値が加算されるのでgreenは使わない
                pvC = Color.Orange,    // 計測値表示色
            },
        };
        

        /// <summary>
        /// Returns the first model whose name from CommForm.Get_ModelName equals mdl. The scan
        /// starts at KCL2000AW and stops at ModelNum. If no name matches, the result is ModelNum,
        /// one past the last row of typDef, prmM, svEna, pvEna and dispIndices, so the other
        /// lookups here would throw on it.
        /// </summary>
        public static CommForm.ModelType Get_index(String mdl)
        {
            CommForm.ModelType index;
            // index is declared outside the loop so its value survives the break. A match leaves
            // the matching model in index; no match lets the loop run out at ModelNum.
            for (index = CommForm.ModelType.KCL2000AW; index < CommForm.ModelType.ModelNum; index++) {
                // String.Equals is an exact, case-sensitive comparison. A null mdl matches
                // nothing, so it ends at ModelNum like any unknown name.
                if (CommForm.Get_ModelName(index).Equals(mdl)) {
                    break;
                }
            }
            return (index);
        }

        /**
         * タイプごとのパラメータ綴り定義
         */
        public struct TypePrm {
            /// <summary>
            /// pcnt is returned by Get_ParmCnt and rcnt by Get_RcvPrmCnt. The four flags are chosen
            /// by Get_MyLab0En.
            /// </summary>
            public int  pcnt;       // パラメータ個数
            public int  rcnt;       // 受信パラメータ個数
            /// <summary>
            /// The "1" flags are picked when Get_MyLab0En gets i == 0 and the "2" flags for any
            /// other i. The sv or pv variant is chosen by j.
            /// </summary>
            public bool svLab1;     // 設定値の左ラベル有無
            public bool pvLab1;     // 計測値の左ラベル有無
            public bool svLab2;     // 設定値の右ラベル有無
            public bool pvLab2;     // 計測値の右ラベル有無   
        };

        /**
         * 受信パラメータ定義
         * "TMLOUVEFGH
         */
        public struct PrmRcv {
            /// <summary>
            /// Matched against incoming identifiers by Get_RcvID and Get_RcvIDs. Several rows share
            /// 'T' and 'M', so the first-match and all-matches lookups give different answers for
            /// those letters.
            /// </summary>
            public char c;          // 識別子
            public bool isPV;       // 計測値
            /// <summary>
            /// Every row uses "F0" or "F2". Val_to_String treats "F2" as hundredths and divides the
            /// raw integer by 100, so this string sets both the scaling and the digits shown.
            /// </summary>
            public string frm;      // 表示フォーマット
            /// <summary>
            /// Returned by Get_LineColor, which indexes this table by RcvID.
            /// </summary>
            public Color lc;        // 描画色
            public string ss;       // 表示文字列
        }
        /// <summary>
        /// Each value is a row position in prmRcv: TV to HV are 0 to 10, TV0 is 11, MV1 to MV6 are
        /// 12 to 17. Any reorder must be mirrored in prmRcv.
        /// </summary>
        public enum RcvID {
            TV,     // 温度設定値      0
            MV,     // 温度計測値      1
            LV,     // 照度設定値      2
            IV,     // 照度計測値      3
            OV,     // 湿度設定値      4
            UV,     // 湿度計測値      5
            VV,     // 近紫外線計測値  6
            EV,     // 積算照度設定
            FV,     // 積算照度計測値
            GV,     // 積算近紫外線設定値
            HV,     // 積算容積線計測値

            /// <summary>
            /// TV0 has the same 'T' identifier as TV, and TV comes first, so Get_RcvID('T') returns
            /// TV and only Get_RcvIDs reaches TV0. Get_SvPvTextBox_Index has no branch for TV0 and
            /// returns -1 for it.
            /// </summary>
            TV0,    // AG:E
            
            /// <summary>
            /// MV1 to MV6 share 'M' with MV. Get_RcvIDs('M') therefore yields seven ids: MV first,
            /// then MV1 to MV6. Get_PrmID hands these six to the DRC2000 case by position instead.
            /// </summary>
            MV1,    // DRC2000    DRC2000/20121130 M1: MV1
            MV2,    //            DRC2000/20121130 M2: MV2
            MV3,    //            DRC2000/20121130 M3: MV3
            MV4,    //            DRC2000/20121130 M4: MV4
            MV5,    //            DRC2000/20121130 M5: MV5
            MV6,    //            DRC2000/2012125  M6: MV6
            /// <summary>
            /// Equals the 18 rows of prmRcv. Lookups return it to mean "no match", and Is_Pv treats
            /// it and anything above it as not measured.
            /// </summary>
            RcvIDNum  // 総数
        };

        /**
         * パラメータ配置情報
         * Panelに表示する
         */
        public static PrmRcv[] prmRcv = new PrmRcv[] {
            new PrmRcv() {
                // The lc initialisers read prmDef while this array is being built. Static field
                // initialisers run in text order, so prmDef must stay declared above prmRcv;
                // otherwise it is still null here and the type initializer fails. Rows must follow
                // RcvID order, since ids are used as row numbers.
                c = 'T',      // 識別子
                isPV = false,       // 計測値無し
                frm = "F2",         // 小数以下2桁
                lc = prmDef[(int)Sid.Tp].svC,      // スタート色
                ss = "温度"+"設定値" // 文字列
            },
            new PrmRcv() {
                c = 'M',      // 識別子
                isPV = true,        // 計測値有り
                frm = "F2",         // 小数以下2桁
                lc = prmDef[(int)Sid.Tp].pvC,       // スタート色
                ss = "温度"+"計測値" // 文字列
            },
            new PrmRcv() {
                c = 'L',      // 識別子
                isPV = false,       // 計測値無し
                frm = "F0",         // 小数以下無し
                lc = prmDef[(int)Sid.Lx].svC,      // スタート色
                ss = "照度"+"設定値" // 文字列
            },
            new PrmRcv() {
                c = 'I',      // 識別子
                isPV = true,        // 計測値有り
                frm = "F0",         // 小数以下無し
                lc = prmDef[(int)Sid.Lx].pvC,       // スタート色
                ss = "照度"+"計測値" // 文字列
            },
            new PrmRcv() {
                c = 'O',      // 識別子
                isPV = false,       // 計測値無し
                frm = "F2",         // 小数以下2桁
                lc = prmDef[(int)Sid.Hm].svC,      // スタート色
                ss = "湿度"+"設定値" // 文字列
            },
            new PrmRcv() {
                c = 'U',      // 識別子
                isPV = true,        // 計測値有り
                frm = "F2",         // 小数以下2桁
                lc = prmDef[(int)Sid.Hm].pvC,       // スタート色
                ss = "湿度"+"計測値" // 文字列
            },
            new PrmRcv() {
                c = 'V',      // 識別子
                isPV = true,        // 計測値有り
                frm = "F2",         // 小数以下2桁
                lc = prmDef[(int)Sid.IUV].pvC,      // スタート色
                ss = "近紫外線強度"+"計測値" // 文字列
            },
            new PrmRcv() {
                c = 'E',      // 識別子
                isPV = false,       // 計測値無し
                frm = "F0",         // 小数以下無し
                lc = prmDef[(int)Sid.Ilx].svC,      // スタート色
                ss = "積算照度"+"設定値" // 文字列
            },
            new PrmRcv() {
                c = 'F',      // 識別子
                isPV = true,        // 計測値有り
                frm = "F0",         // 小数以下無し
                lc = prmDef[(int)Sid.Ilx].pvC,      // スタート色
                ss = "積算照度"+"計測値" // 文字列
            },
            new PrmRcv() {
                c = 'G',      // 識別子
                isPV = false,       // 計測値無し
                frm = "F2",         // 小数以下2桁
                lc = prmDef[(int)PrmID.IUV].pvC,      // スタート色
                ss = "積算紫外線強度"+"設定値" // 文字列
            },
            new PrmRcv() {
                c = 'H',      // 識別子
                isPV = true,        // 計測値有り
                frm = "F2",         // 小数以下2桁
                lc = prmDef[(int)PrmID.IUV].svC,      // スタート色
                ss = "積算紫外線強度"+"計測値" // 文字列
            },
            
            new PrmRcv() {// E1, E2, E3, E4, E5, E6
                c = 'T',      // 識別子
                isPV = false,       // 計測値無し
                frm = "F2",         // 小数以下2桁
                lc = prmDef[(int)PrmID.Tmp0].svC,      // スタート色
                ss = "温度"+"設定値" // 文字列
            },

            new PrmRcv() {// MEASURE
                c = 'M',      // 識別子
                isPV = true,        // 計測値有り
                frm = "F2",         // 小数以下2桁
                lc = prmDef[(int)PrmID.Tmp0].pvC,      // スタート色
                ss = "MEASURE" // 文字列
            },

            new PrmRcv() {// SAMPLE1
                c = 'M',      // 識別子
                isPV = true,        // 計測値有り
                frm = "F2",         // 小数以下2桁
                lc = prmDef[(int)PrmID.Tmp1].pvC,      // スタート色
                ss = "SAMPLE1" // 文字列
            },
            new PrmRcv() {// SAMPLE2
                c = 'M',      // 識別子
                isPV = true,        // 計測値有り
                frm = "F2",         // 小数以下2桁
                lc = prmDef[(int)PrmID.Tmp2].pvC,      // スタート色
                ss = "SAMPLE2" // 文字列
            },
            new PrmRcv() {// SAMPLE3
                c = 'M',      // 識別子
                isPV = true,        // 計測値有り
                frm = "F2",         // 小数以下2桁
                lc = prmDef[(int)PrmID.Tmp3].pvC,      // スタート色
                ss = "SAMPLE3" // 文字列
            },
            new PrmRcv() {// SAMPLE4
                c = 'M',      // 識別子
                isPV = true,        // 計測値有り
                frm = "F2",         // 小数以下2桁
                lc = prmDef[(int)PrmID.Tmp4].pvC,      // スタート色
                ss = "SAMPLE4" // 文字列
            },
            new PrmRcv() {// SAMPLE5
                c = 'M',      // 識別子
                isPV = true,        // 計測値有り
                frm = "F2",         // 小数以下2桁
                lc = prmDef[(int)PrmID.Tmp5].pvC,      // スタート色
                ss = "SAMPLE5" // 文字列
            },
        };
        /// <summary>
        /// Equal to RcvIDNum and to the row count of prmRcv, one curve per received parameter.
        /// </summary>
        public const int GrapLineCnt = 18;  // グラフ描画最大数

        /**
         * タイプごとのパラメータ定義
         * temp: tmp 0
         * humd: hmd 1
         * lux:  lx  2
         * acc:  ilx 3
         * uv:   uv  4
         * auv:  iuv 5
         *       
         */
        public static TypePrm[] typDef = new TypePrm[] {
            new TypePrm() {
                // Rows are indexed by (int)CommForm.ModelType with no bounds check. pcnt is the
                // number of displayed parameters and rcnt the number of values received. The last
                // row turns off all four label flags.
                pcnt = 2,           // パラメータ個数 温度・湿度
                rcnt = 4,
                svLab1 = true,      // 設定値の左ラベル有無
                pvLab1 = true,      // 計測値の左ラベル有無
                svLab2 = true,      // 設定値の右ラベル有無
                pvLab2 = true,      // 計測値の右ラベル有無   
            },
            new TypePrm() {
                pcnt = 2,           // パラメータ個数 温度
                rcnt = 3,
                svLab1 = true,      // 設定値の左ラベル有無
                pvLab1 = true,      // 計測値の左ラベル有無
                svLab2 = true,      // 設定値の右ラベル有無
                pvLab2 = false,      // 計測値の右ラベル無   
            },
            new TypePrm() {
                pcnt = 3,           // パラメータ個数 温度・湿度・照度
                rcnt = 5,
                svLab1 = true,      // 設定値の左ラベル有無
                pvLab1 = true,      // 計測値の左ラベル有無
                svLab2 = true,      // 設定値の右ラベル有無
                pvLab2 = true,      // 計測値の右ラベル有無   
            },
            new TypePrm() {
                pcnt = 2,           // パラメータ個数 温度・照度
                rcnt = 4,
                svLab1 = true,      // 設定値の左ラベル有無
                pvLab1 = true,      // 計測値の左ラベル有無
                svLab2 = true,      // 設定値の右ラベル有無
                pvLab2 = true,      // 計測値の右ラベル有無   
            },
             new TypePrm() {
                pcnt = 3,           // パラメータ個数 温度・湿度・UV
                rcnt = 6,
                svLab1 = true,      // 設定値の左ラベル有無
                pvLab1 = true,      // 計測値の左ラベル有無
                svLab2 = true,      // 設定値の右ラベル有無
                pvLab2 = true,      // 計測値の右ラベル有無   
            }, 
            new TypePrm() {
                pcnt = 6,           // パラメータ個数 温度・湿度・照度・積照・UV・積UV
                rcnt = 11,
                svLab1 = true,      // 設定値の左ラベル有無
                pvLab1 = true,      // 計測値の左ラベル有無
                svLab2 = true,      // 設定値の右ラベル有無
                pvLab2 = true,      // 計測値の右ラベル有無   
            },
            new TypePrm() {
                pcnt = 1,           // パラメータ個数
                rcnt = 2,
                svLab1 = true,      // 設定値の左ラベル有無
                pvLab1 = true,      // 計測値の左ラベル有無
                svLab2 = false,      // 設定値の右ラベル有無
                pvLab2 = false,      // 計測値の右ラベル有無   
            },
             new TypePrm() {
                pcnt = 7,           // パラメータ個数 温度・Ｅ１・Ｅ２・Ｅ３・Ｅ４・Ｅ５・Ｅ６
                rcnt = 7,           
                svLab1 = false,      // 設定値の左ラベル有無
                pvLab1 = false,      // 計測値の左ラベル有無
                svLab2 = false,      // 設定値の右ラベル有無
                pvLab2 = false,      // 計測値の右ラベル有無   
            }, 
        };
        /*
         * 受信パラメータ定義の添字
         */
        public enum Sid {
            /// <summary>
            /// These values are used as prmDef row numbers in prmRcv and prmM. Tp, Hm, Lx and Ilx
            /// land on the rows of the same meaning (0 to 3), but IUV is 4 and resolves to
            /// prmDef[4], the ＵＶ row, whereas PrmID.IUV is 5.
            /// </summary>
            Tp = 0,     // 温度
            Hm,
            Lx,
            Ilx,
            IUV,
            SidNum
        }

        // 表示系(SVPV TextBox)パラメータ
        public struct SvPrm {
            /// <summary>
            /// PId is a prmDef row (a PrmID value) and CId is a RcvID, both stored as int. The
            /// set-value command is tied to the identifier row of that RcvID.
            /// </summary>
            public int PId;     // 設定値，計測値，
            public int CId;     // 設定値コマンド用index
            public string ss;
            public string ssUnit;
        }

        /// <summary>
        /// Six rows with no entry for PrmID.UV. The first and last rows both carry CId TV; their
        /// PId values 0 and 6 point at prmDef rows with the same name, unit and colours, so both
        /// read as the temperature set value.
        /// </summary>
        public static SvPrm[] svPrms = new SvPrm[] {
            new SvPrm() {
                PId = (int)PrmID.Tmp,       // 設定温度
                CId = (int)RcvID.TV,
                ss = "設定" + Ondo + "変更",   // 設定温度変更
                ssUnit = Cels       // ℃
            },
            new SvPrm() {
                PId = (int)PrmID.Hum,       // 設定湿度
                CId = (int)RcvID.OV,
                ss = "設定" + Shitudo + "変更",   // 設定湿度変更
                ssUnit = rh       // %RH
            },
            new SvPrm() {
                PId = (int)PrmID.Lx,       // 設定照度
                CId = (int)RcvID.LV,
                ss = "設定" + Syoudo + "変更",   // 設定照度変更
                ssUnit = lx       // lx
            },
            new SvPrm() {
                PId = (int)PrmID.ILx,       // 設定積算照度
                CId = (int)RcvID.EV,
                ss = "設定積算照度変更",   // 設定積算照度変更
                ssUnit = klxh       // klx h
            },
            new SvPrm() {
                PId = (int)PrmID.IUV,       // 設定積UV強度
                CId = (int)RcvID.GV,
                ss = "設定積算紫外線強度変更",   // 設定積算紫外線強度変更
                ssUnit = mWh        // mW/cm2 h
            },
            new SvPrm() {
                PId = (int)PrmID.Tmp0,       // 設定温度
                CId = (int)RcvID.TV,
                ss = "設定" + Ondo + "変更",   // 設定温度変更
                ssUnit = Cels       // ℃
            },

            };
        // パラメータシーケンス
        public struct PrmM {
            /// <summary>
            /// Six display slots read by Get_PrmIndex for i = 0 to 5. Each holds a prmDef row
            /// number, or -1 for an empty slot.
            /// </summary>
            public int idx0;
            public int idx1;
            public int idx2;
            public int idx3;
            public int idx4;
            public int idx5;
        };
        /// <summary>
        /// Rows are indexed by (int)CommForm.ModelType. An empty slot (-1) makes Get_MyLab1String
        /// return "???" and the colour getters return the caller's default. The sixth row mixes
        /// Sid.IUV (4, the ＵＶ row) with PrmID.IUV (5, the 積UV row); only the integer is kept, so
        /// both kinds work. The last row uses Tmp0 to Tmp5, rows 6 to 11.
        /// </summary>
        public static PrmM[] prmM = new PrmM[] {
            new PrmM() {  // タイプNo.Q KCL2000Aに対するPV,SV情報位置表示
                idx0 = (int)Sid.Tp,
                idx1 = (int)Sid.Hm,
                idx2 = -1,
                idx3 = -1,
                idx4 = -1,
                idx5 = -1,
            },
            new PrmM() {  // タイプNo.W KCL2000Tに対するPV,SV情報位置表示
                idx0 = (int)Sid.Tp,
                idx1 = (int)Sid.Lx,
                idx2 = -1,
                idx3 = -1,
                idx4 = -1,
                idx5 = -1,
            },
            new PrmM() {  // タイプNo.A KCL2000AWに対するPV,SV情報位置表示
                idx0 = (int)Sid.Tp,
                idx1 = (int)Sid.Hm,
                idx2 = (int)Sid.Lx,
                idx3 = -1,
                idx4 = -1,
                idx5 = -1,
            },
            new PrmM() {  // タイプNo.E KCL2000AEに対するPV,SV情報位置表示
                idx0 = (int)Sid.Tp,
                idx1 = (int)Sid.Lx,
                idx2 = -1,
                idx3 = -1,
                idx4 = -1,
                idx5 = -1,
                },
            new PrmM() {  // タイプNo.P KCL2000APに対するPV,SV情報位置表示
                idx0 = (int)Sid.Tp,
                idx1 = (int)Sid.Hm,
                idx2 = (int)Sid.Lx,
                idx3 = -1,
                idx4 = -1,
                idx5 = -1,
            },
            new PrmM() {  // タイプNo.S KCL2000ASに対するPV,SV情報位置表示
                idx0 = (int)Sid.Tp,
                idx1 = (int)Sid.Hm,
                idx2 = (int)Sid.Lx,
                idx3 = (int)Sid.Ilx,
                idx4 = (int)Sid.IUV,
                idx5 = (int)PrmID.IUV,
            },
            new PrmM() {  // タイプNo.V FLI2000Aに対するPV,SV情報位置表示
                idx0 = (int)Sid.Tp,
                idx1 = (int)Sid.Hm,
                idx2 = -1,
                idx3 = -1,
                idx4 = -1,
                idx5 = -1,
            },
            new PrmM() {  // タイプNo.! LSP-CT1に対するPV,SV情報位置表示
                idx0 = (int)PrmID.Tmp0,
                idx1 = (int)PrmID.Tmp1,
                idx2 = (int)PrmID.Tmp2,
                idx3 = (int)PrmID.Tmp3,
                idx4 = (int)PrmID.Tmp4,
                idx5 = (int)PrmID.Tmp5,
            },
        };

        /**
         * 表示系パラメータの有無定義
         * 
         */
        // 設定値側
        public struct TxtEna
        {
            /// <summary>
            /// Six enable flags, one per text-box slot, read for i = 0 to 5 by Get_SvTxtEna and
            /// Get_PvTxtEna.
            /// </summary>
            public bool en0;
            public bool en1;
            public bool en2;
            public bool en3;
            public bool en4;
            public bool en5;
        };
        /// <summary>
        /// Set-value text-box enables per model, indexed by (int)CommForm.ModelType like typDef and
        /// prmM. All three tables need one row per model in the same order.
        /// </summary>
        public static TxtEna[] svEna = new TxtEna[] {
            new TxtEna() {  // タイプNo.Q KCL2000Aに対するPV,SV情報位置表示
                en0 = true,
                en1 = true,
                en2 = false,
                en3 = false,
                en4 = false,
                en5 = false,
            },
            new TxtEna() {  // タイプNo.W KCL2000Tに対するPV,SV情報位置表示
                en0 = true,
                en1 = true,
                en2 = true,
                en3 = false,
                en4 = false,
                en5 = false,
            },
            new TxtEna() {  // タイプNo.A KCL2000AWに対するPV,SV情報位置表示
                en0 = true,
                en1 = true,
                en2 = true,
                en3 = false,
                en4 = false,
                en5 = false,
            },
            new TxtEna() {  // タイプNo.E KCL2000AEに対するPV,SV情報位置表示
                en0 = true,
                en1 = true,
                en2 = false,
                en3 = false,
                en4 = false,
                en5 = false,
            },
            new TxtEna() {  // タイプNo.AP KCL2000APに対するPV,SV情報位置表示
                en0 = true,
                en1 = true,
                en2 = true,
                en3 = false,
                en4 = false,
                en5 = false,
            },
            new TxtEna() {  // タイプNo.AS KCL2000ASに対するPV,SV情報位置表示
                en0 = true,
                en1 = true,
                en2 = true,
                en3 = true,
                en4 = false,
                en5 = true,
            },
            new TxtEna() {  // タイプNo.V FLI2000Aに対するPV,SV情報位置表示
                en0 = true,
                en1 = false,
                en2 = false,
                en3 = false,
                en4 = false,
                en5 = false,
            },
            new TxtEna() {  // タイプNo.! LSP-CT1に対するPV,SV情報位置表示
                en0 = true,
                en1 = true,
                en2 = true,
                en3 = true,
                en4 = true,
                en5 = true,
            },
        };

        /*
         * モード別表示ラベル有無情報
         */
        public static TxtEna[] pvEna = new TxtEna[] {
            new TxtEna() {  // タイプNo.Q KCL2000Aに対するPV,SV情報位置表示
                // pvEna holds the measured-value counterparts, read by Get_PvTxtEna. Its pattern
                // differs from svEna: the second row enables slots 0 and 2 only, and the sixth row
                // enables all six slots.
                en0 = true,
                en1 = true,
                en2 = false,
                en3 = false,
                en4 = false,
                en5 = false,
            },
            new TxtEna() {  // タイプNo.W KCL2000Tに対するPV,SV情報位置表示
                en0 = true,
                en1 = false,
                en2 = true,
                en3 = false,
                en4 = false,
                en5 = false,
            },
            new TxtEna() {  // タイプNo.A KCL2000AWに対するPV,SV情報位置表示
                en0 = true,
                en1 = true,
                en2 = false,
                en3 = false,
                en4 = false,
                en5 = false,
            },
            new TxtEna() {  // タイプNo.E KCL2000AEに対するPV,SV情報位置表示
                en0 = true,
                en1 = true,
                en2 = false,
                en3 = false,
                en4 = false,
                en5 = false,
            },
            new TxtEna() {  // タイプNo.P KCL2000APに対するPV,SV情報位置表示
                en0 = true,
                en1 = true,
                en2 = true,
                en3 = false,
                en4 = false,
                en5 = false,
            },
            new TxtEna() {  // タイプNo.S KCL2000ASに対するPV,SV情報位置表示
                en0 = true,
                en1 = true,
                en2 = true,
                en3 = true,
                en4 = true,
                en5 = true,
            },
            new TxtEna() {  // タイプNo.V FLI2000Aに対するPV,SV情報位置表示
                en0 = true,
                en1 = false,
                en2 = false,
                en3 = false,
                en4 = false,
                en5 = false,
            },
            new TxtEna() {  // タイプNo.! LSP-CT1に対するPV,SV情報位置表示
                en0 = true,
                en1 = true,
                en2 = true,
                en3 = true,
                en4 = true,
                en5 = true,
            },
        };

        /// <summary>
        /// One field per RcvID, giving the slot in the SV or PV text-box array where that value
        /// goes. -1 means no box. Fields left out of an initializer keep the int default 0, not -1:
        /// the first seven rows leave mm1 to mm6 at 0, and the last row leaves mm and ll to hh at
        /// 0.
        /// </summary>
        public struct DispIndex {
            /// <summary>
            /// tt to hh follow RcvID order TV to HV, and Get_SvPvTextBox_Index maps each id to the
            /// field of the same position.
            /// </summary>
            public int tt;
            public int mm;
            public int ll;
            public int ii;
            public int oo;
            public int uu;
            public int vv;
            public int ee;
            public int ff;
            public int gg;
            public int hh;

            /// <summary>
            /// mm1 to mm6 serve RcvID.MV1 to MV6 and are set explicitly only in the last row, as 0
            /// to 5.
            /// </summary>
            public int mm1;// DRC2000
            public int mm2;
            public int mm3;
            public int mm4;
            public int mm5;
            public int mm6;
        };
        /// <summary>
        /// A set value and its measured value share one slot number, because GetTextBox picks the
        /// array by Is_Pv and keeps the index. In the sixth row, 'L' (LV, ll = 2) goes to svtb[2]
        /// and 'I' (IV, ii = 2) goes to pvtb[2].
        /// </summary>
        public static DispIndex[] dispIndices = new DispIndex[] {
            new  DispIndex() {
                // tt and mm are 0 in every row, so temperature set and measured values land in
                // slot 0 for every model.
                tt = 0, // タイプNo.Q KCL2000Aに対する表示IndexPVのみ
                mm = 0, // タイプNo.Q KCL2000Aに対する表示IndexPVのみ
                ll = -1,
                ii = -1,
                oo = 1,
                uu = 1,
                vv = -1,
                ee = -1,
                ff = -1,
                gg = -1,
                hh = -1,
            },
            new  DispIndex() {
                tt = 0, // タイプNo.W KCL2000Tに対する表示IndexPVのみ
                mm = 0, // タイプNo.W KCL2000Tに対する表示IndexPVのみ
                ll = 1,
                ii = -1,
                oo = -1,
                uu = -1,
                vv = -1,
                ee = -1,
                ff = -1,
                gg = -1,
                hh = -1,
            },
            new  DispIndex() {
                tt = 0, // タイプNo.A KCL2000AWに対する表示IndexPVのみ
                mm = 0, // タイプNo.A KCL2000AWに対する表示IndexPVのみ
                ll = 2,
                ii = -1,
                oo = 1,
                uu = 1,
                vv = -1,
                ee = -1,
                ff = -1,
                gg = -1,
                hh = -1,
            },
            new  DispIndex() {
                tt = 0, // タイプNo.E KCL2000AEに対する表示IndexPVのみ
                mm = 0, // タイプNo.E KCL2000AEに対する表示IndexPVのみ
                ll = 1,
                ii = 1,
                oo = -1,
                uu = -1,
                vv = -1,
                ee = -1, 
                ff = -1,
                gg = -1,
                hh = -1,
            },
            new  DispIndex() {
                tt = 0, // タイプNo.P KCL2000APに対する表示IndexPVのみ
                mm = 0, // タイプNo.P KCL2000APに対する表示IndexPVのみ
                ll = 2,
                ii = 2,
                oo = 1,
                uu = 1,
                vv = -1,
                ee = -1,
                ff = -1,
                gg = -1,
                hh = -1,
            },
            new  DispIndex() {
                tt = 0, // タイプNo.S KCL2000ASに対する表示IndexPVのみ
                mm = 0, // タイプNo.S KCL2000ASに対する表示IndexPVのみ
                ll = 2,
                ii = 2,
                oo = 1,
                uu = 1,
                vv = 4,
                ee = 3,
                ff = 3,
                gg = 5,
                hh = 5,
            },
            new DispIndex() {
                tt = 0, // タイプNo.V FLI2000Aに対する表示IndexPVのみ
                mm = 0, // タイプNo.V FLI2000Aに対する表示IndexPVのみ
                ll = -1,
                ii = -1,
                oo = -1,
                uu = -1,
                vv = -1,
                ee = -1,
                ff = -1,
                gg = -1,
                hh = -1,
            },
            new DispIndex() {
                tt = 0, // タイプNo.V FLI2000Aに対する表示IndexPVのみ
                mm1 = 0, // タイプNo.V FLI2000Aに対する表示IndexPVのみ
                mm2 = 1, // タイプNo.V FLI2000Aに対する表示IndexPVのみ
                mm3 = 2, // タイプNo.V FLI2000Aに対する表示IndexPVのみ
                mm4= 3, // タイプNo.V FLI2000Aに対する表示IndexPVのみ
                mm5 = 4, // タイプNo.V FLI2000Aに対する表示IndexPVのみ
                mm6 = 5, // タイプNo.V FLI2000Aに対する表示IndexPVのみ
            },
            
        };

        /**
         * パラメータ表示編集
         */
        public static int Get_ParmCnt(CommForm.ModelType index)
        {
            // No range check; an index equal to ModelNum, which Get_index returns for an unknown
            // name, throws IndexOutOfRangeException.
            return typDef[(int)index].pcnt;
        }
        public static int Get_RcvPrmCnt(CommForm.ModelType index)
        {
            // Same indexing and the same out-of-range behaviour as Get_ParmCnt.
            return typDef[(int)index].rcnt;
        }
        // ラベル表示有り (==true)/無し (==false)
        public static bool Get_MyLab0En(CommForm.ModelType index, int i, int j)
        {
            // i selects the side (0 for the "1" flags, anything else for the "2" flags) and j
            // selects SV (0) or PV (anything else). For the second typDef row, i = 1 and j = 1
            // give pvLab2 = false.
            bool e;
            if (i == 0) {
                if (j == 0) {
                    e = typDef[(int)index].svLab1;
                } else {
                    e = typDef[(int)index].pvLab1;
                }
            } else {
                if (j == 0) {
                    e = typDef[(int)index].svLab2;
                } else {
                    e = typDef[(int)index].pvLab2;
                }
            }
            return (e);
        }
        public static int Get_PrmIndex(CommForm.ModelType index, int i)
        {
            // Maps slot i to the prmDef row stored in prmM for this model. For the last prmM row,
            // i = 3 gives (int)PrmID.Tmp3 = 9.
            int j;
            if (i == 0) {
                j = prmM[(int)index].idx0;
            } else if (i == 1) {
                j = prmM[(int)index].idx1;
            } else if (i == 2) {
                j = prmM[(int)index].idx2;
            } else if (i == 3) {
                j = prmM[(int)index].idx3;
            } else if (i == 4) {
                j = prmM[(int)index].idx4;
            } else if (i == 5) {
                j = prmM[(int)index].idx5;
            } else {
                // Slots outside 0 to 5 report -1, the same value as an empty slot, so callers
                // handle both through their j < 0 checks.
                j = -1;
            }
            return (j);
        }
        public static string Get_MyLab1String(CommForm.ModelType index, int i)
        {
            // An empty or out-of-range slot shows "???" instead of indexing prmDef with -1. For
            // the sixth prmM row, i = 5 gives row 5 and the name 積UV.
            int j = Get_PrmIndex(index, i);
            if (j < 0) return ("???");
            return (prmDef[j].ss1);
        }
        public static string Get_MyLab2String(CommForm.ModelType index, int i)
        {
            // Same slot handling as Get_MyLab1String, but returns the unit symbol, e.g. "mW/cm2 h"
            // for row 5.
            int j = Get_PrmIndex(index, i);
            if (j < 0) return ("???");
            return (prmDef[j].ss2);
        }

        public static RcvID Get_RcvID(char c)
        {
            // Linear scan that stops at the first row with this identifier, so 'T' gives TV and
            // 'M' gives MV, never TV0 or MV1 to MV6.
            for(int i=0; i< (int)RcvID.RcvIDNum; i++) {
                if(c.Equals(prmRcv[i].c)) {
                    return ((RcvID)i);
                }
            }
            // No row matched. Callers must check for RcvIDNum before using it as a prmRcv index.
            return (RcvID.RcvIDNum);
        }

        public static bool Get_SvTxtEna(CommForm.ModelType index, int i) {
            // Slot i of the model's svEna row. Any i outside 0 to 5 is reported as disabled.
            bool e;
            if (i == 0) {
                e = svEna[(int)index].en0;
            } else if(i == 1){
                e = svEna[(int)index].en1;
            } else if (i == 2) {
                e = svEna[(int)index].en2;
            } else if (i == 3) {
                e = svEna[(int)index].en3;
            } else if (i == 4) {
                e = svEna[(int)index].en4;
            } else if (i == 5) {
                e = svEna[(int)index].en5;
            } else {
                e = false;
            }
            return (e);
        }
        public static bool Get_PvTxtEna(CommForm.ModelType index, int i)
        {
            // Same as Get_SvTxtEna but reads pvEna.
            bool e;
            if (i == 0) {
                e = pvEna[(int)index].en0;
            } else if (i == 1) {
                e = pvEna[(int)index].en1;
            } else if (i == 2) {
                e = pvEna[(int)index].en2;
            } else if (i == 3) {
                e = pvEna[(int)index].en3;
            } else if (i == 4) {
                e = pvEna[(int)index].en4;
            } else if (i == 5) {
                e = pvEna[(int)index].en5;
            } else {
                e = false;
            }
            return (e);
        }

        /*
         * SV PVのTextBoxのindex
         */
        public static int Get_SvPvTextBox_Index(CommForm.ModelType mdl, RcvID rid)
        {
            // Starts at -1 so ids with no branch (TV0 and RcvIDNum) report "no box". For the sixth
            // dispIndices row, VV gives 4 and GV gives 5. For the last row, MV3 gives 2.
            int index = -1;
            if(rid == RcvID.TV) {
                index = dispIndices[(int)mdl].tt;
            } else if(rid == RcvID.MV) {
                index = dispIndices[(int)mdl].mm;
            } else if(rid == RcvID.LV) {
                index = dispIndices[(int)mdl].ll;
            } else if(rid == RcvID.IV) {
                index = dispIndices[(int)mdl].ii;
            } else if(rid == RcvID.OV) {
                index = dispIndices[(int)mdl].oo;
            } else if(rid == RcvID.UV) {
                index = dispIndices[(int)mdl].uu;
            } else if(rid == RcvID.VV) {
                index = dispIndices[(int)mdl].vv;
            } else if(rid == RcvID.EV) {
                index = dispIndices[(int)mdl].ee;
            } else if(rid == RcvID.FV) {
                index = dispIndices[(int)mdl].ff;
            } else if(rid == RcvID.GV) {
                index = dispIndices[(int)mdl].gg;
            } else if(rid == RcvID.HV) {
                index = dispIndices[(int)mdl].hh;
            } else if(rid == RcvID.MV1) {
                index = dispIndices[(int)mdl].mm1;
            } else if(rid == RcvID.MV2) {
                index = dispIndices[(int)mdl].mm2;
            } else if(rid == RcvID.MV3) {
                index = dispIndices[(int)mdl].mm3;
            } else if(rid == RcvID.MV4) {
                index = dispIndices[(int)mdl].mm4;
            } else if(rid == RcvID.MV5) {
                index = dispIndices[(int)mdl].mm5;
            } else if(rid == RcvID.MV6) {
                index = dispIndices[(int)mdl].mm6;
            }
            return (index);
        }

        public static List<RcvID> Get_RcvIDs(char c)
        {
            // Collects every prmRcv row with this identifier, in RcvID order. 'M' gives MV, MV1 to
            // MV6; an unknown character gives an empty list, not null.
            List<RcvID> lr = new List<RcvID>();

            for(int i=0; i< (int)RcvID.RcvIDNum; i++) {
                if (c.Equals(prmRcv[i].c)) {
                    lr.Add((RcvID)i);
                }
            }
            return (lr);
        }

        public static bool Is_Pv(char c)
        {
            // Uses the first row for the identifier. 'T' and 'M' are therefore judged by TV and
            // MV; an unknown character returns false.
            RcvID rcvID = Get_RcvID(c);
            if(rcvID >= RcvID.RcvIDNum) {
                return (false);
            }
            return prmRcv[(int)rcvID].isPV;
        }
        public static bool Is_Pv(RcvID id)
        {
            // RcvIDNum and anything above it return false instead of indexing past the table.
            if (id >= RcvID.RcvIDNum) {
                return (false);
            }
            return prmRcv[(int)id].isPV;
        }
        public static string Get_Format(char c)
        {
            // An unknown identifier makes Get_RcvID return RcvIDNum (18), which lies past the last
            // row, so this lookup throws IndexOutOfRangeException.
            return prmRcv[(int)Get_RcvID(c)].frm;
        }
        public static string Get_Format(RcvID id)
        {
            // No range check on id; callers pass values below RcvIDNum.
            return prmRcv[(int)id].frm;
        }
        public static string Val_to_String(int val, char c)
        {
            String dFmt = Get_Format(c);
            // Hundredths are scaled for "F2": val 2534 with 'T' gives 25.34f and the text "25.34".
            // With "F0", 'L' and val 1200 give "1200".
            float v = (dFmt.Equals("F2")) ? (float)val / 100 : (float)val;
            // float.ToString(format) uses the current culture, so the decimal separator follows
            // the machine's regional settings.
            return (v.ToString(dFmt));
        }

        public static TextBox GetTextBox(char c, TextBox[] svtb, TextBox[] pvtb, int index)
        {
            TextBox tb;
            // Measured identifiers go to the PV array, everything else (including unknown
            // characters) to the SV array, using the same index in both.
            if(Is_Pv(c)) {
                tb = pvtb[index];
            } else {
                tb = svtb[index];
            }
            return (tb);
        }

        // DRC2000用
        public static TextBox DRCGetTextBox(char c, TextBox svtb, TextBox[] pvtb, int index)
        {
            // There is a single SV box here, so index is used only for the PV array.
            TextBox tb;
            if (Is_Pv(c)) {
                tb = pvtb[index];
            } else {
                tb = svtb;
            }
            return (tb);
        }

        public static Color Get_SvColor(CommForm.ModelType index, int i, Color defC)
        {
            // Colour from the prmDef row of slot i. An empty or out-of-range slot falls back to
            // defC.
            int j = Get_PrmIndex(index, i);
            if (j < 0) return (defC);
            return (prmDef[j].svC);
        }
        public static Color Get_PvColor(CommForm.ModelType index, int i, Color defC, bool drcflag)
        {
            // Same lookup for the PV colour. For the last prmM row, i = 3 gives row 9 and Cyan.
            int j = Get_PrmIndex(index, i);
            if (j < 0) return (defC);
            return (prmDef[j].pvC);
        }

        public static Color Get_LineColor(RcvID index)
        {
            // Returns the lc captured in prmRcv when the class was initialised.
            return (prmRcv[(int)index].lc);
        }

        public static RcvID Get_PrmID(CommForm.ModelType type, int n)
        {
            // Maps position n in a model's received sequence to a RcvID. Any n beyond the model's
            // list gives RcvIDNum, which callers can treat as the end.
            RcvID rid;

            switch(type) {
                // Four values in this order: temperature set and measured, then humidity set and
                // measured.
                case CommForm.ModelType.KCL2000AW:
                    if (n == 0) {
                        rid = RcvID.TV;
                    } else if (n == 1) {
                        rid = RcvID.MV;
                    } else if (n == 2) {
                        rid = RcvID.OV;
                    } else if (n == 3) {
                        rid = RcvID.UV;
                    } else {
                        rid = RcvID.RcvIDNum;
                    }
                    break;
                // Three values: temperature set, temperature measured, illuminance set.
                case CommForm.ModelType.FLI2000A:
                    if (n == 0) {
                        rid = RcvID.TV;
                    } else if (n == 1) {
                        rid = RcvID.MV;
                    } else if (n == 2) {
                        rid = RcvID.LV;
                    } else {
                        rid = RcvID.RcvIDNum;
                    }
                    break;
                // Five values: temperature pair, humidity pair, then illuminance set.
                case CommForm.ModelType.FLI2000H:
                    if (n == 0) {
                        rid = RcvID.TV;
                    } else if (n == 1) {
                        rid = RcvID.MV;
                    } else if (n == 2) {
                        rid = RcvID.OV;
                    } else if (n == 3) {
                        rid = RcvID.UV;
                    } else if (n == 4) {
                        rid = RcvID.LV;
                    } else {
                        rid = RcvID.RcvIDNum;
                    }
                    break;
                // Four values: temperature pair, then illuminance set and measured.
                case CommForm.ModelType.FLI2000T:
                    if (n == 0) {
                        rid = RcvID.TV;
                    } else if (n == 1) {
                        rid = RcvID.MV;
                    } else if (n == 2) {
                        rid = RcvID.LV;
                    } else if (n == 3) {
                        rid = RcvID.IV;
                    } else {
                        rid = RcvID.RcvIDNum;
                    }
                    break;
                // Six values: temperature, humidity and illuminance, each as a set and measured
                // pair.
                case CommForm.ModelType.FLI2000HT:
                    if (n == 0) {
                        rid = RcvID.TV;
                    } else if (n == 1) {
                        rid = RcvID.MV;
                    } else if (n == 2) {
                        rid = RcvID.OV;
                    } else if (n == 3) {
                        rid = RcvID.UV;
                    } else if (n == 4) {
                        rid = RcvID.LV;
                    } else if (n == 5) {
                        rid = RcvID.IV;
                    } else {
                        rid = RcvID.RcvIDNum;
                    }
                    break;
                // Eleven values. VV comes after the integrated-illuminance pair (EV, FV) and
                // before GV and HV, so this order differs from RcvID order.
                case CommForm.ModelType.LST2000:
                    if (n == 0) {
                        rid = RcvID.TV;
                    } else if (n == 1) {
                        rid = RcvID.MV;
                    } else if (n == 2) {
                        rid = RcvID.OV;
                    } else if (n == 3) {
                        rid = RcvID.UV;
                    } else if (n == 4) {
                        rid = RcvID.LV;
                    } else if (n == 5) {
                        rid = RcvID.IV;
                    } else if (n == 6) {
                        rid = RcvID.EV;
                    } else if (n == 7) {
                        rid = RcvID.FV;
                    } else if (n == 8) {
                        rid = RcvID.VV;
                    } else if (n == 9) {
                        rid = RcvID.GV;
                    } else if (n == 10) {
                        rid = RcvID.HV;
                    } else {
                        rid = RcvID.RcvIDNum;
                    }
                    break;
                // Seven values: the temperature set value, then MV1 to MV6 in place of MV.
                case CommForm.ModelType.DRC2000:
                    if (n == 0) {
                        rid = RcvID.TV;
                    } else if (n == 1) {
                        rid = RcvID.MV1;
                    } else if (n == 2) {
                        rid = RcvID.MV2;
                    } else if (n == 3) {
                        rid = RcvID.MV3;
                    } else if (n == 4) {
                        rid = RcvID.MV4;
                    } else if (n == 5) {
                        rid = RcvID.MV5;
                    } else if (n == 6) {
                        rid = RcvID.MV6;
                    } else {
                        rid = RcvID.RcvIDNum;
                    }
                    break;
                // Any other model sends just the temperature set and measured values.
                default:
                    if (n == 0) {
                        rid = RcvID.TV;
                    } else if (n == 1) {
                        rid = RcvID.MV;
                    } else {
                        rid = RcvID.RcvIDNum;
                    }
                    break;
            }
            return (rid);
        }
    }
    /*
     * バックグラウンド色を指定しtたカスタムTextBox
     */
    class InfoTextBox : TextBox
    {
        public InfoTextBox()
        {
            // Double buffering reduces flicker when the box is redrawn.
            this.DoubleBuffered = true;
            // With ControlStyles.Opaque set, Windows Forms does not paint the control's
            // background.
            this.SetStyle(ControlStyles.Opaque, true);
            // A disabled TextBox takes no focus or typing, so the box only displays values.
            this.Enabled = false;
            this.ForeColor = Color.Black;
        }
        // ペイント(クリア)の時背景色を定数に固定する
        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
            // base.OnPaintBackground is not called, so no background fill happens here. The
            // override only resets the text colour to black.
            this.ForeColor = Color.Black;
        }
    }
}
