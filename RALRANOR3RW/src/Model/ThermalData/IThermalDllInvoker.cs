/*
 * Takes a starter, a sequence of double pairs and two input structures; results come back through
 * the two ref arguments.
 */
using System;
using System.Collections.Generic;

namespace RALRANOR_3RW.Model.ThermalData
{
    public interface IThermalDllInvoker
    {
        void CallThermalDll(SoftStarter starter, IEnumerable<Tuple<double, double>> arTi, lastsp_phas_iv lpiv, rb_allg_2 rbal, ref ausgabe aus, ref visualization_data visualization);
    }
}
