namespace ESMon2026
{
    /**
     * トレンドグラフの上限値・下限値の入力範囲
     */
    struct MaxMinTh
    {
        public float MaxMax;    // 上限値の最大
        public float MaxMin;    // 上限値の最小
        public float MinMax;    // 下限値の最大
        public float MinMin;    // 下限値の最小
    }
}
