/*
 * Seven flags, en0 to en6, that switch the plot-setting check boxes on or off.
 */
namespace ESMon2026
{
    /**
     * プロット設定チェックボックスの有効無効
     */
    struct ChkEna
    {
        public bool en0;
        public bool en1;
        public bool en2;
        public bool en3;
        public bool en4;
        public bool en5;
        public bool en6;
    }
}
