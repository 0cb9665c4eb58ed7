/*
 * Defines integer identifiers for the add-in's ribbon tab, panels and buttons, and for the
 * families that group item buttons. Item buttons are numbered as a family's value plus a per-item
 * offset kept below ExpertFamilyOffset.Value. Integer division by that step therefore recovers the
 * family, while the tab, panels and single buttons stay below the first step.
 */
namespace Braberex
{
    /// <summary>
    /// Values 0 to 32 name the tab, panels and single buttons; from 1000000 on, each band one
    /// million wide holds the item buttons of the family with that value.
    /// </summary>
    public enum ExpertElement
    {
        // Ribbon Tab
        Ribbon = 0,

        // Ribbon Panels
        PanelExpert = 1,
        PanelSchedule = 2,
        PanelFamilies = 3,
        PanelGeneral = 4,

        // Toggle Button
        ButtonSchedule = 5,
        ButtonExport = 6,

        // Push Buttons
        ButtonWebsite = 7,
        ButtonAbout = 8,
        ButtonTutorial = 9,
        ButtonUpdate = 10,

        // Load Family Buttons
        ButtonJTA_K = 11,
        ButtonJTA_W = 12,
        ButtonJBA = 13,
        ButtonJDA = 14,
        ButtonJDSD = 15,
        ButtonJM_W = 16,
        ButtonJTA_RAD = 17,
        ButtonJTB = 18,
        ButtonJVB_N = 19,
        ButtonJVB_V = 20,
        ButtonJXA = 21,

        // Import Buttons
        ButtonJTA_K_Import = 22,
        /// <summary>
        /// Import buttons also sit below 1000000, so dividing any of them by the step gives 0,
        /// which is ExpertFamily.Invalid.
        /// </summary>
        ButtonJTA_W_Import = 23,
        ButtonJBA_Import = 24,
        ButtonJDA_Import = 25,
        ButtonJDSD_Import = 26,
        ButtonJM_W_Import = 27,
        ButtonJTA_RAD_Import = 28,
        ButtonJTB_Import = 29,
        ButtonJVB_N_Import = 30,
        ButtonJVB_V_Import = 31,
        ButtonJXA_Import = 32,

        // JTA_K items
        ButtonJTA_K_150 = 1000000 + 150,
        /// <summary>
        /// Example: 1000000 + 200 = 1000200; 1000200 / 1000000 = 1 in integer division, and 1 ×
        /// 1000000 gives ExpertFamily.JTA_K.
        /// </summary>
        ButtonJTA_K_200 = 1000000 + 200,
        ButtonJTA_K_250 = 1000000 + 250,
        ButtonJTA_K_300 = 1000000 + 300,
        ButtonJTA_K_350 = 1000000 + 350,
        ButtonJTA_K_400 = 1000000 + 400,
        ButtonJTA_K_550 = 1000000 + 550,
        ButtonJTA_K_800 = 1000000 + 800,
        ButtonJTA_K_1050 = 1000000 + 1050,
        ButtonJTA_K_3000 = 1000000 + 3000,
        ButtonJTA_K_6000 = 1000000 + 6000,

        // JTA_W items
        ButtonJTA_W_150 = 2000000 + 150,
        ButtonJTA_W_200 = 2000000 + 200,
        ButtonJTA_W_250 = 2000000 + 250,
        ButtonJTA_W_300 = 2000000 + 300,
        ButtonJTA_W_350 = 2000000 + 350,
        ButtonJTA_W_400 = 2000000 + 400,
        ButtonJTA_W_550 = 2000000 + 550,
        ButtonJTA_W_800 = 2000000 + 800,
        ButtonJTA_W_1050 = 2000000 + 1050,
        ButtonJTA_W_3000 = 2000000 + 3000,
        ButtonJTA_W_6000 = 2000000 + 6000,

        // JBA items
        ButtonJBA_1 = 3000000 + 1,
        ButtonJBA_2 = 3000000 + 2,
        ButtonJBA_3 = 3000000 + 3,
        ButtonJBA_4 = 3000000 + 4,
        ButtonJBA_5 = 3000000 + 5,
        ButtonJBA_6 = 3000000 + 6,
        ButtonJBA_7 = 3000000 + 7,
        ButtonJBA_8 = 3000000 + 8,

