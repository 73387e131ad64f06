/*
 * Kinds of alien diplomacy; NONE is the only value defined.
 */
namespace Assets.Code.Model.AlienModel
{
    public enum AlienDiplomacyType
    {
        NONE
    }
}
