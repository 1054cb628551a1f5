/*
 * Four flags, one per limit input field, say whether each accepts input.
 */
namespace ESMon2026
{
    /**
     * 上限値・下限値入力欄（照度・UV・湿度・温度）の有効無効
     */
    struct LimitEna
    {
        public bool en0;
        public bool en1;
        public bool en2;
        public bool en3;
    }
}