        // JDA items
        ButtonJDA_10 = 4000000 + 10,
        ButtonJDA_12 = 4000000 + 12,
        ButtonJDA_14 = 4000000 + 14,
        ButtonJDA_16 = 4000000 + 16,
        ButtonJDA_20 = 4000000 + 20,
        ButtonJDA_25 = 4000000 + 25,

        // JDSD items
        ButtonJDSD_20 = 5000000 + 20,
        ButtonJDSD_25 = 5000000 + 25,
        ButtonJDSD_30 = 5000000 + 30,
        ButtonJDSD_45 = 5000000 + 45,
        ButtonJDSD_60 = 5000000 + 60,
        ButtonJDSD_90 = 5000000 + 90,
        ButtonJDSD_120 = 5000000 + 120,
        ButtonJDSD_130 = 5000000 + 130,
        ButtonJDSD_150 = 5000000 + 150,
        ButtonJDSD_400 = 5000000 + 400,
        ButtonJDSD_450 = 5000000 + 450,

        // JM_W items
        ButtonJM_W_4022 = 6000000 + 4022,
        ButtonJM_W_5030 = 6000000 + 5030,
        ButtonJM_W_5334 = 6000000 + 5334,
        ButtonJM_W_5542 = 6000000 + 5542,
        ButtonJM_W_7248 = 6000000 + 7248,

        // JTA_RAD items
        ButtonJTA_RAD_4022 = 7000000 + 4022,
        ButtonJTA_RAD_5030 = 7000000 + 5030,
        ButtonJTA_RAD_5334 = 7000000 + 5334,
        ButtonJTA_RAD_5542 = 7000000 + 5542,
        ButtonJTA_RAD_7248 = 7000000 + 7248,

        // JTB items
        ButtonJTB_60226 = 8000000 + 226,
        /// <summary>
        /// The offset is 243 rather than the digits in the name, which keeps the value 8000243
        /// inside the 8000000 band; ButtonJTB_60226 likewise is 8000226.
        /// </summary>
        ButtonJTB_60243 = 8000000 + 243,

        // JVB_N items
        ButtonJVB_N_2815 = 9000000 + 2815,
        ButtonJVB_N_3817 = 9000000 + 3817,
        ButtonJVB_N_5030 = 9000000 + 5030,

        // JVB_V items
        ButtonJVB_V_2815 = 10000000 + 2815,
        ButtonJVB_V_3817 = 10000000 + 3817,
        ButtonJVB_V_5030 = 10000000 + 5030,

        // JXA items
        ButtonJXA_200 = 11000000 + 200,
        ButtonJXA_350 = 11000000 + 350,
        ButtonJXA_400 = 11000000 + 400,
        ButtonJXA_550 = 11000000 + 550,
        ButtonJXA_800 = 11000000 + 800,
        ButtonJXA_1050 = 11000000 + 1050,
        ButtonJXA_3000 = 11000000 + 3000,
        ButtonJXA_6000 = 11000000 + 6000,
    }

    // All EnumValue should be divisible by this number.
    public enum ExpertFamily
    {
        /// <summary>
        /// Zero, the result that integer division by the step gives for any tab, panel or single
        /// button.
        /// </summary>
        Invalid = 0,
        /// <summary>
        /// Each family value is a whole multiple of ExpertFamilyOffset.Value, counting up one step
        /// per family; the LoadFamily commands pick one through their Family override.
        /// </summary>
        JTA_K = 1000000,
        JTA_W = 2000000,
        JBA = 3000000,
        JDA = 4000000,
        JDSD = 5000000,
        JM_W = 6000000,
        JTA_RAD = 7000000,
        JTB = 8000000,
        JVB_N = 9000000,
        JVB_V = 10000000,
        JXA = 11000000,
    };

    public static class ExpertFamilyOffset
    {
        /// <summary>
        /// Width of each family band; item offsets must stay below it, and every ExpertFamily value
        /// must be a multiple of it for the division to recover the family.
        /// </summary>
        public const int Value = 1000000;
    };

}
