/*
 * Static helpers that turn to-kill numbers into kill probabilities, with chances counted out of
 * the 36 results of two six-sided dice. Range and calibre add a modifier from
 * nGunSizeRangeToKillModifcator. Both fCalcAPArmorDestruction overloads then subtract armor
 * factors from the to-kill number and from its double, and cap each result at 12. A result of 1 or
 * less counts as no chance, and finalAFPercent maps the rest to a cumulative probability. The
 * chances of the normal and the doubled result are added to give the returned value.
 */
using UnityEngine;
using Random = System.Random;

public static class Calculations
{
    /// <summary>
    /// HE fire skips the modifier. Example: basic 8, calibre 37, range 20 gives a modifier of -1
    /// and returns 7; a result of 1 or less returns 0.
    /// </summary>
    public static int nGetRangeToKillNumber(int nBasicToKill, int nGunCaliber, int nRange, bool bFireHE)
    {
        int nToKillDRM = 0;
        if (!bFireHE)
        {
            nToKillDRM = nGunSizeRangeToKillModifcator(nGunCaliber, nRange);
        }
        int nFinalToKill = nBasicToKill + nToKillDRM;
        if (nFinalToKill <= 1) return 0;
        return nFinalToKill;
    }
    /// <summary>
    /// Example: to-kill 8 against armor 3 gives short 5 and doubled 16-3=13, which is capped to 12.
    /// That yields 35/36 * 35/36 * 10/36 plus 1/36 * 35/36 * 36/36.
    /// </summary>
    public static float fCalcAPArmorDestruction(int nFinalToKill, int nArmorFactors)
    {
        if (nFinalToKill <= 1) return 0;
        float fAFPercent = 0;
        float fDblAFPercent = 0;
        int nShortKill = 0;
        int nDblShortKill = 0;
        // An armor value of 99 is treated as no armor.
        if (nArmorFactors == 99) nArmorFactors = 0;
        if (nFinalToKill > nArmorFactors)
        {
            nShortKill = nFinalToKill - nArmorFactors;
        }
        else
        {
            nShortKill = 0;
        }
        if (nFinalToKill * 2 > nArmorFactors)
        {
            nDblShortKill = (nFinalToKill * 2) - nArmorFactors;
        }
        else
        {
            nDblShortKill = 0;
        }
        if (nShortKill > 12) nShortKill = 12;
        if (nDblShortKill > 12) nDblShortKill = 12;
        // Values of 1 or less are set to 0 because finalAFPercent would otherwise send them to its
        // default case, which is certainty.
        if (nShortKill <= 1) nShortKill = 0;
        if (nDblShortKill <= 1) nDblShortKill = 0;
        float fNormalKillChance = 0;
        float fDblKillChance = 0;
        float fDestroyRate = (36f - 1f) / 36f;
        float SingleEffectProbability = (36f-1f)/36f;
        float SingleDblKillProbability = (1f)/36f;
        if (nShortKill > 0)
        {
            fAFPercent = finalAFPercent(nShortKill);
            fNormalKillChance = SingleEffectProbability * fDestroyRate * fAFPercent;
        }
        if (nDblShortKill > 0)
        {
            fDblAFPercent = finalAFPercent(nDblShortKill);
            fDblKillChance = SingleDblKillProbability * fDestroyRate * fDblAFPercent;
        }
        return fNormalKillChance + fDblKillChance;
    }
    /// <summary>
    /// Calibre and range adjust the to-kill through the ref modifier only when not firing HE or
    /// when armor is 99; otherwise the caller's incoming value is used unchanged. There are three
    /// branches: a single roll with calibre above 40, a single roll with a smaller calibre, and
    /// several rolls.
    /// </summary>
    public static float fCalcAPArmorDestruction(int nBasicToKill, int nGunCaliber, int nArmorFactors, int nRange, int nToKillRolls, bool bFireHE, ref int nRange_ToKillDRM)
    {
        if (!bFireHE || (nArmorFactors == 99)) 
        nRange_ToKillDRM = nGunSizeRangeToKillModifcator(nGunCaliber, nRange);
        int nFinalToKill = nBasicToKill + nRange_ToKillDRM;
        if (nFinalToKill <= 1) return 0;
        float fPercent = 0;
        float fAFPercent = 0;
        float fDblAFPercent = 0;
        int nShortKill = 0;
        int nDblShortKill = 0;
        if (nArmorFactors == 99) nArmorFactors = 0;
        if (nFinalToKill > nArmorFactors)
        {
            nShortKill = nFinalToKill - nArmorFactors;
        }
        else
        {
            nShortKill = 0;
        }

        if (nFinalToKill * 2 > nArmorFactors)
        {
            nDblShortKill = (nFinalToKill * 2) - nArmorFactors;
        }
        else
        {
            nDblShortKill = 0;
        }
        if(nShortKill > 12)nShortKill = 12;
        if(nDblShortKill > 12)nDblShortKill = 12;

        if (nShortKill <= 1) nShortKill = 0;
        if (nDblShortKill <= 1) nDblShortKill = 0;

        float fNormalKillChance = 0;
        float fDblKillChance = 0;
        float SingleEffectProbability = (36f - 1.0f) / 36.0f;
        float SingleDblKillProbability = (1.0f) / 36.0f;
        if (nToKillRolls == 1)//normale Kanone
        {
            // Large calibre: a 35/36 normal chance and a 1/36 doubled chance, each weighted by
            // 35/36 and by the percentage for its short value.
            if (nGunCaliber > 40)
            {
                fNormalKillChance = 0;
                fDblKillChance = 0;
                float NormalEffectProbability1 = (36f - 1f) / 36f;
                float DblKillProbability1 = (36f - 1f) / 36f;
                float DblEffektProbability1 = (1f) / 36f;
                if (nShortKill > 0)
                {
                    fAFPercent = finalAFPercent(nShortKill);
                    fNormalKillChance = DblKillProbability1 * NormalEffectProbability1 * fAFPercent;
                }
                if (nDblShortKill > 0)
                {
                    fDblAFPercent = finalAFPercent(nDblShortKill);
                    fDblKillChance = DblEffektProbability1 * NormalEffectProbability1 * fDblAFPercent;
                }
                fPercent = fNormalKillChance + fDblKillChance;
                return (fPercent);
            }
            else
            {
                float fChKillPercent = 0;
                float fNormalKillPercent = 0;
                float NormalEffectProbability2 = (36f - 1f) / 36f;
                float NormalEffektProbability2b = (6f - 1f) / 36f;
                float NormalKillProbability2 = (30f) / 36f;
                float DblEffektProbability2 = (1f) / 36f;
                float fPercent1 = 0;
                if (nDblShortKill > 0)
                {
                    fDblAFPercent = finalAFPercent(nDblShortKill);
                    // Small calibre splits the 36 outcomes as 30 for a single normal try, 5 for
                    // two normal tries and 1 for two doubled tries. Two tries use 1-(1-p)^2; for
                    // example p=0.5 gives 0.75.
                    fChKillPercent = DblEffektProbability2 * (1f - ((1f - NormalEffectProbability2 * fDblAFPercent) * ((1f - NormalEffectProbability2 * fDblAFPercent))));
                    fPercent1 = fChKillPercent;
                }
                if (nShortKill > 0)
                {
                    fAFPercent = finalAFPercent(nShortKill);
                    fNormalKillPercent = NormalKillProbability2 * NormalEffectProbability2 * fAFPercent;
                    fDblKillChance = NormalEffektProbability2b * (1f - ((1 - NormalEffectProbability2 * fAFPercent) * (1 - NormalEffectProbability2 * fAFPercent)));
                    
                }

                fPercent = fNormalKillPercent + fDblKillChance + fPercent1;
                // Logs the parts whenever the summed chance exceeds 1.
                if(fPercent>1) Debug.Log(fAFPercent.ToString()+" "+ nArmorFactors.ToString() + " N: " + fNormalKillPercent.ToString() + " CH: " + fChKillPercent.ToString()+" Dbl: " + fDblKillChance.ToString());
                return (fPercent);
            }
        }
        else
        {
            // Several rolls: each of the normal and doubled chances becomes 1-(1-p)^n. With p =
            // 35/36 * 10/36 and n=2 this gives about 0.48 before weighting by 35/36.
            float DblKillChance = 0;
            float NormalKillChance = 0;
            float SingleDestroyRate = (36.0f - 1.0f) / 36.0f;
            if (nDblShortKill > 0)
            {
                fDblAFPercent = finalAFPercent(nDblShortKill);
                DblKillChance = 1f - (SingleDestroyRate * fDblAFPercent);
                DblKillChance = SingleDblKillProbability * (1f - Mathf.Pow(DblKillChance, nToKillRolls));
            }
            if (nShortKill > 0)
            {
                fAFPercent = finalAFPercent(nShortKill);
                NormalKillChance = 1f - (SingleDestroyRate * fAFPercent);
                NormalKillChance = SingleEffectProbability * (1f - Mathf.Pow(NormalKillChance, nToKillRolls));
            }
            return (DblKillChance + NormalKillChance);
        }
    }
    /// <summary>
    /// Returns the share of two-dice sums at or below the value: 1, 3, 6, 10, 15, 21, 26, 30, 33,
    /// 35, 36 out of 36 for 2 to 12. Any other value, including 1 or less, falls to the default and
    /// yields 1.
    /// </summary>
    static float finalAFPercent(int nFinalToKill)
    {
        float DoubleSixProbability = (1.0f) / 36.0f;
        float fAFPercent = 0f;
        switch (nFinalToKill)
        {
            case 2:
                {
                    fAFPercent = DoubleSixProbability;
                }
                break;
            case 3:
                {
                    fAFPercent = DoubleSixProbability * 3;
                }
                break;
            case 4:
                {
                    fAFPercent = DoubleSixProbability * 6;
                }
                break;
            case 5:
                {
                    fAFPercent = DoubleSixProbability * 10;
                }
                break;
            case 6:
                {
                    fAFPercent = DoubleSixProbability * 15;
                }
                break;
            case 7:
                {
                    fAFPercent = DoubleSixProbability * 21;
                }
                break;
            case 8:
                {
                    fAFPercent = DoubleSixProbability * 26;
                }
                break;
            case 9:
                {
                    fAFPercent = DoubleSixProbability * 30;
                }
                break;
            case 10:
                {
                    fAFPercent = DoubleSixProbability * 33;
                }
                break;
            case 11:
                {
                    fAFPercent = DoubleSixProbability * 35;
                }
                break;
            case 12:
                {
                    fAFPercent = DoubleSixProbability * 36;
                }
                break;
            default:
                {
                    fAFPercent = DoubleSixProbability * 36;
                }
                break;
        }
        return fAFPercent;
    }

