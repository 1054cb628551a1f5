/*
 * Holds one menu item's caption together with its shortcut key.
 */
using System.Windows.Forms;

namespace ESMon2026
{
    /**
     * メニュー項目の表示文字列とショートカットキー
     */
    struct MenuPrm
    {
        public string ss;       // 表示文字列
        public Keys myKey;      // ショートカットキー
    }
}
