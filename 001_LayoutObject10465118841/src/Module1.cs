namespace LayoutObject
{
    // CommonDataの座標変換で使う数学関数
    internal static class Module1
    {
        // 絶対値
        public static float fabs(float x)
        {
            return System.Math.Abs(x);
        }
    }
}
