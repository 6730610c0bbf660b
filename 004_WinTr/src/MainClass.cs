/*
 * Holds mode codes, silo limits, timing values and button-enabled flags as public fields, which
 * initL21 sets when Load is called. Until then, every number reads 0 and every flag reads false.
 */
namespace WinTr
{
	class MainClass
	{
		public bool l21BtnPuestaEnMarchaEnabled;
		public bool l21BtnResetEnabled;
		public bool l21BtnManualEnabled;
		public bool l21BtnAutomaticoEnabled;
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
		public uint L21_MIN_TIEMPO_VACIADO;
		public uint L21_TIEMPO_VACIADO;
		public uint L21_MIN_TIEMPO_BYPASS;
		public uint L21_TIEMPO_BYPASS;

		/// <summary>
		/// Load only delegates to initL21, so it must run before any field is read.
		/// </summary>
		public void Load() {
			initL21();
		}

		public void initL21() {
			// Mode codes are 0 and 2 through 10, with 1 unassigned; each transition has its own
			// code, kept distinct from the stable modes.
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

			// Silos 21, 22 and 34 all share the range 0 to 100000.
			L21_SILO_21_MIN = 0;
			L21_SILO_21_MAX = 100000;
			L21_SILO_22_MIN = 0;
			L21_SILO_22_MAX = 100000;
			L21_SILO_34_MIN = 0;
			L21_SILO_34_MAX = 100000;
			// Both running times start at 0, below their minimums of 5 and 10.
			L21_TIEMPO_VACIADO = 0;
			L21_MIN_TIEMPO_VACIADO = 5;
			L21_TIEMPO_BYPASS = 0;
			L21_MIN_TIEMPO_BYPASS = 10;
			l21BtnPuestaEnMarchaEnabled = true;
			l21BtnResetEnabled = true;
			l21BtnManualEnabled = true;
			l21BtnAutomaticoEnabled = true;
		}
	}
}
