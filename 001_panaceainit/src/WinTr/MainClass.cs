/*
 * Two public flags default to false and become true only when Load calls initL21, which sets both.
 */
namespace WinTr
{
    class MainClass
    {
        public bool l21BtnPuestaEnMarchaEnabled;
        public bool l21BtnResetEnabled;

        public void Load()
        {
            initL21();
        }

        public void initL21()
        {
            l21BtnPuestaEnMarchaEnabled = true;
            l21BtnResetEnabled = true;
        }
    }
}
