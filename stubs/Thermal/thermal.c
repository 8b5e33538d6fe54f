/*
 * Stand-in for the native thermal library of the soft starters (Ralranor.Thermal.dll on Windows,
 * libThermal.so on Android, linked in on iOS), which is not part of this code. It exports the
 * therm_berech_* entry points that src/Helpers/NativeMethods*.cs declare, with the structs laid
 * out exactly as the C# types in src/Model/ThermalData, and is built into libThermal.so by
 * Thermal.targets.
 *
 * It works out the result from what it is given with a first-order I²t model instead of the
 * device model of the real library:
 * - For each overload class k the starter has a thermal image θ (1 = its limit) that follows
 *   dθ/dt = ((I / Ie_k)² - θ) / τ_k. Ie_k is the starter's rated current for class k at the
 *   ambient (I_CLkk_40C/50C/60C, for 3RW30 I_IEC_40/50/60, interpolated, the ambient held to
 *   40..60 °C). τ_k follows from the trip class: from cold, 7.2 · Ie_k reaches the limit after
 *   k seconds.
 * - The ar_ti cycle repeats, so θ is taken in its periodic steady state, which is exact for
 *   currents constant over each row; the cycle passes a class when the peak stays at or below 1.
 * - The classes are tried from the lowest (5 for the 3RW5x, 10 for 3RW40/44; 3RW30 has only its
 *   IEC rating and no class) and the lowest that passes is the result.
 * Not modelled: the altitude, the motor protection output (aus_2) and the visualization curves.
 *
 * Results: aus_1 = 0 the starter withstands the cycle, 1 no class does, 2 the cycle does not fit
 * (a negative duration: start and stop longer than the on-time); aus_3 = the class number (the
 * highest tried when none passes, 0 for 3RW30); aus_4 = the peak in percent of the limit.
 */
#include <math.h>
#include <string.h>

typedef struct
{
    int ks;
    int kb;
    int kas;
    int kp;
    double i_max;
} lastsp_phas_iv;

typedef struct
{
    double TN;
    double Ta;
    double h_NN;
    double Im_nenn;
    double Ieinstell;
    double f_Res01;
    int f_ext_ueb;
    double t_bis_ueb;
    int f_UL_IEC;
    int f_Wurzel_3;
    int f_brems;
    int f_Motorschutz_aktiv;
    int f_int_Bypass_aktiv;
    int f_I_begrenz_aktiv;
} rb_allg_2;

typedef struct
{
    double aus_1;
    double aus_2;
    double aus_3;
    double aus_4;
    double aus_5;
    double aus_6;
    double aus_7;
    double aus_8;
    double aus_9;
    double aus_10;
} ausgabe;

/* visualization_data.ItemCount */
#define ITEM_COUNT 1000

typedef struct
{
    int generate_visualization; /* a C# bool, marshalled as a 4-byte BOOL */
    int bipolar_junktion_valid_items_count;
    double bipolar_junktion_time[ITEM_COUNT];
    double bipolar_junktion_temp[ITEM_COUNT];
    double bipolar_junktion_temp_max;
    double thyristor_power_loss_temp_addition[ITEM_COUNT];
    double thyristor_power_loss_temp_addition_parts[ITEM_COUNT];
    double relais_power_loss_temp_addition[ITEM_COUNT];
    double controll_voltage_power_loss_addition[ITEM_COUNT];
    double duration_starting_phase;
    double duration_duty_phase;
    double duration_stopping_phase;
    double duration_pause_phase;
    double motor_power_loss[ITEM_COUNT];
    double trigger_threshold_sym;
    double trigger_threshold_asym;
    double thyristor_current[ITEM_COUNT];
    double relais_current[ITEM_COUNT];
    double device_current[ITEM_COUNT];
    int thermal_calculation_return_code;
} visualization_data;

/* ThermalDataBase.CellArrayLength */
#define CELL_ARRAY_LENGTH 8

typedef struct
{
    double Cell2, Cell3;
    double I_IEC_40, I_IEC_50, I_IEC_60;
    double I_UL_40, I_UL_50, I_UL_60;
    double Cell35, Cell36, Cell37, Cell38, Cell39, Cell40, Cell59, Cell60;
    double h_NNmax;
    int Cell62, Cell63;
    double Cell64, Cell65, Cell66, Cell67, Cell68, Cell69, Cell70, Cell71;
    double Cell72, Cell73, Cell74, Cell75, Cell76, Cell77, Cell78, Cell79;
    double Cell97[CELL_ARRAY_LENGTH];
    double Cell96[CELL_ARRAY_LENGTH];
    double Cell98, Cell99, Cell100, Cell101, Cell102, Cell103;
    double Cell113[CELL_ARRAY_LENGTH];
    double Cell112[CELL_ARRAY_LENGTH];
    double Cell114, Cell115, Cell116, Cell117, Cell118, Cell119, Cell120, Cell121;
    double bareMinimumSupportedCurrent;
} ThermalData3RW30;

