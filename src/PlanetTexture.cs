/*
 * Holds the list of 3D planet renderings and lets other code pick one by planet type and a
 * per-type index. The static Instance is set whenever the component is enabled; Star uses it to
 * draw a random index for a type and then fetch the matching rendering.
 */
using Assets.Code.Model;
using UnityEngine;
using System;

public class PlanetTexture : MonoBehaviour
{

    public RenderingPlanet3D[] RenderingPlanet3D;

    public static PlanetTexture Instance;

    void OnEnable()
    {
        Instance = this;
    }

    public RenderingPlanet3D GetRendering(PlanetType planetType, int index)
    {
        // Counts only entries of the requested type: with types Gas, Rocky, Gas, GetRendering(Gas,
        // 1) returns the third entry. It returns null when the type has no entry at that position.
        int j = -1;
        for (int i = 0; i < RenderingPlanet3D.Length; i++)
        {
            if (RenderingPlanet3D[i].Type == planetType)
            {
                j++;

                if (j == index)
                    return RenderingPlanet3D[i];
            }
        }

        return null;
    }

    #region rendering


    private int _countGarden;
    private int _countRocky;
    private int _countGas;

    public int Count(PlanetType planetType)
    {
        // Counts are cached on first use; if there are no garden entries they are counted anew on
        // every call.
        if (_countGarden == 0)
        {
            // The rocky and gas totals are reset before the recount so they don't add onto an
            // earlier count.
            _countRocky = _countGas = 0;
            for (int i = 0; i < RenderingPlanet3D.Length; i++)
            {
                if (RenderingPlanet3D[i].Type == PlanetType.Garden)
                    _countGarden++;
                else if (RenderingPlanet3D[i].Type == PlanetType.Rocky)
                    _countRocky++;
                else if (RenderingPlanet3D[i].Type == PlanetType.Gas)
                    _countGas++;
            }
        }

        int count = 0;
        if (planetType == PlanetType.Garden)
            count = _countGarden;
        else if (planetType == PlanetType.Rocky)
            count = _countRocky;
        else if (planetType == PlanetType.Gas)
            count = _countGas;

        return count;
    }

    public int GetRandomIndex(PlanetType planetType)
    {
        int count = Count(planetType);
        return Dice.Range(0, count);
    }

    #endregion
}
