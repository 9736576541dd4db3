/*
 * Hidden fruit that appears once any fruit is eaten: it hides itself in Start and shows itself on
 * the first EatFruit event.
 */
using UnityEngine;
using Mogo.Util;

/// <summary>
/// 隐形果实
/// </summary>
public class ActorInvisibleFruit : ActorFruit
{
    protected override void Start()
    {
        base.Start();
        EventDispatcher.AddEventListener<FruitName, FruitSpecial >("EatFruit", OnPacmanEatedFruit);
        gameObject.SetActive(false);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        EventDispatcher.RemoveEventListener<FruitName, FruitSpecial >("EatFruit", OnPacmanEatedFruit);
    }

    private void OnPacmanEatedFruit(FruitName name, FruitSpecial fruitSpecial)
    {
        // Unsubscribing first makes the reveal happen only once, whatever later fruits are eaten.
        EventDispatcher.RemoveEventListener<FruitName, FruitSpecial>("EatFruit", OnPacmanEatedFruit);
        gameObject.SetActive(true);
    }

}