typedef struct
{
    double Cell2, Cell3, Cell4;
    double I_CL05_40C, I_CL05_50C, I_CL05_60C;
    double I_CL10_40C, I_CL10_50C, I_CL10_60C;
    double I_CL15_40C, I_CL15_50C, I_CL15_60C;
    double I_CL20_40C, I_CL20_50C, I_CL20_60C;
    double I_CL25_40C, I_CL25_50C, I_CL25_60C;
    double I_CL30_40C, I_CL30_50C, I_CL30_60C;
    double I_CL35_40C, I_CL35_50C, I_CL35_60C;
    double I_CL40_40C, I_CL40_50C, I_CL40_60C;
    double Cell35, Cell36, Cell37, Cell38, Cell39, Cell40, Cell41, Cell42, Cell43, Cell44;
    double Cell45, Cell46, Cell47, Cell48, Cell49, Cell50, Cell51, Cell52, Cell53, Cell54;
    int Cell55;
    double Cell56, Cell57, Cell58, Cell59, Cell60;
    double h_NNmax;
    int Cell62, Cell63;
    double Cell64, Cell65, Cell66, Cell67, Cell68, Cell69, Cell70, Cell71;
    double Cell72, Cell73, Cell74, Cell75, Cell76, Cell77, Cell78, Cell79;
    double Cell97[CELL_ARRAY_LENGTH];
    double Cell96[CELL_ARRAY_LENGTH];
    double Cell98, Cell99, Cell100, Cell101, Cell102, Cell103;
    double Cell113[CELL_ARRAY_LENGTH];
    double Cell112[CELL_ARRAY_LENGTH];
    double Cell114, Cell115, Cell116, Cell117, Cell118, Cell119, Cell120, Cell121;
    double bareMinimumSupportedCurrent;
} ThermalData3RW4X;

typedef struct
{
    ThermalData3RW4X data;
    double serviceFactor;
} ThermalData3RW5X;

/* The sizes Marshal.SizeOf gives for the C# types. */
_Static_assert(sizeof(lastsp_phas_iv) == 24, "lastsp_phas_iv");
_Static_assert(sizeof(rb_allg_2) == 88, "rb_allg_2");
_Static_assert(sizeof(ausgabe) == 80, "ausgabe");
_Static_assert(sizeof(visualization_data) == 80072, "visualization_data");
_Static_assert(sizeof(ThermalData3RW30) == 648, "ThermalData3RW30");
_Static_assert(sizeof(ThermalData3RW4X) == 944, "ThermalData3RW4X");
_Static_assert(sizeof(ThermalData3RW5X) == 952, "ThermalData3RW5X");

#define CLASS_COUNT 8

/* Rated current at the ambient from the values at 40, 50 and 60 °C. */
static double rated_current(const double at[3], double ambient)
{
    double t = ambient < 40 ? 40 : ambient > 60 ? 60 : ambient;
    int i = t < 50 ? 0 : 1;
    return at[i] + (at[i + 1] - at[i]) * (t - 40 - 10 * i) / 10;
}

/* θ at the end of a row of the given duration and current. */
static double step(double theta, const double *row, double ie, double tau)
{
    double q = (row[1] / ie) * (row[1] / ie);
    return q + (theta - q) * exp(-row[0] / tau);
}

/* Peak θ over the cycle in its periodic steady state. Within a row θ moves monotonically
   towards (I/Ie)², so the peak is at a row boundary. */
static double periodic_peak(double **ar_ti, int rows, double ie, double tau)
{
    double period = 0, theta = 0, peak;
    for (int r = 0; r < rows; r++)
    {
        period += ar_ti[r][0];
        theta = step(theta, ar_ti[r], ie, tau);
    }
    /* Started from θ0 the cycle ends at θ0·e^(-T/τ) + θ(from 0); periodic means it ends at θ0. */
    theta /= 1 - exp(-period / tau);
    peak = theta;
    for (int r = 0; r < rows; r++)
    {
        theta = step(theta, ar_ti[r], ie, tau);
        if (theta > peak)
        {
            peak = theta;
        }
    }
    return peak;
}

/*
 * classes[c] is the class number (0: the family has no class) and ratings[c] its rated currents
 * at 40, 50 and 60 °C; a class without a rating is not offered by the starter.
 */