    /// <summary>
    /// A calibre of -1 gives 0. Otherwise there are three calibre bands (25 or less, 26 to 57,
    /// above 57), and the modifier falls as range grows. Close range gives +1 or +2; for example
    /// calibre 37 at range 30 gives -2. A range of 0 or below counts as the closest band.
    /// </summary>
    public static int nGunSizeRangeToKillModifcator(int nGunCaliber, int nRange)
    {
        if (nGunCaliber == -1) return 0;
        int nToKillDRM;
        if (nGunCaliber <= 25)
        {
            if (nRange <= 1)
            {
                nToKillDRM = 2;
            }
            else if (nRange == 2)
            {
                nToKillDRM = 1;
            }
            else if (nRange <= 6)
            {
                nToKillDRM = 1;
            }
            else if (nRange <= 18)
            {
                nToKillDRM = 0;
            }
            else if (nRange <= 24)
            {
                nToKillDRM = -1;
            }
            else if (nRange <= 30)
            {
                nToKillDRM = -2;
            }
            else if (nRange <= 36)
            {
                nToKillDRM = -3;
            }
            else if (nRange <= 42)
            {
                nToKillDRM = -4;
            }
            else if (nRange <= 48)
            {
                nToKillDRM = -5;
            }
            else if (nRange <= 54)
            {
                // -100 pushes any to-kill number to 1 or less, so callers return 0 and the target
                // counts as out of reach.
                nToKillDRM = -100;
            }
            else if (nRange <= 60)
            {
                nToKillDRM = -100;
            }
            else if (nRange <= 66)
            {
                nToKillDRM = -100;
            }
            else if (nRange <= 78)
            {
                nToKillDRM = -100;
            }
            else
            {
                nToKillDRM = -100;
            }
            return nToKillDRM;
        }
        else if (nGunCaliber <= 57)
        {
            if (nRange <= 1)
            {
                nToKillDRM = 1;
            }
            else if (nRange == 2)
            {
                nToKillDRM = 1;
            }
            else if (nRange <= 6)
            {
                nToKillDRM = 0;
            }
            else if (nRange <= 18)
            {
                nToKillDRM = 0;
            }
            else if (nRange <= 24)
            {
                nToKillDRM = -1;
            }
            else if (nRange <= 30)
            {
                nToKillDRM = -2;
            }
            else if (nRange <= 36)
            {
                nToKillDRM = -2;
            }
            else if (nRange <= 42)
            {
                nToKillDRM = -3;
            }
            else if (nRange <= 48)
            {
                nToKillDRM = -4;
            }
            else if (nRange <= 54)
            {
                nToKillDRM = -4;
            }
            else if (nRange <= 60)
            {
                nToKillDRM = -5;
            }
            else if (nRange <= 66)
            {
                nToKillDRM = -100;
            }
            else if (nRange <= 78)
            {
                nToKillDRM = -100;
            }
            else
            {
                nToKillDRM = -100;
            }
            return nToKillDRM;
        }
        else
        {
            if (nRange <= 1)
            {
                nToKillDRM = 1;
            }
            else if (nRange == 2)
            {
                nToKillDRM = 0;
            }

            else if (nRange <= 6)
            {
                nToKillDRM = 0;
            }
            else if (nRange <= 18)
            {
                nToKillDRM = 0;
            }
            else if (nRange <= 24)
            {
                nToKillDRM = -1;
            }
            else if (nRange <= 30)
            {
                nToKillDRM = -1;
            }
            else if (nRange <= 36)
            {
                nToKillDRM = -2;
            }
            else if (nRange <= 42)
            {
                nToKillDRM = -2;
            }
            else if (nRange <= 48)
            {
                nToKillDRM = -3;
            }
            else if (nRange <= 54)
            {
                nToKillDRM = -3;
            }
            else if (nRange <= 60)
            {
                nToKillDRM = -4;
            }
            else if (nRange <= 66)
            {
                nToKillDRM = -4;
            }
            else if (nRange <= 78)
            {
                nToKillDRM = -5;
            }
            else
            {
                nToKillDRM = -100;
            }
            return nToKillDRM;
        }
    }

}
