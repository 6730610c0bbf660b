/*
 * Gives numeric codes to the operating modes of L21 and to the transitions between them, and sets
 * a range for three silos; every field reads 0 until Load calls initL21.
 */
namespace WinTr
{
    internal class MainClass
    {
        public ushort L21_MODO_AUTO;
        public ushort L21_MODO_MANUAL;
        public ushort L21_MODO_RESET;
        public ushort L21_MODO_INICIO;

        public ushort L21_MODO_TRANS_INICIO_RESET;
        public ushort L21_MODO_TRANS_RESET_INICIO;
        public ushort L21_MODO_TRANS_AUTO_RESET;
        public ushort L21_MODO_TRANS_RESET_AUTO;
        public ushort L21_MODO_TRANS_MANUAL_RESET;
        public ushort L21_MODO_TRANS_RESET_MANUAL;

        public uint L21_SILO_21_MIN;
        public uint L21_SILO_21_MAX;
        public uint L21_SILO_22_MIN;
        public uint L21_SILO_22_MAX;
        public uint L21_SILO_34_MIN;
        public uint L21_SILO_34_MAX;

        /// <summary>
        /// Call this before reading any field, because until then every code equals L21_MODO_INICIO
        /// (0).
        /// </summary>
        public void Load()
        {
            initL21();
        }

        public void initL21()
        {
            L21_MODO_INICIO = 0;
            // Each transition code sits next to the modes it links; for example AUTO is 5, AUTO to
            // RESET is 6 and RESET to AUTO is 7.
            L21_MODO_TRANS_INICIO_RESET = 2;
            L21_MODO_TRANS_RESET_INICIO = 3;
            L21_MODO_RESET = 4;
            L21_MODO_AUTO = 5;
            L21_MODO_TRANS_AUTO_RESET = 6;
            L21_MODO_TRANS_RESET_AUTO = 7;
            L21_MODO_MANUAL = 8;
            L21_MODO_TRANS_MANUAL_RESET = 9;
            L21_MODO_TRANS_RESET_MANUAL = 10;

            // All three silos get the same range, 0 to 100000.
            L21_SILO_21_MIN = 0;
            L21_SILO_21_MAX = 100000;
            L21_SILO_22_MIN = 0;
            L21_SILO_22_MAX = 100000;
            L21_SILO_34_MIN = 0;
            L21_SILO_34_MAX = 100000;
        }
    }
}
