/*
 * Holds numeric codes for operating modes and the transitions between them, which Load fills in
 * through initL21.
 */
namespace WinTr
{
    class MainClass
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

        /// <summary>
        /// Run this before reading any code, because until then every field is zero and so compares
        /// equal to L21_MODO_INICIO.
        /// </summary>
        public void Load()
        {

            initL21();

        }

        /// <summary>
        /// Gives each field a distinct value, so calling it again only restores the same numbers.
        /// </summary>
        public void initL21()
        {
            L21_MODO_INICIO = 0;
            L21_MODO_TRANS_INICIO_RESET = 2;
            L21_MODO_TRANS_RESET_INICIO = 3;
            L21_MODO_RESET = 4;
            L21_MODO_AUTO = 5;
            L21_MODO_TRANS_AUTO_RESET = 6;
            L21_MODO_TRANS_RESET_AUTO = 7;
            L21_MODO_MANUAL = 8;
            L21_MODO_TRANS_MANUAL_RESET = 9;
            L21_MODO_TRANS_RESET_MANUAL = 10;
        }

    }
}
