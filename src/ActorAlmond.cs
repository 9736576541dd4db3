/*
 * Fruit whose Eated skips the base, so it stays visible.
 */
using UnityEngine;

public class ActorAlmond : ActorFruit
{
    public Sprite breakSprite;

    protected override void Start()
    {
        base.Start();
    }

    public override void Eated()
    {
    }
}
