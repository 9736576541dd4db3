/*
 * Pacman actor that routes 2D trigger hits to its EntityPacman by the other collider's tag, and
 * ignores all hits once the game is over.
 */
using System;
using UnityEngine;

public class ActorPacman : ActorCharacter
{
	public ActorPacman ()
	{
	}

    new public EntityPacman GetEntity()
    {
        return m_theEntity as EntityPacman;
    }

    protected virtual void OnTriggerEnter2D(Collider2D other)
    {
		if (GameManager.Instance.IsGameOver ()) {
			return;
		}
        EntityPacman entity = GetEntity();
        // Fruits, Ghost and MouseFruit go to the entity; Item objects are destroyed here; other
        // tags are ignored.
        switch (other.tag)
        {
            case "Fruits":
				entity.OnColliderFruit(other.gameObject);
                break;
            case "Ghost":
				entity.OnColliderGhost(other.gameObject);
                break;
            case "MouseFruit":
                entity.OnColliderMouseFruit(other.gameObject);
                break;
            case "Item":
                UnityEngine.Object.Destroy(other.gameObject);
                break;
            default:
                break;
        }
    }
}
