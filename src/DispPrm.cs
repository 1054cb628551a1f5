/*
 * Name, unit symbol, and the set-value and measured-value colours of one displayed parameter.
 */
using System.Drawing;

namespace ESMon2026
{
    /**
     * 表示パラメータの名称・単位・表示色
     */
    struct DispPrm
    {
        public string ss1;      // パラメータ名称
        public string ss2;      // パラメータ単位記号
        public Color svC;       // 設定値表示色
        public Color pvC;       // 計測値表示色
    }
}
