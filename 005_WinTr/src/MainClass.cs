namespace WinTr
{
  class MainClass
  {
    // Global enable variables
    public bool l21BtnPuestaEnMarchaEnabled;
    public bool l21BtnResetEnabled;
    public bool l21BtnManualEnabled;
    public bool l21BtnAutomaticoEnabled;

    // Estados para LineSilos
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

    // Variables para los silos y tiempos
    public uint L21_SILO_21_MIN;
    public uint L21_SILO_21_MAX;
    public uint L21_SILO_22_MIN;
    public uint L21_SILO_22_MAX;
    public uint L21_SILO_34_MIN;
    public uint L21_SILO_34_MAX;
    public uint L21_MIN_TIEMPO_VACIADO;
    public uint L21_TIEMPO_VACIADO;
    public uint L21_MIN_TIEMPO_BYPASS;
    public uint L21_TIEMPO_BYPASS;

    public void Load()
    {
      initL21();
    }

    public void initL21() 
    {
      L21_MODO_INICIO = 0;
      // Code 1 is never assigned, and each pair of transition codes directly follows the steady
      // mode it leaves, for example 6 and 7 after AUTO at 5.
      L21_MODO_TRANS_INICIO_RESET = 2;
      L21_MODO_TRANS_RESET_INICIO = 3;
      L21_MODO_RESET = 4;
      L21_MODO_AUTO= 5;
      L21_MODO_TRANS_AUTO_RESET= 6;
      L21_MODO_TRANS_RESET_AUTO= 7;
      L21_MODO_MANUAL= 8;
      L21_MODO_TRANS_MANUAL_RESET= 9;
      L21_MODO_TRANS_RESET_MANUAL= 10;

      L21_SILO_21_MIN = 0;
      // All three silos get the same 0 to 100000 range.
      L21_SILO_21_MAX = 100000;
      L21_SILO_22_MIN = 0;
      L21_SILO_22_MAX = 100000;
      L21_SILO_34_MIN = 0;
      L21_SILO_34_MAX = 100000;

      // Each current time starts at zero, below its minimum of 5 or 10.
      L21_TIEMPO_VACIADO = 0;
      L21_MIN_TIEMPO_VACIADO = 5;
      L21_TIEMPO_BYPASS = 0;
      L21_MIN_TIEMPO_BYPASS = 10;
    }
  }
}