static void evaluate(double **ar_ti, lastsp_phas_iv lpiv, rb_allg_2 rbal, const int *classes,
    const double (*ratings)[3], int count, ausgabe *aus, visualization_data *visualization)
{
    int rows = lpiv.ks + lpiv.kb + lpiv.kas + lpiv.kp;
    /* From cold 7.2·Ie gives θ = 7.2²·(1 - e^(-k/τ)), which reaches 1 at t = k. */
    double tau_per_class = -1 / log(1 - 1 / (7.2 * 7.2));

    memset(aus, 0, sizeof *aus);
    aus->aus_1 = 1;
    aus->aus_3 = classes[count - 1];
    for (int r = 0; r < rows; r++)
    {
        if (!(ar_ti[r][0] >= 0))
        {
            aus->aus_1 = 2;
        }
    }
    for (int c = 0; c < count && aus->aus_1 == 1; c++)
    {
        double ie = rated_current(ratings[c], rbal.Ta);
        if (!(ie > 0))
        {
            continue;
        }
        /* 3RW30 has no class; its IEC rating is taken as class 10. */
        double tau = tau_per_class * (classes[c] > 0 ? classes[c] : 10);
        double peak = periodic_peak(ar_ti, rows, ie, tau);
        aus->aus_4 = peak * 100;
        if (peak <= 1)
        {
            aus->aus_1 = 0;
            aus->aus_3 = classes[c];
        }
    }
    visualization->thermal_calculation_return_code = (int)aus->aus_1;
}

static void evaluate_3RW4X5X(double **ar_ti, lastsp_phas_iv lpiv, rb_allg_2 rbal,
    const ThermalData3RW4X *da, int lowest_class, ausgabe *aus, visualization_data *visualization)
{
    const int all_classes[CLASS_COUNT] = { 5, 10, 15, 20, 25, 30, 35, 40 };
    const double all_ratings[CLASS_COUNT][3] =
    {
        { da->I_CL05_40C, da->I_CL05_50C, da->I_CL05_60C },
        { da->I_CL10_40C, da->I_CL10_50C, da->I_CL10_60C },
        { da->I_CL15_40C, da->I_CL15_50C, da->I_CL15_60C },
        { da->I_CL20_40C, da->I_CL20_50C, da->I_CL20_60C },
        { da->I_CL25_40C, da->I_CL25_50C, da->I_CL25_60C },
        { da->I_CL30_40C, da->I_CL30_50C, da->I_CL30_60C },
        { da->I_CL35_40C, da->I_CL35_50C, da->I_CL35_60C },
        { da->I_CL40_40C, da->I_CL40_50C, da->I_CL40_60C },
    };
    int first = lowest_class / 5 - 1;
    evaluate(ar_ti, lpiv, rbal, all_classes + first, all_ratings + first, CLASS_COUNT - first, aus, visualization);
}

void therm_berech_3RW30_01(double **ar_ti, lastsp_phas_iv lpiv, rb_allg_2 rbal,
    const ThermalData3RW30 *da, ausgabe *aus, visualization_data *visualization)
{
    const int classes[1] = { 0 };
    const double ratings[1][3] = { { da->I_IEC_40, da->I_IEC_50, da->I_IEC_60 } };
    evaluate(ar_ti, lpiv, rbal, classes, ratings, 1, aus, visualization);
}

void therm_berech_3RW40_01(double **ar_ti, lastsp_phas_iv lpiv, rb_allg_2 rbal,
    const ThermalData3RW4X *da, ausgabe *aus, visualization_data *visualization)
{
    evaluate_3RW4X5X(ar_ti, lpiv, rbal, da, 10, aus, visualization);
}

void therm_berech_3RW44_01(double **ar_ti, lastsp_phas_iv lpiv, rb_allg_2 rbal,
    const ThermalData3RW4X *da, ausgabe *aus, visualization_data *visualization)
{
    evaluate_3RW4X5X(ar_ti, lpiv, rbal, da, 10, aus, visualization);
}

void therm_berech_3RW50_01(double **ar_ti, lastsp_phas_iv lpiv, rb_allg_2 rbal,
    const ThermalData3RW5X *da, ausgabe *aus, visualization_data *visualization)
{
    evaluate_3RW4X5X(ar_ti, lpiv, rbal, &da->data, 5, aus, visualization);
}

void therm_berech_3RW51_01(double **ar_ti, lastsp_phas_iv lpiv, rb_allg_2 rbal,
    const ThermalData3RW5X *da, ausgabe *aus, visualization_data *visualization)
{
    evaluate_3RW4X5X(ar_ti, lpiv, rbal, &da->data, 5, aus, visualization);
}

void therm_berech_3RW52_01(double **ar_ti, lastsp_phas_iv lpiv, rb_allg_2 rbal,
    const ThermalData3RW5X *da, ausgabe *aus, visualization_data *visualization)
{
    evaluate_3RW4X5X(ar_ti, lpiv, rbal, &da->data, 5, aus, visualization);
}

void therm_berech_3RW55_01(double **ar_ti, lastsp_phas_iv lpiv, rb_allg_2 rbal,
    const ThermalData3RW5X *da, ausgabe *aus, visualization_data *visualization)
{
    evaluate_3RW4X5X(ar_ti, lpiv, rbal, &da->data, 5, aus, visualization);
}

void therm_berech_3RW55_F_01(double **ar_ti, lastsp_phas_iv lpiv, rb_allg_2 rbal,
    const ThermalData3RW5X *da, ausgabe *aus, visualization_data *visualization)
{
    evaluate_3RW4X5X(ar_ti, lpiv, rbal, &da->data, 5, aus, visualization);
}
