/*
 * Lists the gun calibres and barrel types, plus flamethrowers, MG entries, and no gun. Most
 * members take the next number in order, but some have fixed values, and the implicit numbers
 * continue from each of those. The values were checked one by one and no two members share a
 * number, apart from the alias None.
 */
using UnityEngine;

namespace Types {
    /// <summary>
    /// here the Gun Type
    /// </summary>
    public enum GunType
    {
        Gun_NoGun = 0,
        Gun_AAMG,
        Gun_12_7,
        Gun_15,
        Gun_ATR,
        Gun_ATR_Russian,
        Gun_20L,
        Gun_20LL,
        Gun_25LL,
        Gun_37_Star,
        Gun_37,
        Gun_47_Star,
        Gun_57_Star,
        Gun_70_Star,
        Gun_37L,
        Gun_40,
        Gun_57,
        Gun_65_Star,
        Gun_76_Star,
        Gun_40L,
        Gun_45L,
        Gun_47,
        /// <summary>
        /// Gun_60_Star is fixed at 76 and Gun_75_Star at 23, so Gun_37LL continues at 24. Value 22
        /// names nothing, because Gun_47 is 21.
        /// </summary>
        Gun_60_Star = 76,
        Gun_75_Star = 23,
        Gun_37LL,
        Gun_45LL,
        Gun_47L,
        Gun_50,
        Gun_88_Star,
        Gun_76,
        Gun_84_Star,
        Gun_50L,
        Gun_76L_Russian,
        Gun_88,
        /// <summary>
        /// Gun_107_Star is fixed at 74. Gun_120_Star is then 34, one above Gun_88 at 33, so
        /// counting goes on from 35.
        /// </summary>
        Gun_107_Star = 74,
        Gun_120_Star = 34,
        Gun_75,
        Gun_105,
        Gun_57L,
        Gun_57LL,
        Gun_76LL_Russian,
        Gun_75L,
        Gun_76L,
        Gun_85L,
        Gun_150_Star,
        Gun_152_Star,
        Gun_77L,
        Gun_200L,
        Gun_88L,
        Gun_90L_Italian,
        Gun_90L,
        Gun_105L,
        /// <summary>
        /// Gun_122 is fixed at 72. Gun_150 is then 51, right after Gun_105L at 50, so the run
        /// continues up to Gun_40LL at 71.
        /// </summary>
        Gun_122 = 72,
        Gun_150 = 51,
        Gun_152,
        Gun_155,
        Gun_75LL,
        Gun_76LL,
        Gun_122L,
        Gun_88LL,
        Gun_100L,
        Gun_120L,
        Gun_150L,
        Gun_155L,
        Gun_140L,
        Gun_128L,
        Gun_170L,
        Gun_20L_x4,
        Gun_CMG,
        FT_24,
        FT_30,
        Gun_81_Star,
        Gun_28LL,
        Gun_40LL,
        /// <summary>
        /// Gun_82_Star at 73 and FT_32 at 75 fill the last free values between the fixed ones. A
        /// new member added here without a value would take 76 and clash with Gun_60_Star.
        /// </summary>
        Gun_82_Star = 73,
        FT_32 = 75,
        /// <summary>
        /// Alias of Gun_NoGun, so it is 0 and is the default value.
        /// </summary>
        None = Gun_NoGun
    }
}
