/*
 * Character entity whose IsCellTraveled always returns false, whatever cell is asked.
 */
using UnityEngine;

public class EntityMouseFruit : EntityCharacter
{
    public EntityMouseFruit(CharacterType type) : base(type)
    {
    }

    public override bool IsCellTraveled(Cell cell, Cell fromCell=null)
    {
        return false;
    }
}
