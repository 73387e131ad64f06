/*
 * Draws a ship's three stat bars, each made of the images under a child named Power, Ecosystem or
 * Resistance. Each stat is mapped to a bar count twice, from the base value and from the value
 * times the ship's bonus multiplier. Bars up to the base count show ColorNoProblem, extra bars
 * reached only with the bonus show ColorWarning, and the rest show ColorDeactivate.
 * SpaceShip.ComputeBonus calls InitSpecs after it has set the multipliers.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Specs : MonoBehaviour
{
    private SpaceShip _spaceShip;

    public void InitSpecs(SpaceShip spaceShip)
    {
        _spaceShip = spaceShip;
        Transform power = transform.Find("Power");
        Transform ecosystem = transform.Find("Ecosystem");
        Transform resistance = transform.Find("Resistance");

        int powerValue = ComputePowerValue(_spaceShip.GetPower());
        int powerValueWork = ComputePowerValue(_spaceShip.GetPower() * _spaceShip.BonusPower);

        int ecosystemValue = ComputeEcosystemValue(_spaceShip.GetEcosystem());
        int ecosystemValueWork = ComputeEcosystemValue(_spaceShip.GetEcosystem() * _spaceShip.BonusEcosystem);

        int resistanceValue = ComputeResistanceValue(_spaceShip.GetResistance());
        int resistanceValueWork = ComputeResistanceValue(_spaceShip.GetResistance()*  _spaceShip.BonusResistance);

        // Children 1 to 10 are the bars and child 0 is left untouched; counts above 10 fill every
        // bar and counts of 0 or less fill none. When the bonused count is below the base count no
        // warning bar appears.
        for (int i = 1; i < 11; i++)
        {
            Image powerImg = power.GetChild(i).GetComponent<Image>();
            Image ecosytemImg = ecosystem.GetChild(i).GetComponent<Image>();
            Image resistanceImg = resistance.GetChild(i).GetComponent<Image>();

            // Init Gray
            powerImg.color = RenderingReference.Instance.RenderingData.ColorDeactivate;
            ecosytemImg.color = RenderingReference.Instance.RenderingData.ColorDeactivate;
            resistanceImg.color = RenderingReference.Instance.RenderingData.ColorDeactivate;

            if (i <= powerValue)
            {
                powerImg.color = RenderingReference.Instance.RenderingData.ColorNoProblem;
            }
            else if (i <= powerValueWork)
            {
                powerImg.color = RenderingReference.Instance.RenderingData.ColorWarning;
            }

            if (i <= ecosystemValue)
            {
                ecosytemImg.color = RenderingReference.Instance.RenderingData.ColorNoProblem;
            }
            else if (i <= ecosystemValueWork)
            {
                ecosytemImg.color = RenderingReference.Instance.RenderingData.ColorWarning;
            }

            if (i <= resistanceValue)
            {
                resistanceImg.color = RenderingReference.Instance.RenderingData.ColorNoProblem;
            }
            else if (i <= resistanceValueWork)
            {
                resistanceImg.color = RenderingReference.Instance.RenderingData.ColorWarning;
            }
        }

        // Achievements use the bonused counts and apply only to the player's ship.
        if (spaceShip == GameplayManager.Instance.Player.SpaceShip)
        {
            if (powerValueWork >= 10) { AchievementManager.Instance.UnlockAchievement(AchievementType.FullPerformance); }
            if (ecosystemValueWork >= 10) { AchievementManager.Instance.UnlockAchievement(AchievementType.FullEcosystem); }
            if (resistanceValueWork >= 10) { AchievementManager.Instance.UnlockAchievement(AchievementType.FullResistance); }
        }
    }

    /// <summary>
    /// Lower power gives more bars down to 3, where the curve bottoms out at 1; e.g. a value of 1
    /// gives 6.76, rounded to 7. Math.Round rounds halves to even.
    /// </summary>
    public int ComputePowerValue(float value)
    {
        // f(x) = 1.44x^2 - 8.64x + 13.96
        return (int)Math.Round(1.44f * value * value + -8.64f * value + 13.96f);        
    }

    /// <summary>
    /// Higher values give fewer bars; e.g. 1.35 gives 10, and 1.9 gives 9.01, which becomes 9.
    /// </summary>
    public int ComputeEcosystemValue(float value)
    {
        // f(V) = (100 - (V - 1.35) * 18) / 10, rounded
        return (int)Math.Floor((100f - (value - 1.35f) * 18f) / 10f + 0.5f);
    }

    /// <summary>
    /// Adding 0.5 and then flooring rounds halves up; e.g. 15 gives 10, and 8 gives 5.5, which
    /// floors to 5.
    /// </summary>
    public int ComputeResistanceValue(float value)
    {
        return (int)Math.Floor((value - 1f) * 100f / 14f / 10f + 0.5f);
    }
}
