/*
 * Pairs a technology type and a competence with a float bonus.
 */
using System;
using Assets.Code.Model;

[Serializable]
public class Synergy
{
    public TechnologyType Technology;
    public TechnologyCompetenceType Competence;
    public float Bonus;
}
